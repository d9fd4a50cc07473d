/*
 * Runs a home-menu screen with two forms: renaming the player and looking up a friend by an
 * 8-digit ID. OnStart builds the two action buttons from one prefab. OnEnableStart fills the
 * player's own grouped ID and current name, then builds the digit labels. OnUpdate re-checks both
 * forms every frame and enables each button only while its input is valid. Typed friend-ID digits
 * are shown on two cloned labels of four digits each rather than on the input's own label. A black
 * cursor label is placed after the last digit and shown only while the ID field has focus.
 */
using System;
using UnityEngine;

public class FirendSearchAndChangeNameDisplay : DisplayBase
{
	private const int UserNameCharCountMax = 10;

	private const int OpenIDCharNumber = 8;

	private const int OpenIDGroupCharNumber = 4;

	private const int OpenIDGroupCount = 2;

	private const string NumberSeperator = "   ";

	[SerializeField]
	private CommonSystemButton _buttonPrefab;

	[SerializeField]
	private AndInput input_Name;

	[SerializeField]
	private UIInput input_FriendOpenID;

	[SerializeField]
	private UILabel label_myOpenID;

	[SerializeField]
	private UISprite[] sprite_FriendOpenIDBackgrounds;

	/// <summary>
	/// Offset between the two digit-group labels; group j sits at the input label's position plus j
	/// times this vector.
	/// </summary>
	[SerializeField]
	private Vector3 LabelInterval = new Vector3(150f, 0f, 0f);

	private CommonSystemButton _changeButton;

	private CommonSystemButton _searchButton;

	/// <summary>
	/// Set and cleared by the focus handlers; controls whether the cursor label is drawn.
	/// </summary>
	private bool isInputFocus;

	private bool showCursor;

	private float showCursorTime;

	/// <summary>
	/// Holds the two labels that show the friend ID in groups of four digits.
	/// </summary>
	private UILabel[] labelExArray;

	private UILabel labelExCursor;

	/// <summary>
	/// Screen the back button returns to; defaults to the top menu.
	/// </summary>
	private HomeSceneManager.DisplayState _prevDisplay = HomeSceneManager.DisplayState.MENU_TOP;

	private HomeSceneManager _manager;

	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME, this);
		// Both buttons come from the same prefab and differ only in position and text.
		_changeButton = (UnityEngine.Object.Instantiate(_buttonPrefab) as CommonSystemButton);
		_changeButton.SetLocalPosition(new Vector3(150f, 174f));
		_changeButton.MoveParentWithLocalTransform(base.gameObject);
		_changeButton.SetText(Localization.Get("friend_search_change_name_btn"));
		_searchButton = (UnityEngine.Object.Instantiate(_buttonPrefab) as CommonSystemButton);
		_searchButton.SetLocalPosition(new Vector3(150f, -4f));
		_searchButton.MoveParentWithLocalTransform(base.gameObject);
		_searchButton.SetText(Localization.Get("friend_search_btn"));
		UIEventListener.Get(_changeButton.gameObject).onClick += OnChangeUserName;
		UIEventListener.Get(_searchButton.gameObject).onClick += OnFriendOpenIDSearch;
		label_myOpenID.text = string.Empty;
		input_FriendOpenID.label.text = string.Empty;
		// The input's own limit matches the 10-character cut in OnSubmitChangeUserName.
		input_Name.characterLimit = 10;
		SetActive(false);
	}

	public override void OnUpdate()
	{
		UpdateOpenIDInputCursor();
		UpdateButtonEnable();
	}

	public override void OnEnableStart()
	{
		// The return target changes only when arriving from the top menu or the friend top screen;
		// from any other screen the last remembered one is kept.
		if (_manager.currentState == HomeSceneManager.DisplayState.MENU_TOP || _manager.currentState == HomeSceneManager.DisplayState.MENU_FRIEND_TOP)
		{
			_prevDisplay = _manager.currentState;
		}
		label_myOpenID.text = GetOpenIDString(DataManager.GetOpenId());
		input_Name.value = DataManager.GetUserStatus().name;
		SetActive(true);
		_manager.GetHeaderComponent().SetTitleBar(Localize.Get("friend_search_and_change_name"), HomeHeaderButton.LeftType.BACK, delegate
		{
			_manager.SwitchDisplay(_prevDisplay, 1f);
		}, HomeHeaderButton.RightType.NONE, null);
		// Rebuilding the labels also clears the friend-ID input, so each visit starts with an
		// empty search field.
		InitLabelArray(input_FriendOpenID);
	}

	public override void OnEnableComplete()
	{
	}

	public override void OnDisableStart()
	{
	}

	public override void OnDisableComplete()
	{
		SetActive(false);
	}

	private void InitLabelArray(UIInput uiInput)
	{
		// The cursor label is cloned from the input's label only once and reused on later visits.
		if (labelExCursor == null)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(uiInput.label.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
			gameObject.transform.parent = uiInput.label.transform.parent;
			gameObject.transform.localScale = uiInput.label.transform.localScale;
			gameObject.transform.localPosition = uiInput.label.transform.localPosition;
			labelExCursor = gameObject.GetComponent<UILabel>();
			labelExCursor.color = Color.black;
		}
		labelExCursor.enabled = false;
		if (labelExArray != null && labelExArray.Length != 2)
		{
			for (int i = 0; i < 2; i++)
			{
				UnityEngine.Object.Destroy(labelExArray[i].gameObject);
			}
			labelExArray = null;
		}
		if (labelExArray == null)
		{
			labelExArray = new UILabel[2];
			for (int j = 0; j < 2; j++)
			{
				GameObject gameObject2 = UnityEngine.Object.Instantiate(uiInput.label.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
				gameObject2.transform.parent = uiInput.label.transform.parent;
				gameObject2.transform.localScale = uiInput.label.transform.localScale;
				// With the default interval, the first group sits at the label's position and the
				// second 150 units to its right.
				gameObject2.transform.localPosition = uiInput.label.transform.localPosition + LabelInterval * j;
				labelExArray[j] = gameObject2.GetComponent<UILabel>();
				labelExArray[j].color = Color.black;
			}
		}
		// Hides the input's own text so that only the grouped clone labels show the digits.
		uiInput.label.alpha = 0f;
		ResetInput(uiInput);
	}

	private void ResetInput(UIInput uiInput)
	{
		uiInput.value = string.Empty;
		for (int i = 0; i < labelExArray.Length; i++)
		{
			labelExArray[i].text = string.Empty;
		}
		// With an empty value the cursor goes to the start of the first label.
		ChangeCursorPos();
	}

	private void UpdateOpenIDInputCursor()
	{
		float num = 0f;
		if (labelExCursor == null)
		{
			return;
		}
		// Only the label's visibility follows focus.
		labelExCursor.enabled = isInputFocus;
		if (isInputFocus)
		{
			showCursorTime += Time.deltaTime;
			if (showCursorTime > num)
			{
				showCursorTime -= num;
			}
		}
		else
		{
			showCursorTime = 0f;
		}
	}

	private void UpdateButtonEnable()
	{
		if (IsUserNameValid())
		{
			_changeButton.ButtonEnable();
		}
		else
		{
			_changeButton.ButtonDisable();
		}
		if (IsOpenIDValid())
		{
			_searchButton.ButtonEnable();
		}
		else
		{
			_searchButton.ButtonDisable();
		}
	}

	private void OnFriendOpenIDSearch(GameObject go)
	{
		if (!IsOpenIDValid())
		{
			return;
		}
		SoundManager.PlaySE("Common", "decision");
		input_FriendOpenID.value = ConstrainInput(input_FriendOpenID.value);
		ulong openIDValue = GetOpenIDValue();
		// On a result carrying a user, the result is stored on the manager for the result screen,
		// then the display switches. Otherwise a window reports that no user was found.
		UchihimeGameService.Instance.UserSearch(openIDValue, delegate(UserSearchDto dto)
		{
			if (dto != null && dto.searchUser != null)
			{
				_manager.userSearchDto = dto;
				_manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_RESULT, -1f);
			}
			else
			{
				ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
				confirmWindow.MainText = GameDefine.GetLocalString("userid_search_nothing");
				confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow compOk)
				{
					compOk.Close();
				});
				confirmWindow.Open();
			}
		}, delegate(SgApiErrorInfo errorInfo)
		{
		});
	}

	private void OnChangeUserName(GameObject go)
	{
		if (!IsUserNameValid())
		{
			return;
		}
		SoundManager.PlaySE("Common", "decision");
		string userName = GetUserName();
		// A request is sent only when the trimmed name differs from the stored one.
		if (IsUserNameValid() && !(userName == DataManager.GetUserStatus().name))
		{
			UchihimeGameService.Instance.UserUpdate(userName, string.Empty, delegate
			{
				ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
				// The message reads the name from the stored user status when the callback runs.
				confirmWindow.MainText = GameDefine.GetLocalString("username_change_success", DataManager.GetUserStatus().name);
				confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow compOk)
				{
					compOk.Close();
				});
				confirmWindow.Open();
			}, delegate
			{
			});
		}
	}

	private void OnSubmitChangeUserName()
	{
		// Surrogate characters are removed before the length cut, so the 10-character limit counts
		// what remains.
		string text = GameDefine.RemoveSurrogateString(input_Name.value);
		if (text.Length > 10)
		{
			text = text.Substring(0, 10);
		}
		input_Name.value = text;
	}

	private void OnSubmitFriendOpenIDSearch()
	{
		input_FriendOpenID.value = ConstrainInput(input_FriendOpenID.value);
		string value = input_FriendOpenID.value;
		// Splits the digits across the two labels. For "123456", label 0 gets "1234" and label 1
		// gets "56". Digits past the eighth are not shown.
		for (int i = 1; i <= 2; i++)
		{
			int num = value.Length - 4 * (i - 1);
			if (num > 4)
			{
				num = 4;
			}
			if (num <= 0)
			{
				labelExArray[i - 1].text = string.Empty;
			}
			else
			{
				labelExArray[i - 1].text = value.Substring(4 * (i - 1), num);
			}
		}
	}

	private bool IsUserNameValid()
	{
		if (input_Name.value.Length > 0 && input_Name.value.CompareTo(DataManager.GetUserStatus().name) != 0)
		{
			string text = input_Name.value;
			// Strips ASCII and ideographic spaces, so a name made only of spaces is rejected.
			text = text.Replace(" ", string.Empty);
			text = text.Replace("　", string.Empty);
			if (text.Length > 0)
			{
				return true;
			}
			return false;
		}
		return false;
	}

	private bool IsOpenIDValid()
	{
		string value = input_FriendOpenID.value;
		// Only the length and the parse are checked. The search handler strips non-digits again
		// before the value is parsed.
		if (value.Length != 8)
		{
			return false;
		}
		ulong result;
		bool result2 = ulong.TryParse(value, out result);
		return result2;
	}

	private ulong GetOpenIDValue()
	{
		ulong result;
		if (ulong.TryParse(input_FriendOpenID.value, out result))
		{
			return result;
		}
		// Returns 0 when the text does not parse.
		return 0uL;
	}

	private string GetOpenIDString(ulong openID)
	{
		string text = string.Empty + openID;
		if (text.Length >= 4)
		{
			// 12345678 becomes "1234   5678". An ID shorter than four digits is returned
			// unchanged.
			text = text.Substring(0, 4) + "   " + text.Substring(4);
		}
		return text;
	}

	private string GetUserName()
	{
		return input_Name.value;
	}

	/// <summary>
	/// Public change hook for the ID input. It regroups the digits and then moves the cursor, which
	/// must come second because the cursor position uses the updated label text.
	/// </summary>
	public void OnFriendOpenIDInputChanged()
	{
		OnSubmitFriendOpenIDSearch();
		ChangeCursorPos();
	}

	private void ChangeCursorPos()
	{
		// Picks the group the last digit falls in. A length of 5 gives group 1, and a length of 0
		// gives (−1)/4 = 0 under C# truncation. A length of 9 gives 2, which is clamped to the
		// last label.
		int num = (input_FriendOpenID.value.Length - 1) / 4;
		if (num > labelExArray.Length - 1)
		{
			num = labelExArray.Length - 1;
		}
		Vector3 vector;
		if (labelExArray[num].text.Length == 0)
		{
			vector = new Vector3(0f, 0f, 0f);
		}
		else
		{
			// Places the cursor just past the group's text, using its width scaled by the label's
			// x scale.
			vector = new Vector3((float)labelExArray[num].width * labelExArray[num].transform.localScale.x, 0f, 0f);
		}
		labelExCursor.transform.localPosition = labelExArray[num].transform.localPosition + vector;
		labelExCursor.text = string.Empty;
	}

	private void OnFocusFriendOpenID()
	{
		isInputFocus = true;
	}

	private void OnUnfocusFriendOpenID()
	{
		isInputFocus = false;
	}

	private string ConstrainInput(string inputStr)
	{
		string text = string.Empty;
		string text2 = "0123456789";
		for (int i = 0; i < inputStr.Length; i++)
		{
			string text3 = inputStr.Substring(i, 1);
			for (int j = 0; j < text2.Length; j++)
			{
				// Keeps only ASCII digits, so "12a-34" becomes "1234". The result is then cut to
				// 10 characters.
				if (text2.Contains(text3))
				{
					text += text3;
					break;
				}
			}
		}
		if (text.Length > 10)
		{
			text = text.Substring(0, 10);
		}
		return text;
	}
}
