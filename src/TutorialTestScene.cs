/*
 * Runs a scripted tutorial as a chain of states on one FSMSupport instance: an opening talk, a
 * short run of dialogue lines, a crystal reward scene, a longer run of lines, and an ending made
 * of a confirm popup and two more talks before a scene change. Each State_ method starts its step
 * only on SIGNAL_INIT. The step runs either in a coroutine or in a chain of talk callbacks, and it
 * ends by calling ChangeState with the next state method. Coroutines wait on local flags that the
 * talk windows' endAction callbacks clear, checking them once per frame. Start must run first,
 * since it hides the event sprite, sets up the home music and enters the opening state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class TutorialTestScene : MonoBehaviour
{
	[SerializeField] private UISprite _crystalSprite;
	[SerializeField] private GameObject _gachaEffectPrefab;
	FSMSupport _mainFSM = new FSMSupport();
	/// <summary>
	/// Second signal the state methods accept beside FSMSupport.SIGNAL_INIT; every handler here
	/// leaves it empty.
	/// </summary>
	const int SIGNAL_UPDATE = 1;
	[SerializeField] UISprite _eventSprite;
	
	/// <summary>
	/// Rebuilt each time State_Stage1 initialises, so re-entering the state starts again from the
	/// first line.
	/// </summary>
	List<string> stage1List;
	void Start()
	{
		_eventSprite.enabled = false;
		SoundManager.LoadBGMFile("home");
		SoundManager.SetBGMFile("home");
		SoundManager.PlayBGM( true );
		_mainFSM.ChangeState(State_Op);
	}
	void Update()
	{
	}
	
	void State_Op(int signal)
	{
		switch(signal)
		{
		case FSMSupport.SIGNAL_INIT:
			StartCoroutine(Op());
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}
	
	void State_Stage1(int signal)
	{
		switch(signal)
		{
		case FSMSupport.SIGNAL_INIT:
			stage1List = new List<string>();
			stage1List.Add("tutorial_stage_1a");
			stage1List.Add("tutorial_stage_1b");
			Stage1(0);
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}
	
	/// <summary>
	/// Each call shows line no, and that talk's end callback calls Stage1(no + 1). With two
	/// entries, calls 0 and 1 open talks, and call 2 finds Count 2 &lt;= 2 and hands off to
	/// State_HimeGet1. An empty list would hand off at once.
	/// </summary>
	void Stage1(int no)
	{
		if (stage1List.Count <= no)
		{
			_mainFSM.ChangeState(State_HimeGet1);
		}
		else
		{
			SpeakMesg(stage1List[no], () => Stage1(no + 1));
		}
	}
	
	void State_HimeGet1(int signal)
	{
		switch(signal)
		{
		case FSMSupport.SIGNAL_INIT:
			StartCoroutine(HimeGet1());
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}

	List<string> stage2List;
	/// <summary>
	/// Holds 26 keys: the thirteen from tutorial_stage_select_1a to tutorial_loveup are added
	/// twice, so that run plays twice in order.
	/// </summary>
	void State_Stage2(int signal)
	{
		switch(signal)
		{
		case FSMSupport.SIGNAL_INIT:
			stage2List = new List<string>();
			stage2List.Add("tutorial_stage_select_1a");
			stage2List.Add("tutorial_stage_select_1b");
			stage2List.Add("tutorial_stage_select_1c");
			stage2List.Add("tutorial_stage_select_1d");
			stage2List.Add("tutorial_stage_2a");
			stage2List.Add("tutorial_stage_2b");
			stage2List.Add("tutorial_stage_2c");
			stage2List.Add("tutorial_stage_2d");
			stage2List.Add("tutorial_stage_2e");
			stage2List.Add("tutorial_gacha_a");
			stage2List.Add("tutorial_gacha_b");
			stage2List.Add("tutorial_stage_select_2a");
			stage2List.Add("tutorial_loveup");
			stage2List.Add("tutorial_stage_select_1a");
			stage2List.Add("tutorial_stage_select_1b");
			stage2List.Add("tutorial_stage_select_1c");
			stage2List.Add("tutorial_stage_select_1d");
			stage2List.Add("tutorial_stage_2a");
			stage2List.Add("tutorial_stage_2b");
			stage2List.Add("tutorial_stage_2c");
			stage2List.Add("tutorial_stage_2d");
			stage2List.Add("tutorial_stage_2e");
			stage2List.Add("tutorial_gacha_a");
			stage2List.Add("tutorial_gacha_b");
			stage2List.Add("tutorial_stage_select_2a");
			stage2List.Add("tutorial_loveup");
			Stage2(0);
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}
	
	/// <summary>
	/// Same recursion as Stage1; once past the last of the 26 entries it moves to State_Ed.
	/// </summary>
	void Stage2(int no)
	{
		if (stage2List.Count <= no)
		{
			_mainFSM.ChangeState(State_Ed);
		}
		else
		{
			SpeakMesg(stage2List[no], () => Stage2(no + 1));
		}
	}

	/// <summary>
	/// onEnd runs only when the window's endAction fires, and a null onEnd is allowed.
	/// </summary>
	void SpeakMesg(string speak, System.Action onEnd)
	{
		var windowGo = CommonTextSpeak.OpenTalk(
			base.gameObject, 
			Localize.Get(speak), 
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		windowGo.endAction = () =>
		{
			if(onEnd != null)
			{
				onEnd();
			}
		};
	}

	void State_Ed(int signal)
	{
		switch(signal)
		{
		case FSMSupport.SIGNAL_INIT:
			StartCoroutine(Ed());
			break;
		case SIGNAL_UPDATE:
			break;
		}
	}
	IEnumerator HimeGet1()
	{
		var result = DataManager.GetQuestResultStatus();
		// The mismatch is only logged, and the coroutine carries on.
		if (result == null || result.rewardHime.Count != 1)
		{
			Debug.LogError("Result unknown error !!");
		}
		var newDeck = new List<int>();
		var himes = DataManager.GetUserStatus().himeList;
		for (int i = 0; i < 4; ++i)
		{
			if (himes.Count > i)
			{
				newDeck.Add(himes[i].orgId);
			}
			else
			{
				newDeck.Add(0);
			}
		}
		
		bool speaking = true;
		GameObject effect = null;
		// Makes the crystal visible before the talk; the "effect" event later fades it to clear.
		_crystalSprite.color = Color.white;
		var windowGo = CommonTextSpeak.OpenTalk(
			base.gameObject, 
			Localize.Get("tutorial_hime_get_1"), 
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		windowGo.endAction = () =>
		{
			speaking = false;
		};
		windowGo.eventAction = (str) =>
		{
			if (str.Equals("fall"))
			{
				// The window's collider stays off while the drop runs and comes back on when the
				// tween completes. Dividing by the time scale shortens the tween: at scale 2 the
				// 0.5 s drop takes 0.25 s.
				windowGo.collider.enabled = false;
				// Starts the crystal 700 units above its rest point of (-160, 0, 0) so that
				// EaseOutBack drops it into place.
				_crystalSprite.transform.localPosition = new Vector3(-160, 700, 0);
				HOTween.To(_crystalSprite.transform, 0.5f/windowGo.GetCurrentTweenTimeScale(), new TweenParms()
					.Prop("localPosition", new Vector3(-160, 0, 0))
					.Ease(EaseType.EaseOutBack)
					.OnComplete(()=>
				{
					windowGo.collider.enabled = true;
				}));
			}
			else if (str.Equals("effect"))
			{
				effect = (GameObject)GameObject.Instantiate(_gachaEffectPrefab);
				effect.transform.parent = base.transform;
				var pos = _crystalSprite.transform.localPosition;
				// z = -5 puts the effect at the crystal's x and y but in front of it.
				pos.z = -5;
				effect.transform.localPosition = pos;
				windowGo.collider.enabled = false;
				// The 0.2 s fade is scaled but the 1.2 s interval is not. Only after both does the
				// sequence advance the talk with Next and turn the collider back on.
				Sequence seq = new Sequence(new SequenceParms()
					.OnComplete(()=>
					{
						windowGo.Next();
						windowGo.collider.enabled = true;
					}));
				seq.Append(HOTween.To(_crystalSprite,  0.2f/windowGo.GetCurrentTweenTimeScale(), new TweenParms().Prop("color", Color.clear)));
				seq.AppendInterval(1.2f);
				seq.Play ();

			}
		};
		while (speaking)
		{
			yield return 0;
		}
		_mainFSM.ChangeState(State_Stage2);
	}
	
	IEnumerator Op()
	{
		// ここで必要なアセットをリクエストしておく
		var names = AssetDataBaseManager.GetFirstAssetDownloadNameList();
		AssetDownloadManager.Instance.RequestDownloadList(names);

		bool speaking = true;
		var windowGo = CommonTextSpeak.OpenTalk(
			base.gameObject, 
			Localize.Get("tutorial_op"), 
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		windowGo.endAction = () =>
		{
			// Fades out whatever event sprite is showing over a fixed 0.2 s, with no time-scale
			// division.
			HOTween.To(_eventSprite, 0.2f, new TweenParms().Prop("color", Color.clear).Ease(EaseType.Linear));
			speaking = false;
		};
		windowGo.eventAction = (str) =>
		{
			// Kills any running fade first so an earlier tween does not keep writing the colour
			// after the new sprite is set.
			if(HOTween.IsTweening(_eventSprite))
			{
				HOTween.Kill(_eventSprite);
			}
			_eventSprite.enabled = true;
			_eventSprite.color = Color.clear;
			// The event string is used directly as the sprite name, then faded in from clear.
			_eventSprite.spriteName = str;
			HOTween.To(_eventSprite, 0.2f/windowGo.GetCurrentTweenTimeScale(), new TweenParms().Prop("color", Color.white).Ease(EaseType.Linear));
		};
		while (speaking)
		{
			yield return 0;
		}

		_mainFSM.ChangeState(State_Stage1);
	}
	
	void QuestStart()
	{
		SoundManager.StopBGMFadeOut( 0.2f );
		GameManager.ChangeScene( GameManager.Scenes.DebugSelect, () =>
		{
			SoundManager.UnLoadAllBGMFile();
		}, true, false );
	}

	IEnumerator Ed()
	{
		bool speaking = true;
		var windowGo = CommonTextSpeak.OpenTalk(
			base.gameObject, 
			Localize.Get("tutorial_ed"), 
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		windowGo.endAction = () =>
		{
			speaking = false;
		};
		while (speaking)
		{
			yield return 0;
		}
		// Pauses 0.55 s after the ending talk closes before the popup opens.
		yield return new WaitForSeconds(0.55f);

		bool connect_popup = true;
		var confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
		confirmWindow.gameObject.layer = (int)Layer.TopUI;
		confirmWindow.MainText = GameDefine.GetLocalString("CONNECT_TRANSITION_TO_LOGIN");
		// The NEXT button only closes the window. The loop below ends through endAction, which is
		// assigned after Open.
		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NEXT, (okWin) =>
			{
				okWin.Close();
			}, 0);
		confirmWindow.Open();
		confirmWindow.endAction = () =>
		{
			connect_popup = false;
		};

		while (connect_popup)
		{
			yield return 0;
		}
		yield return new WaitForSeconds(0.3f);

		bool connect_speaking = true;
		var connect_windowGo = CommonTextSpeak.OpenTalk(
			base.gameObject, 
			Localize.Get("tutorial_ed_connect"), 
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		connect_windowGo.endAction = () =>
		{
			connect_speaking = false;
		};
		while (connect_speaking)
		{
			yield return 0;
}

		// Opens with no wait once the connect talk ends. The coroutine finishes here, and
		// CompleteTutorial runs only from this window's endAction.
		var connect_windowGo_fail = CommonTextSpeak.OpenTalk(
			base.gameObject,
			Localize.Get("tutorial_ed_connect_fail"),
			CommonTextSpeak.SkipBtnLocation.Default,
			GameDefine.HimeVoiceType.NONE
		);
		connect_windowGo_fail.endAction = () =>
		{
			CompleteTutorial();
		};
	}

	/// <summary>
	/// Fades the music out over 0.2 s while the scene changes, and unloads all BGM files in the
	/// change callback.
	/// </summary>
	private void CompleteTutorial()
	{
		SoundManager.StopBGMFadeOut( 0.2f );
		GameManager.ChangeScene( GameManager.Scenes.DebugSelect, () => 
		{
			SoundManager.UnLoadAllBGMFile();
		}, true, false );
	}
}
