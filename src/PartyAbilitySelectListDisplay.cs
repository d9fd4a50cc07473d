/*
 * Lets the player pick up to four himes for the chosen ability, using the shared hime list object
 * from HomeSceneManager. When CheckCurrentHimeInfo is true on enable, it only restores dragging
 * and scroll on the existing list. Otherwise it moves the list into this display with the
 * candidates, click handlers and a cell-type function, then applies the saved sort. Each click
 * toggles the SELECT flag, and UpdateStatus redraws the ability icon, the selected count and the
 * owned/max hime counts.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PartyAbilitySelectListDisplay : PartyDisplayBase {
	[SerializeField]
	private UISprite _confirmButton;

	[SerializeField]
	private UILabel _selectNumber;
	[SerializeField]
	private UILabel _selectNumberMax;

	[SerializeField]
	private UILabel _himeCount;
	[SerializeField]
	private UILabel _himeMaxCount;

	[SerializeField]
	private UISprite _selectAbilityIcon;

	private AbilityCellObject _selectedAbility;

	private HomeHimeListObject _himeObject;
	private List<HimeWork> _himeList;

	private float _LastScrollBarRate;
	private float footerHeight = 150;

	/// <summary>
	/// Always false, so LastScrollBarRate reads and writes only the local field.
	/// </summary>
	public bool synsEnhanceBaseScrollRate
	{
		get
		{
			return false;
		}
	}

	public float LastScrollBarRate
	{
		get
		{
			if (synsEnhanceBaseScrollRate) return partyManager._abilityBaseDisplay.LastScrollBarRate;
			return _LastScrollBarRate;
		}
		set
		{
			if (synsEnhanceBaseScrollRate) partyManager._abilityBaseDisplay.LastScrollBarRate = value;
			else _LastScrollBarRate = value;
		}
	}

    /// <summary>
    /// The owned count turns red only when it exceeds the cap, e.g. 101 of 100; at exactly 100 it
    /// stays cyan.
    /// </summary>
    private void InitHimeCountInfo()
    {
        _himeCount.text = "" + DataManager.GetUserStatus().himeList.Count;
        _himeMaxCount.text = "" + DataManager.GetUserStatus().baseStatus.maxHimeCt;
        if (DataManager.GetUserStatus().himeList.Count > DataManager.GetUserStatus().baseStatus.maxHimeCt)
        {
            _himeCount.color = Color.red;
        }
        else
        {
            _himeCount.color = Color.cyan;
        }

    }

	protected override void OnPartyStart()
	{

	}

	public override void OnEnableStart()
	{
		HomeSceneManager manager = partyManager.GetHomeSceneManager();
		manager.GetHeaderComponent().SetTitleBar(
			Localize.Get("party_ability_hime_select_title"),
			HomeHeaderButton.LeftType.BACK, () => {
				manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_SELECT, 1f);
			},
			HomeHeaderButton.RightType.SORT, ShowSortWindow);

		// True keeps the list object from before and only restores dragging and scroll; false
		// builds the list from scratch.
		if (CheckCurrentHimeInfo())
		{
			if(_himeObject != null)
			{
				_himeObject.DragEnable(true);
				_himeObject.SetDragAreaPos(LastScrollBarRate);	
			}
		}
		else
		{
			SetActive(true);
			_selectedAbility = manager.GetAbilityListObject(true).selected;
			// _himeList is refreshed only in this state; otherwise the list from an earlier enable
			// is reused, so it must already be set.
			if(manager.currentState == HomeSceneManager.DisplayState.PARTY_ABILITY_SELECT)
			{
				_himeList = partyManager.TmpHimeList;
			}

			// With no candidates an error window opens and closing it returns to the ability
			// display; list setup below still runs.
			if (_himeList.Count == 0)
			{
				ConfirmWindow window = CreateSimpleConfirmWindowAndOpen(
					Localize.Get("party_window_select_hime_error"));
				window.endAction = ()=>{
					manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, 1f);
				};
			}
			
			_himeObject = manager.GetHimeListObject(true);
			
			_himeObject.MoveListAndStart(gameObject, _himeList,
				OnIconClick,
				OnPrincessIconLong,
				cell =>
				{
					// Favourites get the FAV flag added on top of the default type.
					PartyPrincessCell.CellType cellType = _himeObject.UpdateCellTypeDefault(cell);
					if (cell.Work.IsFavorite)
						cellType |= PartyPrincessCell.CellType.FAV;

					return cellType;
				},
				footerHeight, 250f, LastScrollBarRate);
			
			// 4 is the selection cap, the same limit OnIconClick enforces.
			_himeObject.CheckUpdateSelectMax(false, 4);
			if (GetLastSortData() != HomeHimeListObject.SortType.NONE)
			{
				_himeObject.SetSort(GetLastSortData());
			}
		}
				
		UpdateStatus();
	}

	public void ShowSortWindow()
	{
		SortWindow window = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.HIME_NO_FAV);
		window.place = SortWindow.Place.ABILITY_SELECT;
		window.Open();
	}
	
	private HomeHimeListObject.SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetAbilitySelectSortState();
	}

	public override void OnEnableComplete()
	{
		_himeObject.ShowScrollBar();
	}

	public override void OnDisableStart()
	{
		// Saved before the scroll bar hides so the next enable can restore it.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
		_himeObject.HideScrollBar();
	}

	public override void OnDisableComplete()
	{
		// Mirrors OnEnableStart: either keep the list and stop dragging, or hand the list back and
		// deactivate.
		if (CheckCurrentHimeInfo())
		{
			_himeObject.DragEnable(false);
		}
		else
		{
			_himeObject.MoveBackListAndEnd();
			SetActive(false);
		}
	}

	public void OnIconClick(PartyPrincessRealCell cell)
	{
		Debug.Log("OnIconClick " + cell.GetHimeWork().OriginalId);

		// Gray cells return at once, skipping even the status refresh.
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY)) return;
		bool clicked = false;
		bool removeSelect = false;
		
		PartyPrincessCell.CellType cellType = cell.GetCellType();
		// A selected cell is deselected; an unselected one is added only while fewer than four are
		// chosen, so at four the click changes nothing but still refreshes the status.
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.SELECT))
		{
			_himeObject.RemoveSelect(cell);
			removeSelect = true;
			clicked = true;
		}
		else if ( _himeObject.Selected.Count < 4)
		{
			_himeObject.AddSelect(cell);
			clicked = true;
		}

		if (clicked)
		{
			SoundManager.PlaySE("Common", "tap");
			
			// XOR flips SELECT on the type read before the change, matching the add or remove just
			// done.
			cellType ^= PartyPrincessCell.CellType.SELECT;
			cell.SetCellType(cellType);
			cell.UpdateCellType();
			// removeSelect tells the list whether a slot was freed.
			_himeObject.CheckUpdateSelectMax(removeSelect, 4);
		}
		UpdateStatus();
	}
	
	private void UpdateStatus()
	{
		// Relies on _selectedAbility having been set by a non-resume enable.
		GameDefine.AbilityType type = GameDefine.AbilityTypeWithString(_selectedAbility.abilityInfo.type);
		_selectAbilityIcon.spriteName = GameDefine.GetAbilitySprite(type);
		_selectAbilityIcon.enabled = true;

		_selectNumber.text = "" + _himeObject.Selected.Count;
		_selectNumberMax.text = "" + 4;

        InitHimeCountInfo();

	}
	
	private void OnConfirmButton()
	{
		SoundManager.PlaySE("Common", "tap");
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, 1f);
	}
	
	private void OnHiddenFinish()
	{
		// Stores the scroll position the same way OnDisableStart does.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
	}
}
