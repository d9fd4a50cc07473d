/*
 * Shows the player's best friends as a paged, scrollable list of cells in the home scene. Friend
 * data comes from the cache, or from the game service when the cache holds no friends. SetFriend
 * fills the drag area with one page's slice and then refreshes the page header. The next/previous
 * buttons and the detail window's close handler go through SetPage, which reloads the list and
 * updates the title and page labels. _page and _count are shared by all of these paths, and
 * _releaseExec stops a second detail window from opening before the first closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendBestDisplay : DisplayBase
{
	[SerializeField]
	private GameObject _followCellPrefab;

	[SerializeField]
	private UILabel _pageMaxLabel;

	[SerializeField]
	private UILabel _pageCurrentLabel;

	[SerializeField]
	private GameObject _previewButton;

	[SerializeField]
	private GameObject _nextButton;

	private HomeSceneManager _manager;

	private CommonDragArea _dragArea;

	private bool _releaseExec;

	private int _page;

	/// <summary>
	/// Count of best friends from the last load. It keeps its old value when the loaded list is
	/// null or empty.
	/// </summary>
	private int _count;

	public void SetPage(int page)
	{
		_page = page;
		StartCoroutine(SetFriend());
		SetHeaderButton();
		SetPageHeaderInfo();
	}

	public override void OnStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
		_manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_BEST, this);
		_dragArea = CommonDragArea.Create(base.gameObject);
		_dragArea.CellHeight = 145f;
		SetActive(false);
	}

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		// When coming back from the princess info view, the list is kept as it is: only scrolling
		// and the header are restored, with no reload.
		if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			_dragArea.DragPanel.scrollEnable = true;
			SetHeaderButton();
			return;
		}
		SetActive(true);
		StartCoroutine(SetFriend());
		SetPageHeaderInfo();
		SetHeaderButton();
		FriendTopDisplay.SetAction(delegate
		{
			StartCoroutine(SetFriend());
		});
	}

	private void SetPageHeaderInfo()
	{
		int num = _page + 1;
		_pageCurrentLabel.text = num.ToString();
		// Ceiling division of _count by the page size. If FRIEND_ONE_PAGE_MAX were 10, 23 friends
		// give (23+9)/10 = 3 pages. An empty list still reports one page.
		int num2 = (_count + GameDefine.FRIEND_ONE_PAGE_MAX - 1) / GameDefine.FRIEND_ONE_PAGE_MAX;
		if (num2 == 0)
		{
			num2 = 1;
		}
		_pageMaxLabel.text = num2.ToString();
		EnabledButton(_previewButton, true);
		EnabledButton(_nextButton, true);
		// Both buttons are enabled first, then disabled at the ends. With a single page, both end
		// up disabled.
		if (num == 1)
		{
			EnabledButton(_previewButton, false);
		}
		if (num == num2)
		{
			EnabledButton(_nextButton, false);
		}
	}

	private void EnabledButton(GameObject go, bool active)
	{
		// Disabling UIButtonMessage stops the click from being sent; the gray sprite color only
		// shows that state.
		go.GetComponent<UIButtonMessage>().enabled = active;
		if (active)
		{
			go.GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			go.GetComponent<UISprite>().color = Color.gray;
		}
	}

	public override void OnEnableComplete()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetShow();
		}
	}

	public override void OnDisableStart()
	{
		if (_dragArea.DragPanel.scrollBar != null)
		{
			_dragArea.DragPanel.scrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		// Moving to princess info leaves the object active with scrolling off, so OnEnableStart
		// can resume it without rebuilding.
		if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
		{
			_dragArea.DragPanel.scrollEnable = false;
		}
		else
		{
			SetActive(false);
		}
	}

	private void SetHeaderButton()
	{
		_manager.GetHeaderComponent().SetTitleBar(string.Format(Localize.Get("friend_best_title"), _page + 1), HomeHeaderButton.LeftType.BACK, OnBackButton, HomeHeaderButton.RightType.SORT, ShowSortWindow);
	}

	public void OnBackButton()
	{
		_page = 0;
		_manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, 1f);
	}

	public void ShowSortWindow()
	{
		SortWindow sortWindow = SortWindow.CreateSortWindow(base.gameObject, SortWindowObject.WindowType.FRIEND);
		sortWindow.Open();
	}

	public void OnNextButton()
	{
		SoundManager.PlaySE("Common", "tap");
		SetPage(_page + 1);
	}

	public void OnPreviewButton()
	{
		SoundManager.PlaySE("Common", "tap");
		SetPage(_page - 1);
	}

	public IEnumerator SetFriend()
	{
		// isGet becomes true only in the success callback, so after an error this coroutine keeps
		// yielding every frame.
		bool isGet = false;
		getFriends(delegate(FriendsStatus himeList)
		{
			SetActive(true);
			_dragArea.ListClear();
			if (himeList != null)
			{
				List<GuestHimeStatus> bestFriends = himeList.GetBestFriends();
				if (bestFriends != null && bestFriends.Count > 0)
				{
					FriendTopDisplay.SortList(bestFriends);
					_count = bestFriends.Count;
					// Shows indices page*max through page*max+max-1, cut off at the list length.
					// With max 10, page 2 shows indices 20 to 29.
					int num = _page * GameDefine.FRIEND_ONE_PAGE_MAX;
					for (int end = num + GameDefine.FRIEND_ONE_PAGE_MAX, i = num; i < end && i < bestFriends.Count; i++)
					{
						FollowCell followCell = CreateFollowCell(bestFriends[i], OnFollowCell, OnIconLongPress);
						followCell.Index = i;
						_dragArea.CellAdd(followCell);
					}
				}
			}
			_dragArea.SetDefaultDragPanel();
			_dragArea.SetInitialize();
			// Runs after _count is set, so the page labels and buttons match the freshly loaded
			// list.
			SetPageHeaderInfo();
			isGet = true;
		}, delegate(SgApiErrorInfo errorInfo)
		{
			DebugManager.DrawDebugMessageBox("error : getGuestHimeLIst", 10f);
		});
		while (!isGet)
		{
			yield return 0;
		}
	}

	private void OnFollowCell(CommonCellBase cell)
	{
		if (_releaseExec)
		{
			Debug.LogWarning("Being processed release...");
			return;
		}
		SoundManager.PlaySE("Common", "tap");
		FollowCell follow = cell as FollowCell;
		Debug.Log("OnFriend" + cell.Index + ", openId:" + follow.Status.openId);
		_releaseExec = true;
		ConfirmWindowFriendDetail cw2 = CommonWindowBase.Create<ConfirmWindowFriendDetail>(base.gameObject);
		cw2.SetUp(follow.Status, delegate
		{
		});
		cw2.endAction = delegate
		{
			// When the window reports a change and the friend's follow state is not mutual, the
			// count drops by one and _page is clamped to the new last page. With max 10 and 21
			// friends on page 2, the count becomes 20, the last index is (20+9)/10-1 = 1, and the
			// view moves to page 1.
			if (cw2.isDataChanged && follow.Status.followState != GameDefine.FollowHimeState.FOLLOW_MUTUAL && _count > 0)
			{
				_count--;
				int num = (_count <= 0) ? 0 : ((_count + GameDefine.FRIEND_ONE_PAGE_MAX - 1) / GameDefine.FRIEND_ONE_PAGE_MAX - 1);
				if (_page > num)
				{
					_page = num;
				}
				SetPage(_page);
			}
			_releaseExec = false;
		};
		cw2.Open();
	}

	private void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common", "tap");
		_manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}

	private FollowCell CreateFollowCell(IGuestHimeStatus status, Action<CommonCellBase> c, Action<PrincessIconController> longIconPress)
	{
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(_followCellPrefab);
		FollowCell component = gameObject.GetComponent<FollowCell>();
		component.SetUp(status, c, longIconPress);
		return component;
	}

	private void getFriends(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
	{
		// The busy flag is cleared on each fetch as well as when the window closes.
		_releaseExec = false;
		FriendsStatus friendsStatus = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
		// The cache is used only when it exists and holds at least one friend; otherwise the
		// service is asked.
		if (friendsStatus == null || friendsStatus.friends.Count == 0)
		{
			DebugManager.DrawDebugMessageBox("connecting server.....", 1f);
			UchihimeGameService.Instance.GetFollows(delegate(FriendsStatus dto)
			{
				onSuccess(dto);
			}, delegate(SgApiErrorInfo errorInfo)
			{
				onError(errorInfo);
			});
		}
		else
		{
			onSuccess(friendsStatus);
		}
	}
}
