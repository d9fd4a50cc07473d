/*
 * Shows the result of a user search as a single follow cell built from the manager's userSearchDto
 * each time the screen is entered. Each rebuild destroys the previous cell first. Tapping the cell
 * opens a friend-detail window, except for the player's own entry. Long-pressing its icon opens
 * the princess information view in friend mode, and the header's back button returns to the search
 * screen.
 */
using UnityEngine;
using System;

public class FriendSearchResultDisplay : DisplayBase
{
	[SerializeField]
	GameObject _followCellPrefab;

	HomeSceneManager _manager;

	UserSearchDto _userSearchDto;

	/// <summary>
	/// Holds the one cell currently shown, so the next search result can destroy it before creating
	/// a replacement.
	/// </summary>
	FollowCell searchResultCell = null;

	[SerializeField]
	Transform cellParent = null;

	public override void OnStart()
	{
        _manager = NGUITools.FindInParents<HomeSceneManager> (gameObject);
        // Registration under MENU_FRIEND_SEARCH_RESULT lets the manager switch to this screen
        // after a search.
        _manager.RegistDisplay (HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_RESULT, this);

        SetActive(false);
	}
	

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		// The cell is rebuilt from the manager's stored search result on each entry, so it shows
		// the latest search.
		SetSearchDto (_manager.userSearchDto);
		SetActive (true);

		_manager.GetHeaderComponent().SetTitleBar(Localize.Get ("friend_serach_result"), HomeHeaderButton.LeftType.BACK, delegate {
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME, 1f);
		});
	}

	public override void OnEnableComplete()
	{

	}

	public override void OnDisableStart()
	{
	}

	public override void OnDisableComplete()
	{
		SetActive (false);
	}


	// タップ時
	void OnRequestFriendCell(CommonCellBase cell)
	{
		Debug.LogWarning ("OnRequestFriendCell");
		FollowCell _cell = (FollowCell)cell;
		Debug.Log("OnFriend"+(cell.Index)+ ", openId:"+ _cell.Status.openId);

		// Tapping the player's own search result does nothing, since there is no friend detail to
		// show for oneself.
		if (_cell.Status.openId == DataManager.GetOpenId ()) {
			return;
		}

        SoundManager.PlaySE("Common", "decision");
		var child = CommonWindowBase.Create<ConfirmWindowFriendDetail>(_manager.gameObject);
		child.SetUp(_cell.Status, delegate() {
		});
		child.Open();
		return;
	}

	// アイコン長押し時
	void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common", "tap");

		// Opens the princess information screen for the icon's work data in FRIEND view mode.
		_manager.SwitchHimeInformation (icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}


	public void SetSearchDto(UserSearchDto dto) {

		CreateSerachResultCell (
			dto.searchUser,
			OnRequestFriendCell, OnIconLongPress
			);
	}

	/// <summary>
	/// Destroys any previous cell, then instantiates the prefab and sets it up with the status and
	/// callbacks. It is reparented under cellParent with identity rotation, unit scale and zero
	/// position, so the prefab's own transform values do not carry over.
	/// </summary>
	private FollowCell CreateSerachResultCell(IGuestHimeStatus status, Action<CommonCellBase> c, Action<PrincessIconController> longIconPress)
	{
		if (searchResultCell != null)
		{
			FollowCell old = searchResultCell;
			searchResultCell = null;
			Destroy(old.gameObject);
		}
		
		GameObject g = (GameObject)(GameObject)Instantiate(_followCellPrefab);
		searchResultCell = g.GetComponent<FollowCell>();
		searchResultCell.SetUp(status, c, longIconPress);
		searchResultCell.transform.parent = cellParent;
		searchResultCell.transform.localRotation = Quaternion.identity;
		searchResultCell.transform.localScale = Vector3.one;
		searchResultCell.transform.localPosition = Vector3.zero;
		return searchResultCell;
	}


}
