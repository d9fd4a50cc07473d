/*
 * Runs a sort-choice popup for one of three lists: the quest friend list, the home character list
 * or the friend display. Start reads the window type (stored earlier by SetWindowType), finds the
 * parent SortWindow and the matching list, hides the buttons that do not apply, and lays the
 * remaining ones out in a centered grid. Each button handler plays a sound, calls
 * SetFrontDammyHitArea(true), passes a sort key to the list, stores the choice in local user data
 * and closes the window. The shared isClicked flag is only ever set to true here, so after the
 * first tap or close every later handler call returns at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortWindowObject : MonoBehaviour
{
	[SerializeField]
	private GameObject _getButton;

	[SerializeField]
	private GameObject _costButton;

	[SerializeField]
	private GameObject _friendButton;

	[SerializeField]
	private UILabel _friendBtnLabel;

	[SerializeField]
	private UILabel _strBtnLabel;

	[SerializeField]
	private UILabel _hpBtnLabel;

	[SerializeField]
	private UILabel _lvBtnLabel;

	[SerializeField]
	private GameObject _princeLvButton;

	[SerializeField]
	private GameObject _playTimeButton;

	[SerializeField]
	private UILabel _princeLvBtnLabel;

	[SerializeField]
	private UILabel _playTimeBtnLabel;

	[SerializeField]
	private GameObject _rareButton;

	[SerializeField]
	private GameObject _favButton;

	[SerializeField]
	private GameObject _loveButton;

	/// <summary>
	/// Parent SortWindow found in Start; every handler closes through it, and SetLastSortData reads
	/// its place.
	/// </summary>
	private SortWindow _sort;

	/// <summary>
	/// Stays NONE unless SetWindowType runs before Start; with NONE, Start finds no list and hides
	/// no buttons.
	/// </summary>
	private SortWindowObject.WindowType _type;

	/// <summary>
	/// Only the field matching _type is looked up in Start; the other two stay null.
	/// </summary>
	private QuestFriendDisplay _qfd;

	private HomeHimeListObject _himeObject;

	private FriendDisplay _friend;

	/// <summary>
	/// Candidate buttons for the grid; only those active when the layout runs are placed, in list
	/// order.
	/// </summary>
	public List<GameObject> btnList;
	/// <summary>
	/// Placed by UpdateButtonListPositon half a row step above the first placed button.
	/// </summary>
	public GameObject titleObj;

	/// <summary>
	/// Center of the whole button grid; the layout centers rows and columns around it.
	/// </summary>
	public Vector3 btnStartCenterPos = new Vector3 (0f, 0f, 0f);
	/// <summary>
	/// x is the column spacing and y the row step; a negative y puts each later row lower.
	/// </summary>
	public Vector3 btnInterval = new Vector3 (232, -120f, 0f);

	/// <summary>
	/// Used as an integer divisor in the layout, so it must be above zero.
	/// </summary>
	public int BtnColumnCount = 2;
	/// <summary>
	/// Set by the first tap or close and never cleared in this class, so a double tap cannot sort
	/// or close twice.
	/// </summary>
	private bool isClicked = false;

	/// <summary>
	/// NONE is the default value of _type.
	/// </summary>
	public enum WindowType
	{
		NONE,
		HIME,
		HIME_NO_FAV,
		QUEST,
		FRIEND
	}

	private void Start()
	{
		this._sort = NGUITools.FindInParents<SortWindow>(base.gameObject);
		// Each list is looked up only for its own type, so the handlers below must reach only the
		// field that was set.
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd = NGUITools.FindInParents<QuestFriendDisplay>(base.gameObject);
		}
		if (this._type == SortWindowObject.WindowType.HIME || this._type ==  SortWindowObject.WindowType.HIME_NO_FAV)
		{
			HomeSceneManager component = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
			// The character list comes from the HomeSceneManager parent, not from this object's
			// own hierarchy.
			this._himeObject = component.GetHimeListObject(false);
		}
		if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			HomeSceneManager component2 = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
			this._friend = component2.GetComponentInChildren<FriendDisplay>();
		}
		// HIME_NO_FAV matches HIME but also hides the favorite button; QUEST and FRIEND hide all
		// character-only buttons (get, cost, rarity, favorite, love), which leaves _himeObject
		// unused for them.
		switch (this._type)
		{
		case SortWindowObject.WindowType.HIME:
			this._friendButton.SetActive(false);
			this._princeLvButton.SetActive(false);
			this._playTimeButton.SetActive(false);
			break;
		case SortWindowObject.WindowType.HIME_NO_FAV:
			this._friendButton.SetActive(false);
			this._princeLvButton.SetActive(false);
			this._playTimeButton.SetActive(false);
			this._favButton.SetActive(false);
			break;
		case SortWindowObject.WindowType.QUEST:
			this._getButton.SetActive(false);
			this._costButton.SetActive(false);
			this._rareButton.SetActive(false);
			this._favButton.SetActive(false);
			this._loveButton.SetActive(false);
			this._friendButton.SetActive(true);
			this._princeLvButton.SetActive(true);
			this._playTimeButton.SetActive(false);
			break;
		case SortWindowObject.WindowType.FRIEND:
			this._getButton.SetActive(false);
			this._costButton.SetActive(false);
			this._rareButton.SetActive(false);
			this._favButton.SetActive(false);
			this._loveButton.SetActive(false);
			this._friendButton.SetActive(false);
			this._princeLvButton.SetActive(true);
			this._playTimeButton.SetActive(true);
			// FRIEND reuses the shared buttons, so their labels are replaced with friend-specific
			// localized text.
			this._friendBtnLabel.text = Localize.Get("sort_friend");
			this._hpBtnLabel.text = Localize.Get("sort_total_hp");
			this._strBtnLabel.text = Localize.Get("sort_total_str");
			this._lvBtnLabel.text = Localize.Get("sort_hime_lv");
			this._princeLvBtnLabel.text = Localize.Get("sort_user_lv");
			this._playTimeBtnLabel.text = Localize.Get("sort_play_time");
			break;
		}
		// The string must match the OnClose method name; renaming OnClose without updating this
		// string breaks closing through the back or cancel area.
		this._sort.SetBackCancelArea(base.gameObject, "OnClose");
		// Must run after the SetActive calls above, because the layout keeps only buttons whose
		// activeSelf is true.
		this.UpdateButtonListPositon ();
	}

	[ContextMenu("Update Buttons Position")]
	public void UpdateButtonListPositon()
	{
		var buttons = new List<GameObject> ();
		for (int i = 0; i < btnList.Count; i++) {
			if (btnList[i].activeSelf) {
				buttons.Add (btnList[i]);
			}
		}

		// Row count by ceiling division: with 7 buttons and 2 columns, (7 + 1) / 2 = 4 rows, and 7
		// % 2 = 1 button in the last row.
		int line = (buttons.Count + BtnColumnCount - 1) / BtnColumnCount;
		int lastLineCount = buttons.Count % BtnColumnCount;

		// A remainder of zero means the last row is full, so it gets no extra horizontal shift.
		if (lastLineCount == 0) {
			lastLineCount = BtnColumnCount;
		}
		for (int i = 0; i < buttons.Count; i++) {
			int column = i % BtnColumnCount;
			int row = (int)(i / BtnColumnCount);
			// Worked case with 7 buttons, 2 columns and interval (232, -120): button 0 lands at
			// (-116, 180) and button 6, alone in row 3, at (0, -180). It is shifted right by 116
			// to sit centered.
			if (row == line - 1) {
				buttons[i].transform.localPosition = btnStartCenterPos + new Vector3 (btnInterval.x * column,  btnInterval.y * row, 0f)
				                                                                         - new Vector3 (btnInterval.x * 0.5f * (BtnColumnCount - 1), btnInterval.y * 0.5f * (line -1), 0f)
				                                                                         + new Vector3 (btnInterval.x * 0.5f * (BtnColumnCount - lastLineCount), 0f, 0f);
			} else {
				buttons[i].transform.localPosition = btnStartCenterPos + new Vector3 (btnInterval.x * column,  btnInterval.y * row, 0f)
				                                                                         - new Vector3 (btnInterval.x * 0.5f * (BtnColumnCount - 1), btnInterval.y * 0.5f * (line -1), 0f);
			}
		}
		// Needs at least one active button, otherwise buttons[0] throws; with the example above
		// the title lands at y = 180 + 60 = 240.
		titleObj.transform.localPosition = new Vector3 (0, (buttons[0].transform.localPosition.y - btnInterval.y * 0.5f), 0f);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Must be called before Start runs, because Start reads _type once to pick the list and the
	/// buttons.
	/// </summary>
	public void SetWindowType(SortWindowObject.WindowType type)
	{
		this._type = type;
	}

	private void OnClose()
	{
		// Shares the flag with the sort handlers, so closing after a sort choice, or the reverse,
		// does nothing.
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "back", false);
		this._sort.Close();
	}

	private void OnStrButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		// Shared handler pattern: the guard, a tap sound, SetFrontDammyHitArea(true), the
		// type-specific sort, then Close. Only QUEST and the two HIME types save the choice;
		// FRIEND sorts the display without storing anything here.
		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.STR);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.STR);
			// The quest choice is stored in a single friend-sort slot and written at once; the
			// HIME types save through SetLastSortData instead.
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.HIME || this._type ==  SortWindowObject.WindowType.HIME_NO_FAV)
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.STR);
			this.SetLastSortData(HomeHimeListObject.SortType.STR);
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			this._friend.SetSort(FriendDisplay.SortType.STR);
		}
		this._sort.Close();
	}

	private void OnHpButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.HP);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.HP);
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.HIME || this._type ==  SortWindowObject.WindowType.HIME_NO_FAV)
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.HP);
			this.SetLastSortData(HomeHimeListObject.SortType.HP);
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			this._friend.SetSort(FriendDisplay.SortType.HP);
		}
		this._sort.Close();
	}

	private void OnLvButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.LV);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.LV);
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.HIME || this._type ==  SortWindowObject.WindowType.HIME_NO_FAV)
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.LV);
			this.SetLastSortData(HomeHimeListObject.SortType.LV);
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			// In FRIEND this sorts by HIME_LV, while OnUserLevelButton maps FRIEND to
			// FriendDisplay.SortType.LV.
			this._friend.SetSort(FriendDisplay.SortType.HIME_LV);
		}
		this._sort.Close();
	}

	private void OnCostButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		// QUEST does nothing here but the window still closes. The else branch uses _himeObject
		// for every other type, and Start hides this button for QUEST and FRIEND.
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
		}
		else
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.COST);
			this.SetLastSortData(HomeHimeListObject.SortType.COST);
		}
		this._sort.Close();
	}

	private void OnGetButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
		}
		else
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.GET);
			this.SetLastSortData(HomeHimeListObject.SortType.GET);
		}
		this._sort.Close();
	}

	private void OnAttrButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.ATTR);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.ATTR);
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.HIME || this._type ==  SortWindowObject.WindowType.HIME_NO_FAV)
		{
			this._himeObject.SetSort(HomeHimeListObject.SortType.ATTR);
			this.SetLastSortData(HomeHimeListObject.SortType.ATTR);
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			this._friend.SetSort(FriendDisplay.SortType.ATTR);
		}
		this._sort.Close();
	}

	private void OnFriendButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);

		// Only QUEST sorts; for any other type this just plays the sound and closes. Start shows
		// this button only for QUEST.
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.FRIEND);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.FRIEND);
			DataManager.SaveLocalData();
		}
		this._sort.Close();
	}

	private void OnUserLevelButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		// No HIME branch: Start hides this button for both HIME types, and for them it would only
		// close.
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.USERLV);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.USERLV);
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			this._friend.SetSort(FriendDisplay.SortType.LV);
		}
		this._sort.Close();
	}

	private void OnPlaytimeButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		if (this._type == SortWindowObject.WindowType.QUEST)
		{
			this._qfd.SetSort(QuestFriendDisplay.SortType.PLAYTIME);
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetFriendSortState(QuestFriendDisplay.SortType.PLAYTIME);
			DataManager.SaveLocalData();
		}
		else if (this._type == SortWindowObject.WindowType.FRIEND)
		{
			this._friend.SetSort(FriendDisplay.SortType.PLAYTIME);
		}
		this._sort.Close();
	}

	private void OnRareButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		// The rarity button sorts with the ENCYCLOPEDIA_DETAIL_ASCEND key and stores that same key
		// as the last sort.
		this._himeObject.SetSort(HomeHimeListObject.SortType.ENCYCLOPEDIA_DETAIL_ASCEND);
		this.SetLastSortData(HomeHimeListObject.SortType.ENCYCLOPEDIA_DETAIL_ASCEND);
		
		this._sort.Close();
	}

	private void OnLoveButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		// Like the rarity and favorite handlers, this one does not check _type and uses
		// _himeObject directly; Start hides its button for QUEST and FRIEND.
		this._himeObject.SetSort(HomeHimeListObject.SortType.LOVE);
		this.SetLastSortData(HomeHimeListObject.SortType.LOVE);
		
		this._sort.Close();
	}

	private void OnFavButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		this._himeObject.SetSort(HomeHimeListObject.SortType.FAV);
		this.SetLastSortData(HomeHimeListObject.SortType.FAV);
		
		this._sort.Close();
	}

	private void OnEnhanceButton()
	{
		if (this.isClicked) 
		{ 
			return; 
		} 
		this.isClicked = true;

		SoundManager.PlaySE("Common", "tap", false);
		this._sort.SetFrontDammyHitArea(true);
		
		// Calls _himeObject with ENHANCE without checking _type.
		this._himeObject.SetSort(HomeHimeListObject.SortType.ENHANCE);
		this.SetLastSortData(HomeHimeListObject.SortType.ENHANCE);
		
		this._sort.Close();
	}

	private void SetLastSortData(HomeHimeListObject.SortType type)
	{
		// Each SortWindow place has its own saved sort slot, so one choice affects only the screen
		// that opened the window.
		switch (this._sort.place)
		{
		case SortWindow.Place.PARTY:
		{
			LocalUserData localUserData = (LocalUserData)DataManager.GetLocalUserData();
			localUserData.SetPartySortState(type);
			break;
		}
		case SortWindow.Place.ENHANCE:
		{
			LocalUserData localUserData2 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData2.SetEnhanceSortState(type);
			break;
		}
		case SortWindow.Place.ENHANCE_SELECT:
		{
			LocalUserData localUserData3 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData3.SetEnhanceSelectSortState(type);
			break;
		}
		case SortWindow.Place.EVOLUTION:
		{
			LocalUserData localUserData4 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData4.SetEvolutionSortState(type);
			break;
		}
		case SortWindow.Place.ABILITY:
		{
			LocalUserData localUserData5 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData5.SetAbilitySortState(type);
			break;
		}
		case SortWindow.Place.ABILITY_SELECT:
		{
			LocalUserData localUserData6 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData6.SetAbilitySelectSortState(type);
			break;
		}
		case SortWindow.Place.ROOM:
		{
			LocalUserData localUserData7 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData7.SetRoomSortState(type);
			break;
		}
		case SortWindow.Place.SELL:
		{
			LocalUserData localUserData8 = (LocalUserData)DataManager.GetLocalUserData();
			localUserData8.SetSellSortState(type);
			break;
		}
		}
		// Runs even when place matches no case above; in that case nothing was stored, but the
		// save still happens.
		DataManager.SaveLocalData();
	}
}
