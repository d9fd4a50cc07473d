/*
 * Runs the scripted in-battle tutorial conversations as a scene singleton. Most Battle coroutines
 * open a CommonTextSpeak talk from a localized key, set the tap state to UI, and then wait a frame
 * at a time until the talk's endAction clears a local speaking flag. The talk's stepEndAction
 * counts steps and re-arms an isOnce latch, so the polling loop acts only once for each step
 * value, for example to spawn a cursor or a skill button. The pullCursor and skillButton fields
 * are shared, so one sequence can delete a cursor that another created. Skill button taps come
 * back through OnSkillTutorial, which can chain into the 2e talk.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class GameSequenceTutorialManager : MonoBehaviour {
	/// <summary>
	/// Makes the singleton check in Awake run at most once per component.
	/// </summary>
	bool _awake;

	// ゲストが. 現状これしかないので. .
	const int GUEST_HIME_INDEX = 2;

	/// <summary>
	/// Shared cursor slot. TapCursorCheck, Battle2B, Battle2D and Battle2F create cursors into it,
	/// and TapCursorCheck rebuilds the cursor whenever this field reads null.
	/// </summary>
	TutorialCursor pullCursor;
	CommonTextSpeak tutoSpeak;
	/// <summary>
	/// Created by Battle2D or Battle2F and destroyed on its first tap in OnSkillTutorial.
	/// </summary>
	UIButtonMessage skillButton;
	
	/// <summary>
	/// Set to true when a tutorial skill button is created. It is passed to the princess container
	/// on the next tap and then cleared, so only that one tap carries it.
	/// </summary>
	bool isTutorialSkillTap = false;
	/// <summary>
	/// Set only by Battle2F. It switches OnSkillTutorial to the guest slot (index 2) and stops that
	/// tap from chaining into Battle2E.
	/// </summary>
	bool isTutorialGuestSkill = false;
	/// <summary>
	/// TapCursorCheck loops while this is true. No method here sets it to false, so
	/// StopTapCursorCheck is what ends that coroutine.
	/// </summary>
	bool isLoop = true;

	private static GameSequenceTutorialManager _instance = null;
	public static GameSequenceTutorialManager Instance {
		get { return _instance; }
	}

	/// <summary>
	/// The first manager to wake registers itself as Instance. Any later one destroys its own
	/// GameObject and returns before it can overwrite the field.
	/// </summary>
	void Awake() {
		if (_awake) {
			return;
		}
		
		_awake = true;

		if (_instance != null) {
			Destroy(gameObject);
			return;
		}

		_instance = this;
	}

	/// <summary>
	/// インゲーム開始時の会話シークエンス
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public void PlayBattle1A(Action callBack) {
		StartCoroutine(Battle1A(callBack));
	}

	/// <summary>
	/// 1Bの前. 魔貨獲得チュートリアル後
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public void PlayBattle1B(Action callBack) {
		StartCoroutine(Battle1B(callBack));
	}


	/// <summary>
	/// プル誘導カーソル再生と、プル完了をモニタする. 必要なときだけ呼ぶ.
	/// </summary>
	/// <param name="tutoSpeak">Tuto speak.</param>
	public void PlayTapCursorCheck(CommonTextSpeak tutoSpeak=null) {
		// Kept so TapCursorCheck can advance this talk once, on the player's first tap down. Null
		// means there is no talk to advance.
		this.tutoSpeak = tutoSpeak;
		// Started by string name, because StopCoroutine with a string only stops coroutines that
		// were started with that same string form.
		StartCoroutine("TapCursorCheck");
	}

	public void StopTapCursorCheck() {
		StopCoroutine("TapCursorCheck");
	}
	
	
	/// <summary>
	/// 初回スキル安態度決定前会話
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public void PlayBattle2A(Action callBack) {
		// Runs the tutorial_stage_2b talk. During it, a cursor points at the skill area from step
		// 1 until step 3.
		StartCoroutine(Battle2B(callBack));
	}

	public void PlayBattle2C() {
		StartCoroutine(Battle2C());
	}

	public void PlayBattle2D() {
		StartCoroutine(Battle2D());
	}

	public void PlayBattle2F() {
		StartCoroutine(Battle2F());
	}

	/// <summary>
	/// 魔王城到着前会話
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public void PlayBattle3A(Action callBack) {
		StartCoroutine(Battle3A(callBack));
	}	
	
	/// <summary>
	/// Opening talk, paired with a TutorialWindow that mirrors the talk's events. The coroutine
	/// never switches the tap state back to GAME.
	/// </summary>
	IEnumerator Battle1A(Action callBack) {
		bool speaking = true;
		var step = 0;
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_1a"), CommonTextSpeak.SkipBtnLocation.Default);

		
		// UI表示.(ボタンを押させたかったから)
		var tutoWindow = TutorialWindow.Create(GameNGUIManager.GetHeaderPanel().gameObject, new Vector3(-113.0f, -210.0f, -85.0f), null, 0.8f);

		// Places the talk near the top, above the footer panel it is parented to.
		speak.transform.localPosition = new Vector3(0, 300, -75);

		// Hides the window, ends the polling loop and then calls callBack. There is no null check
		// here, so callers must pass a callback.
		speak.endAction = () => { 
			tutoWindow.Hide();
			speaking = false;
			callBack();
		};
		// Shows each event string from the talk in the tutorial window at the talk's current tween
		// time scale, so the window's text advance keeps pace with the story.
		speak.eventAction = (str) => {
			tutoWindow.Show(str, speak.GetCurrentTweenTimeScale());							//	ストーリーに合わせて台詞文字送り連動反映
		};
		speak.stepEndAction = () => { step++; };

		// Yielding 0 waits one frame, so the coroutine stays alive until endAction runs.
		while (speaking) {
			yield return 0;
		}
	}

	/// <summary>
	/// Deletes the shared cursor if there is one; a null field does nothing.
	/// </summary>
	void HidePullCursor() {
		if (_instance.pullCursor != null) {
			_instance.pullCursor.Delete();
		}
	}
	
	IEnumerator TapCursorCheck() {
		var targetCamera	= GameCommonReference.QuestUnitManager.CameraContainer.GetComponentInChildren<Camera>();
		// Projects the world point (0, 0, -2) through the quest camera into NGUI screen space. The
		// cursor is then spawned 126 units below that point, pointing up.
		var pos				=  GameUtility.ConvertWorldToNGUIScreen(targetCamera, new Vector3(0, 0, -2.0f), true);					// プレイヤーのちょっと上に

		// プルチュートリアルカーソル生成(真下からプレイヤーに向かう)
		_instance.pullCursor = TutorialCursor.Create(GameNGUIManager.GetInGamePanel().gameObject, pos + new Vector3(0, -126.0f, 0), 180.0f);				
		_instance.pullCursor.enabled	= false;

		// ループ
		var seq = new Sequence(new SequenceParms().Loops(-1));
		// Each leg takes 0.8 s with EaseOutExpo and moves local Y to -300 and then back to -126.
		// Loops(-1) repeats the pair without end.
		seq.Append(HOTween.To(_instance.pullCursor.transform, 0.8f, new TweenParms().Prop("localPosition", new PlugVector3Y(-300.0f, EaseType.EaseOutExpo))));
		seq.Append(HOTween.To(_instance.pullCursor.transform, 0.8f, new TweenParms().Prop("localPosition", new PlugVector3Y(-126.0f, EaseType.EaseOutExpo))));
		seq.Play();
		
		// Each frame: on a tap down, the stored talk is advanced once and the cursor is deleted.
		// While the player has not yet slashed, a missing cursor is rebuilt, unless the sequence
		// is in PLAYER_SLASH.
		while (isLoop) {
			yield return 0;

			if (GameCommonStatus.IsPlayerTapDown) {
				if (_instance.pullCursor != null) {
					if (tutoSpeak != null) {
						tutoSpeak.Next();
						// Cleared so that later tap-down frames do not advance the talk again.
						tutoSpeak = null;
					}
					_instance.pullCursor.enabled			= true;
					_instance.pullCursor.Delete();
				}
			}
			else if (!GameCommonStatus.IsPlayerSlashAfter) {
				// Rebuilds the cursor and its looping tween only when none exists, so repeated
				// frames do not stack cursors.
				if (_instance.pullCursor == null && GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_SLASH) {
					// プルチュートリアルカーソル生成(真下からプレイヤーに向かう)
					_instance.pullCursor = TutorialCursor.Create(GameNGUIManager.GetInGamePanel().gameObject, pos + new Vector3(0, -126.0f, 0), 180.0f);				
					_instance.pullCursor.enabled	= false;
					// ループ
					seq = new Sequence(new SequenceParms().Loops(-1));
					seq.Append(HOTween.To(_instance.pullCursor.transform, 0.8f, new TweenParms().Prop("localPosition", new PlugVector3Y(-300.0f, EaseType.EaseOutExpo))));
					seq.Append(HOTween.To(_instance.pullCursor.transform, 0.8f, new TweenParms().Prop("localPosition", new PlugVector3Y(-126.0f, EaseType.EaseOutExpo))));
					seq.Play();
				}
			}
		}
	}

	/// <summary>
	/// Same talk pattern as Battle1A, but without the tutorial window.
	/// </summary>
	IEnumerator Battle1B(Action callBack) {
		bool speaking = true;
		var step = 0;
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_1b"), CommonTextSpeak.SkipBtnLocation.Default);

		speak.transform.localPosition = new Vector3(0, 300, -75);

		speak.endAction = () => 
		{ 
			speaking = false;
			if(callBack != null)
			{
				callBack();
			}
			// Runs after callBack, so tap input is returned to GAME even if the callback changed
			// the tap state.
			GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
		};
		
		speak.stepEndAction = () => { step++; };

		while (speaking) {
			yield return 0;	
		}
	}

	/// <summary>
	/// Tracks the 2b talk steps through the isOnce latch. Step 1 shows a cursor at the footer, and
	/// step 3 removes it.
	/// </summary>
	IEnumerator Battle2B(Action callBack) {
		bool speaking = true;
		bool isOnce = true;
		var step = 0;
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_2b"), CommonTextSpeak.SkipBtnLocation.Default);

		speak.transform.localPosition = new Vector3(0, 300, -75);

		speak.endAction = () => 
		{ 
			speaking = false;
			callBack();
			StopCoroutine("Battle2B");
		};
		
		speak.stepEndAction = () => 
		{
			step++; 
			isOnce = true;
		};

		while (speaking) {
			yield return 0;

			if (step == 1 && isOnce){
				// Cursor placed at (-180, 85) on the footer, rotated 135.
				_instance.pullCursor = TutorialCursor.Create(GameNGUIManager.GetFooterPanel().gameObject, new Vector3(-180.0f, 85.0f, -200.0f), 135);
				isOnce = false;
			}

			if (step == 3 && isOnce)
			{
				// Removes the cursor that step 1 created in the shared field.
				_instance.pullCursor.Delete();
				isOnce = false;
			}
		}
	}

	/// <summary>
	/// When the 2c talk ends, tap input returns to GAME, and Battle2D follows only while
	/// IsTutorialFirstStep is true.
	/// </summary>
	IEnumerator Battle2C() {
		bool speaking = true;
		bool isOnce = true;
		var step = 0;
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_2c"), CommonTextSpeak.SkipBtnLocation.Default);

		speak.transform.localPosition = new Vector3(0, 300, -75);

		speak.endAction = () => 
		{ 
			speaking = false;
			GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
			
			if(GameCommonStatus.IsTutorialFirstStep)
			{
				// Started by name, which lets Battle2D's own StopCoroutine("Battle2D") match it.
				StartCoroutine("Battle2D");
			}
			
			Debug.LogWarning("Battle2C==========   " + GameCommonStatus.SequenceState);
			StopCoroutine("Battle2C");
		};
		
		speak.stepEndAction = () => 
		{
			step++; 
			isOnce = true;
		};

		while (speaking) {
			yield return 0;

			if (step == 1 && isOnce){
				isOnce = false;
			}

			if (step == 2 && isOnce)
			{
				isOnce = false;
			}

		}

	}

	/// <summary>
	/// 2d talk. At step 1 it sets up the first guided skill tap. When the talk ends it turns the
	/// player collider off; Battle2E turns it back on.
	/// </summary>
	IEnumerator Battle2D() {
		bool speaking = true;
		bool isOnce = true;
		var step = 0;
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_2d"), CommonTextSpeak.SkipBtnLocation.Default);

		speak.transform.localPosition = new Vector3(0, 300, -75);

		speak.endAction = () => 
		{ 
			speaking = false;
			GameInGameDataManager.PlayerColliderOff();
			Debug.LogWarning("Battle2D==========   " + GameCommonStatus.SequenceState);
			StopCoroutine("Battle2D");
		};
		
		speak.stepEndAction = () => 
		{
			step++; 
			isOnce = true;
		};

		while (speaking) {
			yield return 0;
			
			if (step == 1 && isOnce)
			{
				Debug.Log("step111");

				// Updates gauge slot 0 with 100 and slot 2 with 1, then covers slot 0 at 0.7,
				// which is the princess index OnSkillTutorial uses for the non-guest case.
				GameNGUIManager.GetPrincessContainer().GaugeUpdateSingle(0, 100);
				GameNGUIManager.GetPrincessContainer().GaugeUpdateSingle(2, 1);
				GameNGUIManager.PrincessContainerCover(0, 0.7f);

				isTutorialSkillTap = true;

				// スキル発動ボタン
				_instance.skillButton = GameNGUIManager.CreateButton(GameNGUIManager.GetFooterPanel().gameObject).GetComponent<UIButtonMessage>();
				// NGUI's UIButtonMessage sends the named message to the target on click, so a tap
				// calls OnSkillTutorial on this object.
				_instance.skillButton.target = this.gameObject;
				_instance.skillButton.functionName = "OnSkillTutorial";
				_instance.skillButton.transform.localPosition = new Vector3(-255, 90, -200);

				// The cursor is parented to the button, so its offset (10, 112) is relative to the
				// button.
				_instance.pullCursor = TutorialCursor.Create(_instance.skillButton.gameObject, new Vector3(10.0f, 112.0f, -200.0f), 180);
									
				isOnce = false;
			}
			else if (step == 2 && isOnce)
			{
				Debug.Log("step222");
				isOnce = false;
			}

		}
	}




	/// <summary>
	/// Started from OnSkillTutorial after the non-guest skill. When the talk ends, tap input
	/// returns to GAME, the cursor from Battle2D is deleted and the player collider is turned on
	/// again.
	/// </summary>
	IEnumerator Battle2E() {
		bool speaking = true;
		bool isOnce = true;
		var step = 0;
		var speak = CommonTextSpeak.OpenTalk(GameNGUIManager.GetFooterPanel().gameObject, Localize.Get("tutorial_stage_2e"), CommonTextSpeak.SkipBtnLocation.Default);

		speak.transform.localPosition = new Vector3(0, 300, -75);

		speak.endAction = () => 
		{ 
			speaking = false;
			GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
			
			_instance.pullCursor.Delete();
			
			GameInGameDataManager.PlayerColliderOn();
			Debug.LogWarning("Battle2E==========   " + GameCommonStatus.SequenceState);
			StopCoroutine("Battle2E");
		};
		
		speak.stepEndAction = () => 
		{
			step++; 
			isOnce = true;
		};

		while (speaking) {
			yield return 0;
			
			if (step == 1 && isOnce)
			{
				isOnce = false;
			}
			else if (step == 2 && isOnce)
			{
				isOnce = false;
			}
		}
	}

	
	/*
	 * スキルボタン用
	 * */
	void OnSkillTutorial() {
		// Slot 2 matches GUEST_HIME_INDEX, which Battle2F uses; slot 0 matches the slot Battle2D
		// prepares.
		var princessIndex = isTutorialGuestSkill ? 2 : 0;
		// Destroying the button on the first tap means each tutorial button fires only once.
		Destroy(_instance.skillButton.gameObject);
		// The completion callback chains into the 2e talk only for the non-guest skill.
		GameNGUIManager.GetPrincessContainer().OnSkillTutorial(() =>
		{
			if (!isTutorialGuestSkill)
			{
				StartCoroutine("Battle2E");
			}
		}, isTutorialSkillTap, princessIndex);
		
		// Cleared after it is passed, so later skill use no longer gets the tutorial flag.
		isTutorialSkillTap = false;
	}

	IEnumerator Battle2F() {
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.UI);
		// Waits half a second with taps routed to UI before setting up the guest skill. The steps
		// mirror Battle2D step 1, but use GUEST_HIME_INDEX and a centred button.
		yield return new WaitForSeconds(0.5f);
		
		GameInGameDataManager.PlayerColliderOff();
		GameNGUIManager.GetPrincessContainer().GaugeUpdateSingle(GUEST_HIME_INDEX, 100);
		GameNGUIManager.PrincessContainerCover(GUEST_HIME_INDEX, 0.7f);
		
		isTutorialSkillTap = true;
		isTutorialGuestSkill = true;

		// スキル発動ボタン
		_instance.skillButton = GameNGUIManager.CreateButton(GameNGUIManager.GetFooterPanel().gameObject).GetComponent<UIButtonMessage>();
		_instance.skillButton.target = this.gameObject;
		_instance.skillButton.functionName = "OnSkillTutorial";
		_instance.skillButton.transform.localPosition = new Vector3(0, 90, -200);

		_instance.pullCursor = TutorialCursor.Create(_instance.skillButton.gameObject, new Vector3(0.0f, 112.0f, -200.0f), 180);
	}

	IEnumerator Battle3A(Action callBack) {
		// Runs the callback at once, with no talk shown.
		callBack();
		StopCoroutine("Battle3A");

		yield return 0;
	}
}
