/*
 * Shows the player's himes so materials can be picked for the current enhancement base. When
 * CheckCurrentHimeInfo reports true, enabling only re-enables dragging on the existing list
 * object. Otherwise it rebuilds the list from partyManager.TmpHimeList and flags each cell as
 * selected, favourite or love-up relative to the base hime. Clicks toggle selection up to
 * PartyEnhanceDisplay.MAX_MATERIAL_SIZE, and UpdateStatus recomputes the count, cost, experience
 * and owned-hime totals after every click and enable. The scroll position is stored in
 * LastScrollBarRate when hiding and restored when the list is shown again.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyEnhanceSelectListDisplay : PartyDisplayBase
{
	/// <summary>
	/// Passed as the list's footer height to MoveListAndStart, alongside 250.0f.
	/// </summary>
	private float 			footerHeight = 120.0f;

	[SerializeField]
	private UISprite		_confirmButton;
	[SerializeField]
	private UILabel			_number;
	[SerializeField]
	private UILabel			_upExp;
	[SerializeField]
	private UILabel			_useMoney;
	[SerializeField]
	private UILabel			_himeCount;
	[SerializeField]
	private UILabel			_himeMaxCount;

	private HomeHimeListObject _himeObject;
	private List<HimeWork>	_himeList;

	private float			_LastScrollBarRate;
	/// <summary>
	/// Returns false, so LastScrollBarRate reads and writes this display's own _LastScrollBarRate
	/// rather than the base display's.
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
			if(synsEnhanceBaseScrollRate)
			{
				return partyManager._enhanceBaseDisplay.LastScrollBarRate;
			}
			return _LastScrollBarRate;
		}
		set
		{
			if(synsEnhanceBaseScrollRate)
			{
				partyManager._enhanceBaseDisplay.LastScrollBarRate = value;
			}
			else
			{
				_LastScrollBarRate = value;
			}
		}
	}

	void InitHimeCountInfo()
	{
		_himeCount.text = "" + DataManager.GetUserStatus().himeList.Count;

		_himeMaxCount.text = "" + DataManager.GetUserStatus().baseStatus.maxHimeCt;

		// Only a count above the maximum turns red: 101 of 100 is red, while 100 of 100 stays
		// cyan.
		if(DataManager.GetUserStatus().himeList.Count > DataManager.GetUserStatus().baseStatus.maxHimeCt)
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

		if (CheckCurrentHimeInfo() == true)
		{
			if (_himeObject != null)
			{
				_himeObject.DragEnable(true);
				_himeObject.SetDragAreaPos(LastScrollBarRate);
			}
		}
		else
		{
			SetActive(true);

			PartyEnhanceDisplay enhance = partyManager.GetEnhanceDisplay();
			HimeWork baseHime = enhance.GetBaseHime();

			// 前回進化ベースで選択したヒメ一覧から持ってくる
			if(manager.currentState == HomeSceneManager.DisplayState.PARTY_ENHANCE)
			{
				_himeList = partyManager.TmpHimeList;
			}

			// An empty list opens an error popup whose close returns to the enhance screen, but
			// the list is still built below.
			if (_himeList.Count == 0)
			{
				ConfirmWindow popup = CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_hime_error"));
				popup.endAction = () => { manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE, 1.0f); };
			}

			// リストの確認状態があるか
			_himeObject = manager.GetHimeListObject(true);
			_himeObject.MoveListAndStart(gameObject, _himeList, OnIconClick, 
				OnPrincessIconLong, 
				(cell) => {
					PartyPrincessCell.CellType type = _himeObject.UpdateCellTypeDefault(cell);

					// 選択されているかチェック
					if (enhance.GetSelectedHime().FindIndex(o => (o == null ? false : o.OriginalId == cell.Work.OriginalId)) >= 0)
					{
						type |= PartyPrincessCell.CellType.SELECT;
						_himeObject.AddSelect(cell);
					}
					if (cell.Work.IsFavorite == true)
					{
						type |= PartyPrincessCell.CellType.FAV;
					}

					HimeInfo.HimeCategoryType himeCategory = HimeInfo.GetHimeCategoryTypeWithHimeId(cell.Work.BaseInfo.id);

					// 同じグループヒメ
					if ((baseHime.BaseInfo.groupId == cell.Work.BaseInfo.groupId) ||
						(himeCategory == HimeInfo.HimeCategoryType.AmourLoveMaxUpAll) ||
						((baseHime.BaseInfo.attributeType == cell.Work.BaseInfo.attributeType) &&
						(himeCategory == HimeInfo.HimeCategoryType.AmourLoveMaxUpAttribute)))
					{
						type |= PartyPrincessCell.CellType.LOVE_UP;
					}
					return type;
				}, footerHeight, 250.0f, LastScrollBarRate);
			// Applies the selection limit once the pre-selected cells are registered.
			_himeObject.CheckUpdateSelectMax(false, PartyEnhanceDisplay.MAX_MATERIAL_SIZE);

			// Reapplies the sort saved in local user data unless it is NONE.
			if(GetLastSortData() != HomeHimeListObject.SortType.NONE)
			{
				_himeObject.SetSort(GetLastSortData());
			}
		}

		manager.GetHeaderComponent().SetTitleBar(Localize.Get("party_enhance_select_title"), HomeHeaderButton.LeftType.BACK, () =>
		{
			manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE, 1.0f);
		}, HomeHeaderButton.RightType.SORT, ShowSortWindow);

		UpdateStatus();
	}

	public void ShowSortWindow()
	{
		SortWindow window = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.HIME_NO_FAV);
		window.place = SortWindow.Place.ENHANCE_SELECT;
		window.Open();
	}

	HomeHimeListObject.SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetEnhanceSelectSortState();
	}

	public override void OnEnableComplete()
	{
		_himeObject.ShowScrollBar();
	}

	public override void OnDisableStart()
	{
		// The scroll rate is saved before the bar is hidden so the next enable can restore it.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
		_himeObject.HideScrollBar();
	}

	public override void OnDisableComplete()
	{
		// Mirrors OnEnableStart: when the check is true, the list object is kept and only dragging
		// stops; otherwise the list is moved back and this display deactivated.
		if (CheckCurrentHimeInfo() == true)
		{
			_himeObject.DragEnable(false);
		}
		else
		{
			_himeObject.MoveBackListAndEnd();
			SetActive(false);
		}
	}

	// アイコンがクリック
	public void OnIconClick(PartyPrincessRealCell cell)
	{
		Debug.Log("OnIconClick " + cell.GetHimeWork().OriginalId);
		// Gray cells return early, skipping even UpdateStatus.
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY) == true)
		{
			return;
		}

		bool next = false;
		bool remove = false;

		PartyPrincessCell.CellType type = cell.GetCellType();

		if(cell.IsCellTypeFlag(PartyPrincessCell.CellType.SELECT) == true)
		{
			_himeObject.RemoveSelect(cell);
			remove = true;
			next = true;
		}
		else
		{
			// When the selection is full, tapping an unselected cell plays no sound and changes no
			// flag, though the status is still refreshed.
			if (_himeObject.Selected.Count < PartyEnhanceDisplay.MAX_MATERIAL_SIZE)
			{
				_himeObject.AddSelect(cell);
				next = true;
			}
		}

		if(next == true)
		{
			SoundManager.PlaySE("Common", "tap");
			// XOR flips SELECT on the type read before the add or remove, so the cell's flag
			// follows the new state.
			type ^= PartyPrincessCell.CellType.SELECT;
			cell.SetCellType(type);
			cell.UpdateCellType();
			// remove tells CheckUpdateSelectMax whether a slot was just freed.
			_himeObject.CheckUpdateSelectMax(remove, PartyEnhanceDisplay.MAX_MATERIAL_SIZE);
		}
		UpdateStatus();
	}

	private void UpdateStatus()
	{
		PartyEnhanceDisplay enhance = partyManager.GetEnhanceDisplay();

		_number.text = "" + _himeObject.Selected.Count;
		// Cost is the base's EnhancePrice times the selected count, e.g. 500 × 3 = 1500.
		_useMoney.text = "" + enhance.GetBaseHime().EnhancePrice * _himeObject.Selected.Count;

		int exp = 0;
		foreach (HimeWork work in _himeObject.Selected)
		{
			if (work == null)
			{
				continue;
			}

			// If the base is at max level, the shown experience stays 0. A same-attribute material
			// gives floor(EnhanceExp × ATTRIBUTE_BONUS_RATE), e.g. 100 × 1.5 = 150 for a rate of
			// 1.5.
			if (enhance.GetBaseHime().IsLevelMax() == false)
			{
				if (work.Attribute == enhance.GetBaseHime().Attribute)
				{
					exp += Mathf.FloorToInt(work.EnhanceExp * GameDefine.ATTRIBUTE_BONUS_RATE);
				}
				else
				{
					exp += work.EnhanceExp;
				}
			}
		}
		_upExp.text = exp + "";

		InitHimeCountInfo();
	}

	/// <summary>
	/// 確定ボタン
	/// </summary>
	private void OnConfirmButton()
	{
		SoundManager.PlaySE("Common", "tap");
		// Returns to the enhance screen; the selection stays in _himeObject.
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE, 1.0f);
	}

	private void OnHiddenFinish()
	{
		// Saves the scroll position the same way OnDisableStart does.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
	}
}
