/*
 * Runs a story scene. Awake joins the "CommonAnimation" text resource with a script that was
 * handed in earlier through a static setter. Start parses that text into a resource container and
 * a novel container, downloads the resources, and then drives the story one step at a time in a
 * coroutine. Static fields hold the script, the end callback, the end flag, the home display state
 * and the asset id lists, so they must be set before this component awakes. Leaving the scene goes
 * through NextScene or the error dialog, and both end in ChangeNextScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Holoville.HOTween;
using NovelSystem;

namespace NovelSystem
{
	[RequireComponent(typeof(NovelExecuterBase))]
	public class MainSystem : MonoBehaviour
	{
		private const int DEFAULT_TEXT_SPEED = 30;
		public int TextSpeed { get; set; }
		/// <summary>
		/// True for only one frame after a window tap: Update promotes _onWindowClick to _click and
		/// clears it again on the next Update.
		/// </summary>
		public bool IsClickFrame
		{
			get
			{
				return _click;
			}
		}

		private NovelExecuterBase _novelExecuter;
		private ResourceContainer _resource;
		private NovelContainer _novel;
		private bool _click;
		
		/// <summary>
		/// Restores the value of 30 that Awake also sets; OnSkip calls this after a tap may have
		/// set the speed to 0.
		/// </summary>
		public void ResetTextSpeed()
		{
			TextSpeed = DEFAULT_TEXT_SPEED;
		}

		private static string _novelScript = null;
		public static void SetNovelScript(string script)
		{
			_novelScript = script;
		}

		private bool _endCommand;
		public bool IsEndCommand
		{
			get
			{
				return _endCommand;
			}
		}
		public void SetEndCommandTrue()
		{
			_endCommand = true;
		}

		private static System.Action _onEnd = null;
		/// <summary>
		/// The stored callback runs in NextScene, or in the error dialog's YES action, before the
		/// scene changes.
		/// </summary>
		public static void OnEnd(System.Action onEnd)
		{
			_onEnd = onEnd;
		}

		private static bool _isEndNovel = false;
		public static void SetEndNovelFlag()
		{
			_isEndNovel = true;
		}

		private static int _leaderID = 0;
		public static void SetLeaderID(int id)
		{
			_leaderID = id;
		}

		public static int GetLeaderID()
		{
			return _leaderID;
		}

		//AssetBundle情報
		private static List<string> _assetIdList = null;
		/// <summary>
		/// Created lazily so callers can add ids without a null check. UnLoadAssets sets the field
		/// back to null, so the next read returns a fresh empty list.
		/// </summary>
		public static List<string> AssetIdList
		{
			get
			{
				if (_assetIdList == null)
				{
					_assetIdList = new List<string>();
				}

				return _assetIdList;
			}
			set
			{
				_assetIdList = value;
			}
		}

		//AssetBundle情報
		private static List<string> _voiceAssetIdList = null;
		public static List<string> VoiceAssetIdList
		{
			get
			{
				if (_voiceAssetIdList == null)
				{
					_voiceAssetIdList = new List<string>();
				}

				return _voiceAssetIdList;
			}
			set
			{
				_voiceAssetIdList = value;
			}
		}

		private static bool _enableTap = false;
		public static bool EnableTap
		{
			get
			{
				return _enableTap;
			}
			set
			{
				_enableTap = value;
			}
		}

		//home画面で開始したストーリーか
		private static HomeSceneManager.DisplayState _homeDisplayBack = HomeSceneManager.DisplayState.NONE;
		public static HomeSceneManager.DisplayState HomeDisplayBack
		{
			get
			{
				return _homeDisplayBack;
			}
			set
			{
				_homeDisplayBack = value;
			}
		}

		private string _novelCode = null;
		void Awake()
		{
			EnableTap = false;

			StringBuilder builder = new StringBuilder();
			TextAsset p = Resources.Load("CommonAnimation") as TextAsset;
			builder.Append( p.text );
			// A missing or empty script opens the error dialog, but the animation text alone is
			// still stored as the novel code.
			if (!string.IsNullOrEmpty(_novelScript))
			{
				builder.Append(_novelScript);
			}
			else
			{
				ErrorAction();
			}
			SetNovelCode(builder.ToString());
			TextSpeed = DEFAULT_TEXT_SPEED;
			
		}

		private static bool isError = false;

		private bool _onWindowClick = false;

		/// <summary>
		/// If parsing throws, ErrorAction sets isError and the loop below waits. The flag clears
		/// only after the player confirms the dialog, which also starts the scene change.
		/// </summary>
		IEnumerator Start()
		{ 
			try
			{
				Parse parse = new Parse(_novelCode);
				_resource = parse.GetResourceContainer();
				_novel = parse.GetNovelContainer();
			}
			catch
			{
				Debug.LogError("Novel ParseError");
				ErrorAction();
			}

			while (isError)
			{
				yield return 0;
			}
			yield return StartCoroutine(_resource.DownloadResource());
			
			
			_novelExecuter = GetComponent<NovelExecuterBase>();
			StartCoroutine(Execute());
		}

		/// <summary>
		/// isError is static, so repeated failures from any instance show a single dialog until it
		/// is confirmed.
		/// </summary>
		public static void ErrorAction()
		{
			if (isError)
			{
				return;
			}

			isError = true;
			
			
			ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
			confirmWindow.gameObject.layer = 15;
			confirmWindow.MainText = GameDefine.GetLocalString("NOVEL_ERROR");
			confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,
				(ConfirmWindow cw) =>
				{
					cw.endAction = () =>
					{
						if (_onEnd != null)
						{
							_onEnd();
						}
						isError = false;
						ChangeNextScene();
					};
					cw.Close();
				}, 0f);
			confirmWindow.Open();
		}

		public static void ChangeNextScene()
		{
			// Goes home when the end flag was set or there is no quest status, and consumes the
			// flag. Otherwise league quests use the league path, and the rest load the game scene
			// with battle objects.
			if (_isEndNovel || DataManager.GetQuestStatus() == null )
			{
				_isEndNovel = false;
				GameManager.ChangeHomeScene(_homeDisplayBack, () => 
				{
					ScreenManager.HideLoading();
					SoundManager.UnLoadAllBGMFile();
					UnLoadAssets();
					SoundManager.UnLoadSEGroup(new string[]{"Game","GameClear","GameOver"});
				});
			}
			else
			{
				QuestAreaInfo quest = DataManager.GetQuestInformation(DataManager.GetQuestAreaId());
				if (quest != null && quest.IsLeague)
				{
					GameManager.Instance.ChangeSceneToGameFromLeague();
				}
				else
				{
				Debug.LogWarning("##### called NextScene with Tips");
				GameManager.ChangeScene(
					GameManager.Scenes.Game, 
					() => 
					{ 
						Debug.Log("endfade");
						SoundManager.UnLoadAllBGMFile();
						UnLoadAssets();
					}, 
					true, 
					true, 
					GameBattleObjectContainer.Load, 
					GameScene.InitProgress);
				}
			}
			// Reset so the next story returns to NONE unless a caller sets it again.
			_homeDisplayBack = HomeSceneManager.DisplayState.NONE;
		}

		private static void UnLoadAssets()
		{
			// The getters create lists lazily, so the count check is what decides whether to
			// unload.
			if (AssetIdList != null && AssetIdList.Count != 0)
			{
				foreach (string assetId in AssetIdList)
				{
					ResourceManager.UnLoadAssetBundle(assetId);
				}
				_assetIdList = null;
			}
			if (VoiceAssetIdList != null && VoiceAssetIdList.Count != 0)
			{
				foreach (string assetId in VoiceAssetIdList)
				{
					SoundManager.UnLoadSEGroup(assetId);
				}
				_voiceAssetIdList = null;
			}
		}

		public bool IsSkip
		{
			get;
			set;
		}
		/// <summary>
		/// Tweens are killed and the executer cleared before StopAllCoroutines halts Execute;
		/// NextScene then leaves the scene.
		/// </summary>
		private void OnSkip()
		{
			IsSkip = true;
			ResetTextSpeed();
			SoundManager.PlaySE("Common", "back", false);
			HOTween.Kill();
			GetNovelExecuter().ClearAll();
			StopAllCoroutines();
			NextScene();
		}

		/// <summary>
		/// Speed 0 is set on tap, and the flag becomes IsClickFrame at the next Update.
		/// </summary>
		private void OnWindow()
		{
			if(EnableTap)
			{
				SoundManager.PlaySE("Common", "tap", false);
				TextSpeed = 0;
				_onWindowClick = true;
			}
		}

		/// <summary>
		/// Clearing _click before promoting _onWindowClick keeps the click alive for exactly one
		/// frame. A tap sets the flag; the next Update sets _click; the Update after that clears
		/// it.
		/// </summary>
		void Update()
		{
			if (_click)
			{
				_click = false;
			}
			if (_onWindowClick)
			{
				_onWindowClick = false;
				_click = true;
			}
		}

		/// <summary>
		/// The download step repeats until isDownLoaded is true, and then NextExecute runs once per
		/// step until IsEnd.
		/// </summary>
		IEnumerator Execute()
		{
			_novelExecuter.SetMode(NovelExecuterBase.Mode.FREE);
			while (!_novel.isDownLoaded)
			{
				yield return StartCoroutine(_novel.DownloadWithAssetBundle(this));
			}

			while (!_novel.IsEnd)
			{
				yield return StartCoroutine(_novel.NextExecute(this));
			}
		}

		private bool _alreadyCalldNextScene = false;
		/// <summary>
		/// The guard runs onEnd and the scene change once per instance, even when a skip and the
		/// script's end both call this.
		/// </summary>
		public void NextScene()
		{
			if (_alreadyCalldNextScene)
			{
				return;
			}
			_alreadyCalldNextScene = true;
			if (_onEnd != null)
			{
				_onEnd();
			}
			ChangeNextScene();
		}

		public void SetNovelCode(string src)
		{
			_novelCode = src;
		}

		public ResourceContainer GetResourceContainer()
		{
			return _resource;
		}

		public NovelContainer GetNovelContainer()
		{
			return _novel;
		}
		
		public NovelExecuterBase GetNovelExecuter()
		{
			return _novelExecuter;
		}

		void TestScript()
		{
			TextAsset p = Resources.Load("test") as TextAsset;
			SetNovelCode( p.text );
		}
		
	}
}
