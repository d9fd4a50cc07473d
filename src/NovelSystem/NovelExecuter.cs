/*
 * Draws novel scenes with NGUI for the script commands. It handles a fading text window, name and
 * main text labels, choice buttons, indexed sprites, reaction bubbles, a crystal drop effect, and
 * music and voice. CreateSprite records each sprite's UITexture and starting position under its
 * index. The animation and color methods look them up there, ClearAll hides them, and OnDestroy
 * releases them. SelectCommand spawns buttons and waits frame by frame until OnSelectCell stores
 * an index, then reports that index through a callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

namespace NovelSystem
{
	public class NovelExecuter : NovelExecuterBase
	{
		[SerializeField]
		private UIPanel _windowPanel;
		[SerializeField]
		private UILabel _mainLabel;
		[SerializeField]
		private UILabel _nameLabel;
		[SerializeField]
		private GameObject _selectCellObject;
		[SerializeField]
		private UISprite _nextSprite;
		[SerializeField]
		private GameObject _reactionR;
		[SerializeField]
		private UISprite _reactionRIcon;
		[SerializeField]
		private GameObject _reactionL;
		[SerializeField]
		private UISprite _reactionLIcon;
		/// <summary>
		/// Found in Start under _reactionL. Both the left and centre reactions use this one bubble,
		/// turned 180° on Y for left and 0° for centre.
		/// </summary>
		private UISprite _hukidashiL;
		/// <summary>
		/// Only the first UpdateMainText call shows the skip button and enables taps.
		/// </summary>
		private bool _enableSkip = true;
		[SerializeField]
		private GameObject _skipButton;
		[SerializeField]
		private UISprite _crystalSprite;
		[SerializeField]
		private GameObject _crystalEffectPrefab;
		[SerializeField]
		private UISprite _sceneBack;
		
		/// <summary>
		/// Keyed by sprite index; Add throws if an index is used twice.
		/// </summary>
		private Dictionary<int, UITexture> _uiTextureList;
		private Dictionary<int, Vector2> _positionList;

		/// <summary>
		/// Set by ReactionAnimationSprite and cleared by every ActiveReaction method;
		/// IsReactionFrame reports it.
		/// </summary>
		private bool _reactionFlag = false;
		/// <summary>
		/// -1 means no choice has been made yet.
		/// </summary>
		private int _selectedIndex;

		const float SELECT_CELL_CENTER = 150f;
		const float SELECT_CELL_MARGIN = 100f;

		public override bool IsReactionFrame()
		{
			return _reactionFlag;
		}
		
		void Start()
		{
			_mainLabel.text = string.Empty;
			_nameLabel.text = string.Empty;
			_nextSprite.enabled = false;
			_reactionR.SetActive( false );
			_reactionL.SetActive( false );
			_skipButton.SetActive( false );
			_windowPanel.alpha = 0;
			
			_hukidashiL = _reactionL.transform.FindChild("ReactionBaseSpriteL").GetComponent<UISprite>();
			_uiTextureList = new Dictionary<int, UITexture>();
			_positionList = new Dictionary<int, Vector2>();
		}

		void Update()
		{
			switch (_mode)
			{
			case Mode.FREE:
				
				break;
			case Mode.CLICK_WAIT:
				
				break;
			case Mode.PAGE_WAIT:
				
				break;
			}
		}
		/// <summary>
		/// Destroys the Material that CreateSprite made for each sprite, along with its UITexture.
		/// </summary>
		void OnDestroy()
		{
			if (_uiTextureList != null)
			{
				foreach (KeyValuePair<int, UITexture> keyValue in _uiTextureList)
				{
					Destroy(keyValue.Value.material);
					Destroy(keyValue.Value);
				}
			}
		}


		public override IEnumerator OpenWindow()
		{
			_windowPanel.alpha = 0;
			Tweener tw = HOTween.To(_windowPanel, 0.2f, new TweenParms()
				.Prop("alpha", 1f)
				.Ease(EaseType.Linear));
				
			// Fades 0→1 over 0.2 s and waits for the tween to finish; CloseWindow runs the
			// reverse.
			yield return StartCoroutine(tw.WaitForCompletion());
		}

		public override IEnumerator CloseWindow()
		{
			_windowPanel.alpha = 1;
			Tweener tw = HOTween.To(_windowPanel, 0.2f, new TweenParms()
				.Prop("alpha", 0f)
				.Ease(EaseType.Linear));
				
			yield return StartCoroutine(tw.WaitForCompletion());
		}
	
		public override IEnumerator SelectCommand( List<string> labelList, System.Action<int> clickIndexAction)
		{
			List<UIPanel> buttonList = new List<UIPanel>();
			
			//選択肢ボタンを出す処理
			for(int i = 0; i < labelList.Count; ++i)
			{
				GameObject g = Instantiate(_selectCellObject) as GameObject;
				// The index is stored as the object name, and OnSelectCell parses it back.
				g.name = i.ToString();
				g.transform.parent = this.transform;
				// y = 150 + 50·(n−1) − 100·i keeps the column centred on 150. With 3 choices the
				// buttons sit at 250, 150 and 50.
				g.transform.localPosition =
					new Vector3(
						0,
						SELECT_CELL_CENTER + 50 * (labelList.Count - 1) - (i * SELECT_CELL_MARGIN),
						_selectCellObject.transform.localPosition.z);
				// Each button starts flat and grows to full height, delayed 0.2 s per index so
				// they appear in order.
				g.transform.localScale = new Vector3(1, 0.001f, 1);
				UILabel label = g.transform.Find("Label").GetComponent<UILabel>();
				label.text = labelList[i];
				// The UIPanel on each button's root drives its fade-out later.
				buttonList.Add(g.GetComponent<UIPanel>());
				HOTween.To(g.transform, 0.5f, new TweenParms()
					.Prop("localScale", Vector3.one)
					.Ease(EaseType.Linear)
					.Delay(0.2f * i));
			}
			
			_selectedIndex = -1;
			// Waits one frame per pass until OnSelectCell records a choice.
			while(_selectedIndex < 0)
			{
				yield return 0;
			}
	
			//選択終了
			
			for(int i = 0; i < buttonList.Count; ++i)
			{
				// The chosen button doubles in size and fades out, while the others collapse flat.
				if(i == _selectedIndex)
				{
					HOTween.To(buttonList[i].transform, 0.5f, new TweenParms()
						.Prop("localScale", Vector3.one * 2)
						.Ease(EaseType.EaseInOutCubic));
					HOTween.To(buttonList[i], 0.5f, new TweenParms()
						.Prop("alpha", 0f)
						.Ease(EaseType.EaseInOutCubic));
				}
				else
				{
					HOTween.To(buttonList[i].transform, 0.5f, new TweenParms()
						.Prop("localScale", new Vector3(1, 0.001f, 1))
						.Ease(EaseType.Linear));
				}
			}
			
			// Matches the 0.5 s tweens, so buttons are destroyed only after their animations end.
			yield return new WaitForSeconds(0.5f);
			
			for(int i = 0; i < buttonList.Count; ++i)
			{
				Destroy(buttonList[i].gameObject);
			}
			buttonList.Clear();
			// The callback gets the chosen index only after the buttons are gone.
			clickIndexAction(_selectedIndex);

			yield break;
		}
		
		void OnSelectCell(GameObject cell)
		{
			SoundManager.PlaySE("Common", "decision", false);
			// Only the first click counts; later clicks still play the sound.
			if (_selectedIndex < 0)
			{
				_selectedIndex = int.Parse(cell.name);		
			}
		}

		public override void UpdateMainText(string text)
		{
			if (_enableSkip)
			{
				_skipButton.SetActive(true);
				_enableSkip = false;
				MainSystem.EnableTap = true;
			}
			_mainLabel.text = text;
		}

		public override void ClearMainText()
		{
			_mainLabel.text = string.Empty;
		}

		public override void UpdateNameText(string text)
		{
			_nameLabel.text = text;
		}
		public override void AddReturnCode()
		{
			_mainLabel.text += "\n";
		}
		
		public override void ChangeMainTextColor(Color color)
		{
			// Appends an NGUI [rrggbb] colour tag, which colours only the text added after it.
			_mainLabel.text += "[" + NGUIText.EncodeColor(color) + "]";
		}

		public override void ChangeMainTextSize(int size)
		{
			// Changes the size of the whole label, not just the text that follows.
			_mainLabel.fontSize = size;
		}
		
		public override void CreateSprite(int spriteIndex, int depth, Texture2D texture, Vector2 pos, Vector2 scale)
		{

			// Named by the zero-padded index, so 7 becomes "00007".
			GameObject obj = new GameObject(string.Format("{0:D5}", spriteIndex));
			obj.layer = gameObject.layer;
			obj.transform.parent = this.transform;
			obj.transform.localPosition = new Vector3(pos.x, pos.y, 0);
			obj.transform.localScale = Vector3.one;
			
			// The inner "Texture" child carries the image. The outer object holds the position and
			// receives the animation components.
			GameObject textureObj = new GameObject("Texture");
			textureObj.layer = gameObject.layer;
			textureObj.transform.parent = obj.transform;
			Debug.Log(textureObj.transform.localScale + " : " + obj.transform.localScale);
			textureObj.transform.localScale = Vector3.one;
			textureObj.transform.localPosition = new Vector3(0, 0, 0);
			UITexture uiTexture = textureObj.AddComponent<UITexture>();
			uiTexture.width = (int)scale.x;
			uiTexture.height = (int)scale.y;
			Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
			material.mainTexture = texture;
			uiTexture.material = material;
			// Starts fully transparent and stays invisible until a colour change reveals it.
			uiTexture.color = Color.clear;
			uiTexture.depth = depth;
			
			_uiTextureList.Add(spriteIndex, uiTexture);
			_positionList.Add(spriteIndex, pos);
		}

		public override void AnimationSprite(int spriteIndex, AnimationClip animationClip)
		{
			if (animationClip == null)
			{
				Debug.LogError("Executer : animationClip is null");
				return;
			}
			
			UITexture uiTexture = null;
			if (!_uiTextureList.TryGetValue(spriteIndex, out uiTexture))
			{
				MainSystem.ErrorAction();
				Debug.LogError("AnimationSprite : " + spriteIndex + " is not found.");
				
			}
			else
			{
				// An existing clip is moved to its end and removed before the new clip is added
				// and played under the name "main".
				UnityEngine.Animation anim = uiTexture.transform.parent.animation;
				if (anim != null)
				{	
					anim["main"].normalizedTime = 1f;
				Destroy(anim);
				}
				anim = uiTexture.transform.parent.gameObject.AddComponent<UnityEngine.Animation>();
				anim.AddClip(animationClip, "main");
				anim.Play("main");
			}
		}
		
		// iOS制限版可変引数関数対応用
		public override void AnimationSprite(int spriteIndex, string animationName, float time, List<string> options)
		{
			UITexture uiTexture = null;
			Vector2 pos = Vector2.zero;
			if (!_uiTextureList.TryGetValue(spriteIndex, out uiTexture))
			{
				MainSystem.ErrorAction();
				Debug.LogError("AnimationSprite : " + spriteIndex + " is not found.");
				
			}
			else
			{
				CommonAnimation anim = uiTexture.transform.parent.GetComponent<CommonAnimation>();
				if (anim != null)
				{
					anim.Complete();
					Destroy(anim);
				}
				// The position saved by CreateSprite is passed on, so the animation works from the
				// sprite's original spot.
				_positionList.TryGetValue(spriteIndex, out pos);
				anim = uiTexture.transform.parent.gameObject.AddComponent<CommonAnimation>();
				anim.InitParameter(animationName, time, pos, options);
				
			}
		}
		
		public override void ReactionAnimationSprite(bool isRight, string animationName)
		{
			_reactionFlag = true;
			UISprite icon = isRight ? _reactionRIcon : _reactionLIcon;
			icon.spriteName = animationName;
			// MakePixelPerfect resizes the icon to the new sprite's native size.
			icon.MakePixelPerfect();
			
			CommonAnimation anim = icon.transform.parent.GetComponent<CommonAnimation>();
			if (anim != null)
			{
				anim.Complete();
				Destroy(anim);
			}
			anim = icon.transform.parent.gameObject.AddComponent<CommonAnimation>();
			// This starts from the bubble's current position, with time 0 and no options.
			anim.InitParameter(animationName, 0, new Vector2(icon.transform.parent.localPosition.x , icon.transform.parent.localPosition.y), null);
			
		}

		public override void CrystalAnimation( string crystalString, Vector3 crystalPosition )
		{
			_crystalSprite.color = Color.white;
			_crystalSprite.spriteName = "icon_crystal_" + crystalString;
			
			// The crystal starts at y 700. It slides on X in 0.1 s, drops to the target with
			// overshoot in 0.3 s, spawns the effect at the target X and y 100, fades over 0.2 s,
			// and then holds for 0.5 s.
			_crystalSprite.transform.localPosition = new Vector3(0,700,0);
			
			Sequence s = new Sequence(new SequenceParms().OnComplete(
				()=> {}));
			
			s.Append(HOTween.To(_crystalSprite.transform, 0.1f, new TweenParms()
				.Prop("localPosition", new PlugVector3X( crystalPosition.x ) )
				.Ease(EaseType.EaseInOutCirc)));
			
			s.Append(HOTween.To(_crystalSprite.transform, 0.3f, new TweenParms()
				.Prop("localPosition", crystalPosition )
				.Ease(EaseType.EaseOutBack)));
			
			s.AppendCallback(()=>{
				GameObject effect = (GameObject)Instantiate(_crystalEffectPrefab);
				GameUtility.InitializeLocalTransform(gameObject, effect);
				effect.transform.localPosition = new Vector3(crystalPosition.x, SELECT_CELL_MARGIN, -50);
			});
			s.AppendCallback(()=>{
				HOTween.To(_crystalSprite, 0.2f, new TweenParms()
				.Prop("color", new Color(1f,1f,1f,0)));
			});
			s.AppendInterval(0.5f);
			s.Play();
			
			SoundManager.LoadSEGroup("Gacha", null);
			// Matches the name case-insensitively and throws if crystalString is not a member of
			// the enum. The sound plays immediately, not at the end of the sequence.
			GameDefine.ItemVisualType type = (GameDefine.ItemVisualType)System.Enum.Parse(typeof(GameDefine.ItemVisualType), crystalString, true);
			SoundManager.PlaySE("Gacha", GameDefine.GetSENameByCrystalType(type), false);
			
		}
		
		public override void ActiveReactionR(bool flag)
		{
			_reactionFlag = false;
			_reactionR.SetActive(flag);
		}
		
		public override void ActiveReactionL(bool flag)
		{
			_reactionFlag = false;
			_hukidashiL.transform.localRotation = Quaternion.Euler(0, 180, 0);
			_reactionL.SetActive(flag);
		}
		
		public override void ActiveReactionC(bool flag)
		{
			_reactionFlag = false;
			_hukidashiL.transform.localRotation = Quaternion.Euler(0, 0, 0);
			_reactionL.SetActive(flag);
		}
		
		public override void AnimationColor(int spriteIndex, Color toColor, int tweenMS)
		{
			UITexture uiTexture = null;
			_uiTextureList.TryGetValue(spriteIndex, out uiTexture);

			
			// tweenMS is in milliseconds. 0 sets the colour at once; 500 gives a 0.5 s tween.
			if (tweenMS == 0)
			{
				uiTexture.color = toColor;
			}
			else
			{
				HOTween.To(uiTexture, tweenMS / 1000.0f, new TweenParms()
					.Prop("color", toColor));
			}
		}
		
		public override void PlayBgm(string bgmName)
		{
			SoundManager.LoadBGMFile(bgmName);
			SoundManager.SetBGMFile(bgmName);
			SoundManager.PlayBGM(true);
		}
		
		public override void PlayVoice(int himeId, string voiceName)
		{
			PrincessVoiceManager.PlayVoice(himeId, GameDefine.HimeVoiceType.NOVEL, voiceName, false, false, false);
		}
		
		public override void ClearAll()
		{
			_mainLabel.text = string.Empty;
			_nameLabel.text = string.Empty;
			_reactionL.SetActive(false);
			_reactionR.SetActive(false);
			foreach(KeyValuePair<int, UITexture> kv in _uiTextureList)
			{
				// A zero-length tween makes each sprite invisible, but the sprites stay in both
				// dictionaries, so their indices stay taken.
				HOTween.To(kv.Value, 0, new TweenParms().Prop("alpha", 0f));
			}
		}

		public override void SceneOut (float time, Vector3 position, bool enabled, Color color)
		{
			// Setting color also sets alpha to color.a. Enabling moves the backdrop's parent and
			// then fades to 1; disabling fades to 0 in place.
			_sceneBack.color = color;
			if (enabled)
			{
				_sceneBack.transform.parent.localPosition = position;
				HOTween.To(_sceneBack, time, new TweenParms().Prop("alpha", 1f));
			}
			else
			{
				HOTween.To(_sceneBack, time, new TweenParms().Prop("alpha", 0f));
			}
		}
		
		public override string GetCurrentMainText()
		{
			return _mainLabel.text;
		}
		
		public override string GetCurrentNameText()
		{
			return _nameLabel.text;
		}
		
		public override UISprite GetNextSprite()
		{
			// Returns the sprite that Start hides, so callers can show or animate it.
			return _nextSprite;
		}
	}
}
