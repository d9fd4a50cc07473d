/*
 * Runs the title screen. Start clears the cache and the daily check, sets the version label, drops
 * the logo in and fades the touch prompt in a loop. About one second in, it resets and registers
 * push notifications, starts the recommend-button coroutine and enters the input-wait state.
 * Update then passes SIGNAL_UPDATE to that state every frame, and OnTouchStart passes
 * SIGNAL_TOUCH_START. A touch either shows a forced-update dialog or calls NextScene, which
 * requests the BasePreparation scene and sets the machine's state to null; ResetExec puts it back
 * into input wait.
 */
using System;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;


/// <summary>
/// タイトルシーン
/// </summary>
public class TitleScene : MonoBehaviour 
{
	private const int SIGNAL_UPDATE		= 1;
	private const int SIGNAL_TOUCH_START	= 2;

	[SerializeField]		UISprite			_titleSprite;		// ロゴの画像

	[SerializeField]		UISprite			_touchStartSprite;	// anyBottonの画像
	[SerializeField]		UILabel				_verLabel;			// Verのラベル
	[SerializeField]		UILabel				_verDateLabel;		// VerUPした日時を表示するラベル
	[SerializeField]		UchihimeButtonBase	_recommendGameBtn;	// おすすめ(MAG)ボタン

	[NonSerialized]
	FSMSupport			_mainFSM	= new FSMSupport();


	/// <summary>
	/// 開始関数
	/// </summary>
	IEnumerator Start()
	{
		CacheManager.Instance.RemoveAll();

		DataManager.ResetDailyCheck();

		// サウンド作成
		SoundManager.LoadSEGroup("Title", null);

		_verLabel.text = "Ver " + DeviceInfo.BundleVersion;

		//----------------------------------------------
		// Title画面が表示されるまでの時間用意
		//----------------------------------------------
		_titleSprite.transform.localPosition = new Vector3(0, 240, 0);
		// The logo is placed at y 240, waits 1 s, then falls to y -156 over 1 s with a bounce
		// ease, so it lands about 2 s after Start.
		Sequence seq = new Sequence();
		seq.AppendInterval(1f);
		seq.Append(HOTween.To(_titleSprite.transform, 1f, new TweenParms().Prop("localPosition", new Vector3(0, -156, 0)).Ease(EaseType.EaseOutBounce)));
		seq.Play();

		_touchStartSprite.color = Color.clear;
		// Loops(-1, Yoyo) fades the prompt from clear to white and back without end.
		HOTween.To(_touchStartSprite, 1f, new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInOutQuart).Loops(-1, LoopType.Yoyo));

		// The two half-second waits play the opening sound at 0.5 s, during the logo's pause, and
		// hold the setup below until about 1 s.
		yield return new WaitForSeconds(0.5f);
		SoundManager.PlaySE("Title", "title_opening", false);

		yield return new WaitForSeconds(0.5f);

		// プッシュ通知のリセット
		UchihimeNotificatonService.CancelNotifycation();
		// プッシュ通知への登録
		UchihimeNotificatonService.RegisterForRemoteNotificationTypes();

		// おすすめボタン初期化
		_recommendGameBtn.clickAction		= OnRecommendGameButton;

		// おすすめボタン表示判定を開始
		StartCoroutine(ShowRecommendIcon());

		_mainFSM.ChangeState(State_InputWait);
	}
	
	/// <summary>
	/// 更新関数
	/// </summary>
	void Update()
	{
		_mainFSM.Dispatch( SIGNAL_UPDATE );
	}

	/// <summary>
	/// バージョンアップ実行
	/// </summary>
	void LaunchVersionup()
	{
		Application.OpenURL(GameDefine.GOOGLE_PLAY_URL);
	}

	#region STATE_FUNCTION
	// 入力待ち
	void State_InputWait( int signal )
	{
		switch ( signal )
		{
		case FSMSupport.ENTRY_SIGNAL:
			// With a forced update pending, the store page opens as soon as this state is entered,
			// before any touch.
			if ( GameManager.IsForceUpdate() )
			{
				LaunchVersionup();
			}
			break;

		case SIGNAL_UPDATE:
			break;

		// タッチスタート
		case SIGNAL_TOUCH_START:
			// The same check runs again on touch, so a forced update never reaches NextScene; the
			// dialog reopens the store page instead.
			if ( GameManager.IsForceUpdate() )
			{
				// 強制アップデート
				ConfirmWindow confirmDialog = CommonWindowBase.Create<ConfirmWindow>( GameUtility.GetTopUIRootObject() );
				confirmDialog.gameObject.layer = 15;
				confirmDialog.MainText = GameDefine.GetLocalString("APP_FORCE_UPDATE_ANDROID");
				confirmDialog.AddButtonData(
					ConfirmWindow.ButtonData.ButtonType.NEXT,
					( ConfirmWindow cw ) =>
					{
						cw.Close();
						LaunchVersionup();
					},
					0f
				);
				confirmDialog.Open();
			}
			else
			{
				NextScene();
			}
			break;
		}
	}
	#endregion

	#region NEXT_SCENE_FUNCTION
	// 次Sceneの設定
	void NextScene()
	{
		SoundManager.StopSEAll();
		SoundManager.PlaySE("Title", "button_title_tap", false);

		if (DataManager.IsVoiceEnable())
			SoundManager.PlaySE("Title", "title_01", false);
		DataManager.SetNowVersion();

		GameManager.ChangeScene(GameManager.Scenes.BasePreparation, null, true);
		// Cleared after the scene change is requested, so this state no longer handles the later
		// update and touch signals.
		_mainFSM.ChangeState(null);
	}
	#endregion

	#region INPUT_RECEV_FUNCTION
	// タッチスタート入力
	void OnTouchStart()
	{
		Debug.Log( "############## OnTouchStart !!!!!!!!!!!!!!!!!!!!!!!!!!" );
		_mainFSM.Dispatch( SIGNAL_TOUCH_START );
	}

	// オプションボタン
	void OnOptionButton()
	{
		SoundManager.PlaySE("Common", "decision", false); //設計書No.251対応

		// オプションダイアログ作成
		OptionWindow dialog = OptionWindow.CreateOptionWIndow(this.gameObject, OptionWindowObject.WindowType.TITLE);
		dialog.Open();
	}

	// おすすめボタン
	void OnRecommendGameButton()
	{
		// The web view opens only when a user id exists, matching the button's visibility rule.
		if (IsUserAccountCheck())
		{
			SoundManager.PlaySE("Common", "tap", false);

			var window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.GetMAGUrl(), string.Empty);
			window.Open();
		}
	}
	#endregion

	#region RECOMMEND_ICON_FUNCTION
	IEnumerator ShowRecommendIcon()
	{
		// Waits frame by frame for release-check data, then stops for good if its mag flag is off.
		while (DataManager.GetReleaseCheck() == null)
		{
			yield return null;
		}
		if (!DataManager.GetReleaseCheck().mag)
		{
			yield break;
		}
		while (!ShabiManagerWrapper.Instance.IsInitFinished)
		{
			yield return null;
		}

		// Starting at false means the button is switched only when the account result changes. A
		// user with an id is shown the button on the first pass. With no id, the button keeps its
		// scene setting until an id appears, and the check repeats once per second.
		bool isMagEnable = false;
		while (true)
		{
			var isAccount = IsUserAccountCheck();

			if (isMagEnable != isAccount)
			{
				isMagEnable = isAccount;
				_recommendGameBtn.gameObject.SetActive(isMagEnable);
			}
			
			yield return new WaitForSeconds(1);
		}
	}
	#endregion

	public bool IsUserAccountCheck()
	{
		// ユーザーIDが存在しない場合はあす箱無しとして想定しておく
		return AccountManager.GetUserId() != 0;
	}

		public void ResetExec()
	{
		_mainFSM.ChangeState(State_InputWait);
	}

	void OnDestroy()
	{
		StopCoroutine("ShowRecommendIcon");
	}
}
