/*
 * Runs the friend-invite screen of the home scene. The player sees their own ID, types in a
 * friend's eight-digit ID to claim an invite, or shares their ID by mail, LINE or other SNS
 * buttons. The screen loads a UserInviteFriendDto when it is enabled, and each frame it uses that
 * data to grey out the search button and the input field. Typed digits are copied into two cloned
 * labels of four digits each, with a cloned cursor label after them, while the real input label
 * stays transparent. A successful invite replaces the stored DTO and switches back to the own-ID
 * view.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FriendInviteDisplay : DisplayBase
{
	/// <summary>
	/// Upper bound applied by ConstrainInput after non-digits are stripped; extra digits beyond
	/// this count are cut off.
	/// </summary>
	private const int UserNameCharCountMax = 10;
	private const int OpenIDCharNumber = 8;
	private const int OpenIDGroupCharNumber = 4;
	private const int OpenIDGroupCount = 2;
	/// <summary>
	/// Eight spaces placed between the first four digits and the rest when the player's own ID is
	/// shown in label_myOpenID.
	/// </summary>
	private const string NumberSeperator = "        ";

	[SerializeField]
	GameObject friendInviteIDInputGroup;
	[SerializeField]
	GameObject selfInviteIDInfoGroup;

	[SerializeField]
	GameObject friendInviteLevelLimitGroup;

	// Banner
	[SerializeField]
	HomeTopBannerCell _banner;

	#region Friend

	[SerializeField]
	UIInput input_FriendOpenID;
	[SerializeField]
	UILabel label_myOpenID;
	[SerializeField]
	UISprite[] sprite_FriendOpenIDBackgrounds;
	[SerializeField]
	UILabel label_FriendOpenIDSearchBtn;
	[SerializeField]
	UISprite sprite_FriendOpenIDSearchBtn;
	[SerializeField]
	Collider collider_FriendOpenIDSearchBtn;
	/// <summary>
	/// Local offset between the cloned group labels; group i is placed at the input label's
	/// position plus LabelInterval * i, so the second group sits 150 units to the right by default.
	/// </summary>
	[SerializeField]
	Vector3 LabelInterval = new Vector3 (150f, 0f, 0f);

	[SerializeField]
	UILabel label_FriendInvitedSuccessCount;
	[SerializeField]
	UILabel label_FriendInvitedLeftCount;
	[SerializeField]
	UILabel label_FriendInviteSuggestMsg;

	[SerializeField]
	UILabel label_InputInfo_LeftCount;
	[SerializeField]
	UILabel label_InputInfo_LevelLimit;
	[SerializeField]
	UILabel label_InputInfo_LevelLimit_Lock;

	[SerializeField]
	GameObject _iOSSNSButton;
	[SerializeField]
	GameObject _androidSNSButton;

	[SerializeField]
	UILabel _inviteText;

    [SerializeField]
    UchihimeButtonBase _inviteIDInputButton;
    [SerializeField]
    UchihimeButtonBase _mailButton;
    [SerializeField]
    UchihimeButtonBase _twitterButton;
    [SerializeField]
    UchihimeButtonBase _lineButton;
    [SerializeField]
    UchihimeButtonBase _facebookButton;

	[SerializeField]
	GameObject _base;

	/// <summary>
	/// Set and cleared by the focus and unfocus callbacks; it decides whether the cloned cursor
	/// label is enabled.
	/// </summary>
	bool isInputFocus = false;
	bool showCursor;
	float showCursorTime = 0f;

	/// <summary>
	/// Clones of the input label, one per four-digit group (OpenIDGroupCount), which display the
	/// typed ID in place of the transparent original label.
	/// </summary>
	UILabel[] labelExArray;
	/// <summary>
	/// Clone of the input label that is moved by ChangeCursorPos to the end of the group being
	/// typed.
	/// </summary>
	UILabel labelExCursor;
	#endregion

	HomeSceneManager _manager;
	/// <summary>
	/// Screen the back button returns to; it is updated only when the screen is entered from
	/// MENU_TOP or MENU_FRIEND_TOP, and otherwise keeps its last value.
	/// </summary>
	HomeSceneManager.DisplayState _prevDisplay = HomeSceneManager.DisplayState.MENU_TOP;

	UserInviteFriendDto friendDto = null;
	/// <summary>
	/// Stays false unless the release check reports camp and an invite DTO exists; when it is
	/// false, OnEnableStart stops before the UI is built and OnEnableComplete shows the disabled
	/// notice.
	/// </summary>
	bool inviteEnable = false;

	// 画像バナー
	public List<BannerInfo> addressList;

    #region Initialize

    public override void OnStart()
	{
		// Registers this screen with the parent manager under FRIEND_INVITE, so later
		// SwitchDisplay calls can reach it.
		_manager = NGUITools.FindInParents<HomeSceneManager> (gameObject);
		_manager.RegistDisplay (HomeSceneManager.DisplayState.FRIEND_INVITE, this);

		// Destroying _inviteText removes only the UILabel component, not its GameObject; the
		// Android SNS button stays as the single share entry point.
		Destroy (_iOSSNSButton);
		Destroy (_inviteText);

		_androidSNSButton.SetActive (true);

		_base.transform.localPosition = Vector3.zero;

		// Wires each button to its handler with the decision sound; the search button and the
		// focus callbacks are not wired here.
		_inviteIDInputButton.clickAction = ChangeToFriendInviteIDInput;
		_inviteIDInputButton.seType      = UchihimeButtonBase.ButtonSEType.DECISION;

		_mailButton.clickAction         = OnMail;
		_mailButton.seType              = UchihimeButtonBase.ButtonSEType.DECISION;
		_twitterButton.clickAction      = OnTwitter;
		_twitterButton.seType           = UchihimeButtonBase.ButtonSEType.DECISION;
		_facebookButton.clickAction     = OnFacebook;
		_facebookButton.seType          = UchihimeButtonBase.ButtonSEType.DECISION;
		_lineButton.clickAction         = OnLine;
        _lineButton.seType                = UchihimeButtonBase.ButtonSEType.DECISION;

		input_FriendOpenID.label.text = string.Empty;

		// Starts hidden; OnEnableStart shows it again only when invites are enabled.
		SetActive (false);
	}

	public override void OnUpdate()
	{
		// Button and input states depend on the DTO's limits, so nothing is refreshed before the
		// DTO is loaded.
		if (friendDto != null) {
			UpdateButtonEnable ();
			if (friendInviteIDInputGroup.gameObject.activeSelf) {
				CheckFriendInputEnable ();
			}
		}
	}

	/// <summary>
	/// Greys out and disables the ID input when the invite period is not active, or when a nonzero
	/// input limit has been reached, for example inpuLimitCount 3 and inviteCount 3; an
	/// inpuLimitCount of 0 means no limit.
	/// </summary>
	void CheckFriendInputEnable ()
	{
		UIWidget[] widgets = input_FriendOpenID.GetComponentsInChildren<UIWidget> ();

		// 制限回数チェック
		if (!IsInInviteFriendValid (friendDto) ||
		    friendDto.inpuLimitCount != 0 && friendDto.inviteCount >= friendDto.inpuLimitCount) {
			foreach (UIWidget widget in widgets) {
				// Skips the input's own label so that its alpha of 0, set in InitLabelArray, is
				// not overridden by the tint.
				if (widget.gameObject != input_FriendOpenID.label.gameObject) {
					widget.color = Color.grey;
				}
			}
			input_FriendOpenID.enabled = false;
		} else {
			foreach (UIWidget widget in widgets) {
				if (widget.gameObject != input_FriendOpenID.label.gameObject) {
					widget.color = Color.white;
				}
			}
			input_FriendOpenID.enabled = true;
		}
	}

	public override void OnEnableStart()
	{
		if(DataManager.GetReleaseCheck () != null &&
			DataManager.GetReleaseCheck ().camp) {
			inviteEnable = true;
		}

		if (_manager.currentState == HomeSceneManager.DisplayState.MENU_TOP || _manager.currentState == HomeSceneManager.DisplayState.MENU_FRIEND_TOP) {

			// Recording the previous screen only from these two states keeps the back button from
			// returning to a screen that merely passed through here.
			_prevDisplay = _manager.currentState;
		}

		label_myOpenID.text = GetOpenIDString (DataManager.GetOpenId());

		_manager.GetHeaderComponent().SetTitleBar(Localize.Get("friend_invite_title"), HomeHeaderButton.LeftType.BACK, delegate {
			_manager.SwitchDisplay(_prevDisplay, 1f);
		});

		// Fetched again on each enable, so limits and counts reflect the latest data held by
		// DataManager.
		friendDto = DataManager.GetUserInviteFriendDto ();

		if (friendDto == null) {
			inviteEnable = false;
		}

		if (!inviteEnable) {
			return;
		}

		SetActive (true);

		// The cloned labels have to exist before UpdateUI and the per-frame checks run, because
		// ResetInput and ChangeCursorPos index labelExArray and move labelExCursor.
		InitLabelArray (input_FriendOpenID);

		UpdateUI ();
	}

	public override void OnEnableComplete()
	{
		if (!inviteEnable) {
			// Shown only after the enable transition finishes; closing it triggers endAction,
			// which sends the player back to the friend top screen.
			ConfirmWindow w = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			w.MainText = Localize.Get("friend_invite_disable");
			w.MainTextAlign = ConfirmWindow.Align.CENTER;
			w.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow compOk)
				{
					w.Close();
				});
			w.endAction = delegate {
				_manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, 1f);
			};

			w.Open();
		}
	}

	public override void OnDisableStart()
	{
		_banner.DisableBanner ();
	}

	public override void OnDisableComplete()
	{
		SetActive (false);
	}

	/// <summary>
	/// Clones the input's label once as a cursor and once per digit group, gives the clones the
	/// same parent and scale, and reuses them on later enables. The original label is then made
	/// transparent, so only the clones show the digits, and the input is cleared.
	/// </summary>
	void InitLabelArray (UIInput uiInput) 
	{
		if (labelExCursor == null) {
			GameObject labelExCursorObj = Instantiate (uiInput.label.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			labelExCursorObj.transform.parent = uiInput.label.transform.parent;
			labelExCursorObj.transform.localScale = uiInput.label.transform.localScale;
			labelExCursorObj.transform.localPosition = uiInput.label.transform.localPosition;

			labelExCursor = labelExCursorObj.GetComponent<UILabel> ();
		}
		labelExCursor.enabled = false;

		// An existing array whose length does not match the group count is thrown away and
		// rebuilt.
		if (labelExArray != null && labelExArray.Length != OpenIDGroupCount) {
			for (int i = 0; i < OpenIDGroupCount; ++i) {
				Destroy (labelExArray[i].gameObject);
			}
			labelExArray = null;
		}

		if (labelExArray == null) {
			labelExArray = new UILabel[OpenIDGroupCount];

			for (int i = 0; i < OpenIDGroupCount; ++i) {
				GameObject labelExObj = Instantiate (uiInput.label.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
				labelExObj.transform.parent = uiInput.label.transform.parent;
				labelExObj.transform.localScale = uiInput.label.transform.localScale;
				labelExObj.transform.localPosition = uiInput.label.transform.localPosition + LabelInterval * i;

				labelExArray[i] = labelExObj.GetComponent<UILabel> ();
			}
		}

		uiInput.label.alpha = 0f;
		ResetInput(uiInput);		
	}

	void ResetInput(UIInput uiInput)
	{
		// Clearing value alone would leave stale digits in the cloned labels, so those are emptied
		// too, and the cursor is moved back to the first group.
		uiInput.value = string.Empty;
		for (int i = 0; i < labelExArray.Length; ++i) {
			labelExArray [i].text = string.Empty;
		}
		ChangeCursorPos ();
	}

	#endregion

	/// <summary>
	/// Shows or hides the cloned cursor according to focus; the timer keeps running while the input
	/// is focused and goes back to zero when focus is lost.
	/// </summary>
	private void UpdateOpenIDInputCursor()
	{
		float blinkTime = 0.0f;
		
		if (labelExCursor == null) {
			return;
		}

		labelExCursor.enabled = isInputFocus;
		if (isInputFocus) {
			showCursorTime += Time.deltaTime;
			if (showCursorTime > blinkTime) {
				showCursorTime -= blinkTime;
			}
		} else {
			showCursorTime = 0f;
		}
	}

	private void UpdateButtonEnable()
	{
		// Mid grey plus a disabled collider makes the search button visibly inactive and unable to
		// receive taps until the input holds a valid ID.
		if (this.IsOpenIDValid ()) {
			label_FriendOpenIDSearchBtn.color = Color.white;
			sprite_FriendOpenIDSearchBtn.color = Color.white;
			collider_FriendOpenIDSearchBtn.enabled = true;
		} else {
			label_FriendOpenIDSearchBtn.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			sprite_FriendOpenIDSearchBtn.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			collider_FriendOpenIDSearchBtn.enabled = false;
		}
	}

	void UpdateUI()
	{
        // バナー設定
        if (friendDto != null) {
            // The banner is shown only when DataManager has at least one FRIEND_INVITE banner
            // entry; otherwise its GameObject is hidden.
            addressList = DataManager.GetBannerAddressList(DataManager.Banner.FRIEND_INVITE);
            if (addressList.Count > 0) {
                _banner.gameObject.SetActive(true);
                _banner.SetBanner(addressList);
            }
            else {
                _banner.gameObject.SetActive(false);
            }

			UpdateFriendInviteInfo();
        }
		else {
			// Without invite data the player gets an invalid notice, and closing it returns them
			// to the friend top screen.
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			cw.MainText = Localize.Get("friend_invite_invalid");
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate (ConfirmWindow compOk) {
				cw.Close();
				_manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, -1f);
			});
			cw.Open();
		}
	}

    #region Inputを使用するコールバック

    /// <summary>
    /// Valid means exactly OpenIDCharNumber (8) characters that int.TryParse accepts. For example,
    /// "12345678" passes, and "1234567" fails on length.
    /// </summary>
    bool IsOpenIDValid()
	{
		string openIDStr = input_FriendOpenID.value;
		
		if (openIDStr.Length != OpenIDCharNumber) {
			return false;
		}
		
		int result;
		bool isID = int.TryParse(openIDStr, out result);
		return isID;
	}

	/// <summary>
	/// Returns 0 when the text does not parse; OnFriendInvite checks IsOpenIDValid first, so an
	/// eight-digit value (at most 99999999) always fits in an int there.
	/// </summary>
	int GetOpenIDValue()
	{
		int result;
		if (int.TryParse (input_FriendOpenID.value, out result)) {
			return result;
		}
		return 0;
	}

	/// <summary>
	/// Splits the ID after its fourth digit, for example 12345678 becomes "1234", eight spaces,
	/// then "5678". IDs shorter than four digits are returned unchanged.
	/// </summary>
	string GetOpenIDString(ulong openID)
	{
		string openIDStr = string.Empty + openID;
		if (openIDStr.Length >= 4) {
			openIDStr = openIDStr.Substring(0, 4) + NumberSeperator + openIDStr.Substring(4);
		}
		return openIDStr;
	}

	/// <summary>
	/// Keeps only the characters 0–9 in order, then truncates to UserNameCharCountMax. For example,
	/// "12a3-4" becomes "1234". The inner loop breaks on its first pass, so it acts as a single
	/// membership test per character.
	/// </summary>
	string ConstrainInput(string inputStr)
	{
		string okStr = "";
		string numberPool = "0123456789";
		for (int i = 0; i < inputStr.Length; ++i) {
			string _tmpStr = inputStr.Substring(i, 1);
			for (int j = 0; j < numberPool.Length; ++j) {
				if (numberPool.Contains(_tmpStr)) {
					okStr += _tmpStr;
					break;
				}
			}
		}
		if (okStr.Length > UserNameCharCountMax) {
			okStr = okStr.Substring(0, UserNameCharCountMax);
		}
		return okStr;
	}

	void OnClickBanner ()
	{
        SoundManager.PlaySE("Common", "decision");

		// The web page opens only once the banner has textures to show; the decision sound plays
		// either way.
		if (_banner.GetBannerTextureCount() > 0) {
			SoundManager.PlaySE ("Common", "tap");

			var child = WebViewWindow.Create (gameObject, GameDefine.INVITE_FRIEND_URL, Localize.Get("web_view_title_friend_invite"));
			child.Open();
		}
	}
	#endregion

	void ChangeToSelfInviteIDInfo()
	{
		SoundManager.PlaySE("Common", "decision");

		// Re-evaluates the level-limit overlay before switching groups, because the player's level
		// or the DTO may have changed.
		ShowFriendInvalidUI ();

		friendInviteIDInputGroup.SetActive (false);
		selfInviteIDInfoGroup.SetActive (true);

		_androidSNSButton.SetActive (true);
	}

	void ChangeToFriendInviteIDInput()
	{
		SoundManager.PlaySE("Common", "decision");

		ShowFriendInvalidUI ();

		selfInviteIDInfoGroup.SetActive (false);
		_androidSNSButton.SetActive (false);
		friendInviteIDInputGroup.SetActive (true);
		// Refreshes the input's enabled state right away instead of waiting for the next OnUpdate.
		if (friendInviteIDInputGroup.gameObject.activeSelf) {
			CheckFriendInputEnable ();
		}
	}

	void ShowFriendInvalidUI ()
	{
		// The level-lock overlay appears only when a positive limit is set and the player is below
		// it, for example lvLimit 10 and level 7; a limit of 0 or less disables the check.
		if (friendDto.lvLimit <= 0 ||
		    DataManager.GetUserStatus ().baseStatus.level >= friendDto.lvLimit) {
			friendInviteLevelLimitGroup.SetActive (false);
		} else {
			friendInviteLevelLimitGroup.gameObject.SetActive (true);
		}
	}

	private void OnFriendInvite()
	{
		SoundManager.PlaySE("Common", "decision");

		if (!IsOpenIDValid()) {
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			cw.MainText = Localize.Get("friend_invite_input_invalid");
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate (ConfirmWindow compOk) {
				cw.Close();
			});
			cw.Open();
			return;
		}

		// Normalises the text again before parsing, so the value sent to the service has digits
		// only.
		input_FriendOpenID.value = ConstrainInput(input_FriendOpenID.value);
		int openID = GetOpenIDValue();

		// On success the dialog is opened first, and the stored DTO, labels, input and view change
		// only when that dialog is closed and a non-null DTO came back. On failure the error is
		// only logged.
		UchihimeGameService.Instance.InviteInput (openID, (UserInviteFriendDto dto) => {
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
			cw.Title = string.Format(Localize.Get("friend_invite_success_title"));
			cw.MainTextAlign = ConfirmWindow.Align.CENTER;
			cw.MainText = Localize.Get("friend_invite_success");
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate (ConfirmWindow compOk) {
				cw.Close();
				if (dto != null) {
					friendDto = dto;
					UpdateFriendInviteInfo();
					ResetInput(input_FriendOpenID);
					ChangeToSelfInviteIDInfo ();
				}
			});
			cw.Open();
		}, (SgApiErrorInfo errorInfo) => {
			Debug.LogError("fail" + errorInfo.errorMsg);
		});
	}

	private void UpdateFriendInviteInfo()
	{
		ShowFriendInvalidUI ();

		int inviteSuccessCount = friendDto.inviteFriendCount;
		// Remaining counts are limit minus used, for example inpuLimitCount 5 and inviteCount 2
		// give 3 inputs left.
		int inviteInputRemainCount = friendDto.inpuLimitCount - friendDto.inviteCount;
		int inviteRemainCount = friendDto.inviteLimitCount - friendDto.inviteFriendCount;

		label_FriendInvitedSuccessCount.text = string.Format( Localize.Get ("friend_invited_success_msg"), inviteSuccessCount );
		label_FriendInvitedLeftCount.text = string.Format( Localize.Get ("friend_invited_left_count"), inviteRemainCount );

		label_FriendInviteSuggestMsg.text = Localize.Get ("friend_invite_suggest_msg");

		// A non-positive input limit hides the remaining-input label entirely, rather than showing
		// a negative or zero count.
		if (friendDto.inpuLimitCount <= 0) {
			label_InputInfo_LeftCount.enabled = false;
		} else {
			label_InputInfo_LeftCount.enabled = true;
			label_InputInfo_LeftCount.text = string.Format (Localize.Get ("friend_invite_left_count"), inviteInputRemainCount);
		}

		if (friendDto.lvLimit <= 0) {
			label_InputInfo_LevelLimit.enabled = false;
			label_InputInfo_LevelLimit_Lock.enabled = false;
		} else {
			label_InputInfo_LevelLimit.enabled = true;
			label_InputInfo_LevelLimit_Lock.enabled = true;
			label_InputInfo_LevelLimit.text = string.Format (Localize.Get ("friend_invite_level_limit"), friendDto.lvLimit);
			label_InputInfo_LevelLimit_Lock.text = string.Format (Localize.Get ("friend_invite_level_limit_lock"), friendDto.lvLimit);
		}

	}

	/// <summary>
	/// The window is inclusive at both ends, and an end of 0 means no end. For example, start 100,
	/// end 0 and now 150 is valid, while now 99 is not. A null DTO counts as invalid.
	/// </summary>
	public static bool IsInInviteFriendValid(UserInviteFriendDto friendDto)
	{
		if (friendDto == null) {
			return false;
		}

		ulong start = friendDto.start;
		ulong end = (friendDto.end == 0) ? ulong.MaxValue : friendDto.end;
		ulong nowTime = DataManager.GetNowUnixTime ();

		if (nowTime < start || nowTime > end) {
			return false;
		}

		return true;
	}

	private void OnSubmitFriendOpenIDSearch()
	{
		input_FriendOpenID.value = ConstrainInput(input_FriendOpenID.value);
		string openIDVal = input_FriendOpenID.value;

		// Spreads the digits across the group labels four at a time; endIndex is the substring
		// length. For "123456", group 1 gets "1234" and group 2 gets "56". For "123", group 2's
		// length is -1, so it is cleared.
		for (int i = 1; i <= OpenIDGroupCount; ++i) {
			int endIndex = openIDVal.Length - OpenIDGroupCharNumber * (i - 1);

			if (endIndex > OpenIDGroupCharNumber) {
				endIndex = OpenIDGroupCharNumber;
			}

			if (endIndex <= 0) {
				labelExArray[i - 1].text = string.Empty;
				continue;
			}

			labelExArray[i - 1].text = openIDVal.Substring(OpenIDGroupCharNumber * (i - 1), endIndex);
		}
	}

	public void OnFriendOpenIDInputChanged()
	{
		OnSubmitFriendOpenIDSearch ();
		ChangeCursorPos ();
	}

	void ChangeCursorPos()
	{
		// Chooses the group the cursor follows. C# integer division truncates toward zero, so an
		// empty value gives (0-1)/4 = 0, five digits give 1, and nine digits give 2, which is
		// clamped to the last group.
		int index = (input_FriendOpenID.value.Length - 1) / OpenIDGroupCharNumber;
		if (index > labelExArray.Length - 1) {
			index = labelExArray.Length - 1;
		}

		Vector3 nextLocalPos;
		// An empty group puts the cursor at that label's origin; otherwise it goes just past the
		// label's scaled width.
		if (labelExArray [index].text.Length == 0) {
			nextLocalPos = new Vector3 (0f, 0f, 0f);
		} else {
			nextLocalPos = new Vector3(labelExArray[index].width * labelExArray[index].transform.localScale.x, 0f, 0f);
		}

		labelExCursor.transform.localPosition = labelExArray [index].transform.localPosition + nextLocalPos;
		labelExCursor.text = string.Empty;
	}

	void OnFocusFriendOpenID()
	{
		isInputFocus = true;
	}

	void OnUnfocusFriendOpenID()
	{
		isInputFocus = false;
	}

	/// <summary>
	/// Formats the player's own ID as "1234-5678" for share messages; the ID needs at least four
	/// digits for the Substring calls.
	/// </summary>
	string GetSelfIDString() {
		string openIDStr = string.Empty + DataManager.GetOpenId();
		return openIDStr.Substring (0, 4) + "-" + openIDStr.Substring (4);
	}

	/// <summary>
	/// Reports an invite action to the game service; both the success and the error results are
	/// ignored.
	/// </summary>
	private void _OnFriendInvite ()
	{
		//　招待カウントアップ
		UchihimeGameService.Instance.FriendInviteComp (
			(List<UserMissionHistory> dto) => {
		},
			(SgApiErrorInfo errorInfo) => {
		});
	}

	private void OnMail()
	{
		// The invite count-up is sent before the mail composer opens, so it is recorded whether or
		// not the mail is actually sent.
		_OnFriendInvite ();
		string str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString ());
		string sub = Localize.Get("friend_invite_sns_mail_subject");
		Debug.Log ("Open Mail : " + str);

		AndExtension.SendMail (string.Empty, sub, str, null);

		// Each share handler sends the same INVITE_OUTSIDE user-action event after starting the
		// share.
		SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly (SimbaConstants.INVITE_OUTSIDE, string.Empty);
	}

	private void OnTwitter()
	{
		_OnFriendInvite ();

		string str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString ());
		Debug.Log ("Open Twitter : " + str);

		// The coroutine only logs and yields once, so no post is made.
		StartCoroutine (TwitterSendCoroutine (str, null));

		SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly (SimbaConstants.INVITE_OUTSIDE, string.Empty);
	}

	private void OnFacebook()
	{		
		_OnFriendInvite ();
		string str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString ());
		// The message is paired with the localized iOS download URL, but the coroutine it is
		// passed to only logs.
		string url = Localize.Get ("app_download_url_ios");
		Debug.Log ("Open Facebook : " + str);

		StartCoroutine (FacebookSendCoroutine (str, url));

		SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly (SimbaConstants.INVITE_OUTSIDE, string.Empty);
	}

	private void OnLine()
	{
		_OnFriendInvite ();
		
		// The count-up call above runs even when the LINE app is not available; in that case only
		// an install notice is shown.
		if(AndExtension.IsLINE()) {
			string str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString ());
			Debug.Log ("Open Line : " + str);
			AndExtension.Line (str);
			
			SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly (SimbaConstants.INVITE_OUTSIDE, string.Empty);
		} else {
			ConfirmWindow w = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			w.MainText = Localize.Get("friend_invite_sns_line_install_info");
			w.MainTextAlign = ConfirmWindow.Align.CENTER;
			w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow cw)
				{
					w.Close();
				});
			w.Open();
		}
	}

	// 未使用
	private void OnSNS()
	{
		SoundManager.PlaySE ("Common", "decision");
		string sns_str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString());

		// Any exception from the plugin is caught and discarded, so a failed send leaves no trace.
		try {
			UchihimePlugin.sendMessageSNS(sns_str);
		} catch (Exception e) {
			e.ToString();
		}
	}

	/// <summary>
	/// Opens a share dialog that carries the formatted message and the player's own ID for the SNS
	/// app list; closing it does nothing further.
	/// </summary>
	private void OnShowAndroidSNSAppList()
	{
		string sns_str = string.Format (Localize.Get ("friend_invite_sns_msg"), GetSelfIDString());

		ConfirmWindowSNSAppList cw = CommonWindowBase.Create<ConfirmWindowSNSAppList> (gameObject);
		cw.MainText = string.Empty;
		cw.Title = string.Empty;
		cw.SelfFriendID = GetSelfIDString ();
		cw.SNSMessage = sns_str;
		cw.MainTextAlign = ConfirmWindow.Align.CENTER;
		cw.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow compOk) {
			compOk.Close ();
		});

		cw.endAction = delegate {
		};

		cw.Open ();
	}

	/// <summary>
	/// Logs and yields a single frame; the text and url arguments are not read.
	/// </summary>
	IEnumerator FacebookSendCoroutine(string text, string url) {
		// 2016/06/28 モード内の文言規定によってSNS共有は不可として停止
		Debug.Log("FacebookSendCoroutine");
		yield return 0;
	}

	IEnumerator TwitterSendCoroutine(string text, string url) {
		// 2016/06/28 モード内の文言規定によってSNS共有は不可として停止
		Debug.Log("TwitterSendCoroutine");
		yield return 0;
	}
}
