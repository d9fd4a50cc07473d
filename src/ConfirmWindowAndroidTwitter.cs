/*
 * Shows the Twitter share confirmation built from a prefab, in two variants that each build the
 * dialog from their own prefab and pass the inherited message and image. The Android variant links
 * the prefab's buttons to its handlers, shows the account linked through UchihimePlugin, and runs
 * login, logout and posting as coroutines. Each step is confirmed in a nested ConfirmWindow.
 * _isSending blocks cancel and repeat commits while a post is in flight. The iOS variant has no
 * account section; its commit closes the window and raises TweetComplete without any plugin call.
 */
using System;
using System.Collections;
using UnityEngine;


public class ConfirmWindowAndroidTwitter : ConfirmWindowTwitter
{
	/// <summary>
	/// Set only after the user confirms a post and cleared once the plugin send coroutine returns,
	/// whether it succeeded or failed.
	/// </summary>
	protected bool _isSending;
	private UILabel _userName;
	private UILabel _screenName;
	private UITexture _userIcon;
	private UILabel _loginLogoutLabel;

	protected override Vector4 WindowSize
	{
		get
		{
			// Taller than the iOS variant's 700 because this layout also holds the account
			// section.
			return new Vector4(0, 0, 620, 760);
		}
	}

	protected override void OnStart()
	{
		var window = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAndroidTwitter"));
		GameUtility.InitializeLocalTransform(_mainObject, window);

		UIAnchor anchor = window.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;

		windowSprite.spriteName = "common_option_bg";

		var cancelBtn = window.transform.Find("CancelBtn").GetComponent<UIButtonMessage>();
		var confirmBtn = window.transform.Find("CommitBtn").GetComponent<UIButtonMessage>();
		var accountSettingBtn = window.transform.Find("Twitter/AccountSettingBtn").GetComponent<UIButtonMessage>();
		_loginLogoutLabel = window.transform.Find("Twitter/AccountSettingBtn/Label").GetComponent<UILabel>();

		// Stays as the loading text until InitUpdateStatus or a login finishes and UpdateUserState
		// replaces it.
		_loginLogoutLabel.text = Localize.Get("twitter_user_loading");

		// UIButtonMessage reaches these handlers by method name, so renaming OnCancel, OnCommit or
		// OnAccountBtnAction breaks the buttons.
		cancelBtn.target = gameObject;
		cancelBtn.functionName = "OnCancel";

		confirmBtn.target = gameObject;
		confirmBtn.functionName = "OnCommit";

		accountSettingBtn.target = gameObject;
		accountSettingBtn.functionName = "OnAccountBtnAction";

		_headerTitle = window.transform.Find("Header/Title").GetComponent<UISprite>();
		_description = window.transform.Find("Description").GetComponent<UILabel>();
		UpdateDiscription();

		_caution = window.transform.Find("Caution").GetComponent<UILabel>();

		UpdateCaution();


		// Twitter
		var t = window.transform.Find("Twitter").transform;
		_msgLabel = t.transform.Find("MsgLabel").GetComponent<UILabel>();

		_msgLabel.text = TweetMsg;

		var tt = t.Find("TwitterUser");
		_userIcon = tt.transform.Find("Icon").GetComponent<UITexture>();
		_userName = tt.transform.Find("UserName").GetComponent<UILabel>();
		_screenName = tt.transform.Find("ScreenName").GetComponent<UILabel>();

		UpdateHeaderTitle();
		UpdateDiscription();
		UpdateCaution();

		// Runs after every label is found, because the status refresh writes to _userName,
		// _userIcon, _screenName and _loginLogoutLabel.
		StartCoroutine(InitUpdateStatus());
	}

	/// <summary>
	/// A single button both logs in and logs out, picking by the plugin's current state; its
	/// caption is kept in step by UpdateUserState.
	/// </summary>
	private void OnAccountBtnAction()
	{
		if (UchihimePlugin.TwitterIsLoggedIn())
		{
			OnLogout();
		}
		else
		{
			OnLogin();
		}
	}


	public override void SetUp(string msg, MasterSNSPostIncentiveDto postIncentiveDto, Texture2D tweetImage)
	{
		base.SetUp(msg, postIncentiveDto, tweetImage);
	}

	//ツイート確定
	private void OnCommit()
	{
		if (!_isSending)
		{
			SoundManager.PlaySE("Common", "tap");
			StartCoroutine(TwitterSend(TweetMsg, _tweetImage));
		}
	}

	//ログイン
	private void OnLogin()
	{
		StartCoroutine(TwitterLogIn());
	}

	//ログアウト
	private void OnLogout()
	{
		SoundManager.PlaySE("Common", "tap");
		StartCoroutine(TwitterLogout());
	}

	protected override void OnCancel()
	{
		if (!_isSending)
		{
			base.OnCancel();
		}
	}

	/// <summary>
	/// If a session already exists, runs the full login sequence so the profile name and icon get
	/// fetched; otherwise shows the logged-out labels straight away.
	/// </summary>
	public IEnumerator InitUpdateStatus()
	{
		// ログイン状態の場合
		if (UchihimePlugin.TwitterIsLoggedIn())
		{
			yield return StartCoroutine(TwitterLogIn());
		}
		// 未ログインの場合
		else
		{
			UpdateUserState();
		}

		yield return 0;
	}


	/// <summary>
	/// In the logged-in branch the name is cleared first, so an account with no username shows
	/// blank rather than the loading text. The icon and screen name are only switched on when
	/// present; if missing they keep their earlier visibility.
	/// </summary>
	public void UpdateUserState()
	{
		//ツイッターログイン状態（アカウント情報あり）
		if (UchihimePlugin.TwitterIsLoggedIn() && UchihimePlugin.twitterAccount != null)
		{
			_userName.text = string.Empty;

			var twitterAccount = UchihimePlugin.twitterAccount;

			if (twitterAccount.userIcon != null)
			{
				_userIcon.gameObject.SetActive(true);
				_userIcon.mainTexture = twitterAccount.userIcon;
			}

			if (!string.IsNullOrEmpty(twitterAccount.username))
			{
				_userName.text = twitterAccount.username;
			}

			if (!string.IsNullOrEmpty(twitterAccount.ScreenName))
			{
				_screenName.gameObject.SetActive(true);
				_screenName.text = twitterAccount.ScreenName;
			}

			_loginLogoutLabel.text = Localize.Get("twitter_logout");
		}
		//ツイッター未ログイン状態（アカウント情報なし）
		else
		{
			_userName.text = Localize.Get("twitter_not_login");
			_userIcon.gameObject.SetActive(false);
			_screenName.gameObject.SetActive(false);

			_loginLogoutLabel.text = Localize.Get("twitter_login");
		}
	}

	//ツイッターログイン処理
	private IEnumerator TwitterLogIn()
	{
		_userName.text = Localize.Get("twitter_user_loading");
		_loginLogoutLabel.text = Localize.Get("twitter_user_loading");

		yield return StartCoroutine(UchihimePlugin.TwitterLogin());

		yield return StartCoroutine(UchihimePlugin.TwitterGetScreenName());

		yield return StartCoroutine(UchihimePlugin.TwitterGetUserIcon());

		UpdateUserState();

		yield return 0;
	}

	//ツイッターログアウト
	private IEnumerator TwitterLogout()
	{
		//確認ウィンドウを開く
		{
			var cwIsLogout = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			cwIsLogout.gameObject.layer = 15;
			cwIsLogout.MainText = Localize.Get("confirm_logout");

			cwIsLogout.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cw) =>
				{
					//戻るを選択した場合は閉じるだけ
					cw.Close();
				});

			// YES logs out at once, then opens a second notice. Its CLOSE_GREEN button closes both
			// dialogs and refreshes the labels to the logged-out state.
			cwIsLogout.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (cw) =>
				{
					//ツイッターアカウントを削除
					UchihimePlugin.TwitterLogout();

					var cw2 = CommonWindowBase.Create<ConfirmWindow>(gameObject);
					cw2.gameObject.layer = 15;
					cw2.MainText = Localize.Get("twitter_logouted");

					cw2.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (cww) =>
						{
							cww.Close();
							cwIsLogout.Close();
							UpdateUserState();
						});

					cw2.Open();
				});

			cwIsLogout.Open();
		}

		yield return 0;
	}

	/// <summary>
	/// The PNG is encoded before the dialog opens, and the lambda captures it, so YES sends the
	/// bytes taken at commit time. A null image gives null bytes.
	/// </summary>
	protected IEnumerator TwitterSend(string msg, Texture2D image)
	{
		byte[] ssImage = null;
		if (image != null)
		{
			ssImage = image.EncodeToPNG();
		}

		//確認ウィンドウを開く
		{
			var cw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			cw.gameObject.layer = 15;
			cw.MainText = Localize.Get("confirm_share");

			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cww) =>
				{
					//戻るを選択した場合は閉じるだけ
					cww.Close();
				});

			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (cww) =>
				{
					ScreenManager.ShowConnecting();

					// Set here, not in OnCommit, so cancelling this dialog leaves the window
					// usable.
					_isSending = true;

					cww.Close();

					StartCoroutine(SendTweetMessage(msg, ssImage));
				});

			cw.Open();
		}

		yield return 0;
	}

	// ツイートを送信
	private IEnumerator SendTweetMessage(string msg, Byte[] image)
	{
		//ツイッター未ログインだった場合はログインしておく
		if (!UchihimePlugin.TwitterIsLoggedIn())
		{
			yield return StartCoroutine(TwitterLogIn());

			UpdateUserState();
		}

		yield return StartCoroutine(UchihimePlugin.TwitterSendCoroutine(msg, image));

		// Cleared and the connecting indicator hidden before the result is checked, so both
		// outcomes leave the screen unblocked.
		_isSending = false;

		ScreenManager.HideConnecting();

		if (UchihimePlugin.tweetSccessed)
		{
			if (TweetComplete != null)
			{
				TweetComplete();
			}
			Close();
		}
		else
		{
			var cw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			cw.MainText = Localize.Get("tweet_failed");
			cw.gameObject.layer = 15;
			// On failure, closing the error notice also closes the share window, so the user is
			// not returned to it for a retry.
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (cw2) =>
				{
					cw2.Close();
					Close();
				});
			cw.Open();
		}

		yield return 0;
	}
}

public class ConfirmWindowiOSTwitter : ConfirmWindowTwitter
{
	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4(0, 0, 620, 700);
		}
	}

	protected override void OnStart()
	{
		var window = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowiOSTwitter"));
		GameUtility.InitializeLocalTransform(_mainObject, window);

		UIAnchor anchor = window.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;

		windowSprite.spriteName = "common_option_bg";

		var cancelBtn = window.transform.Find("CancelBtn").GetComponent<UIButtonMessage>();
		var confirmBtn = window.transform.Find("CommitBtn").GetComponent<UIButtonMessage>();

		cancelBtn.target = gameObject;
		cancelBtn.functionName = "OnCancel";

		confirmBtn.target = gameObject;
		confirmBtn.functionName = "OnCommit";

		_headerTitle = window.transform.Find("Header/Title").GetComponent<UISprite>();
		_description = window.transform.Find("Description").GetComponent<UILabel>();
		UpdateDiscription();

		_caution = window.transform.Find("Caution").GetComponent<UILabel>();

		UpdateCaution();


		// Twitter
		var t = window.transform.Find("Twitter").transform;
		_msgLabel = t.transform.Find("MsgLabel").GetComponent<UILabel>();

		_msgLabel.text = TweetMsg;

		UpdateHeaderTitle();
		UpdateDiscription();
		UpdateCaution();
	}

	//ツイート確定
	private void OnCommit()
	{
		// No plugin send or confirmation here: commit at once closes the window and invokes
		// TweetComplete if set.
		StartCoroutine(TwitterSend(TweetMsg, _tweetImage));
	}

	private IEnumerator TwitterSend(string msg, Texture2D image)
	{
		Close();

		if (TweetComplete != null)
		{
			TweetComplete();
		}

		yield return 0;
	}
}
