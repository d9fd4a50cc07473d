/*
 * Builds the sell-selection list from the user's princesses that are neither in a party nor marked
 * favorite, and lets the user toggle up to PartySellDisplay.MAX_MATERIAL_SIZE (8) of them. The
 * running selection is mirrored into partyManager.TmpHimeList. When the list is rebuilt, a
 * cell-type callback re-marks any entry whose OriginalId is still there, so a selection survives a
 * trip to the confirmation screen. UpdateStatus refreshes the selected count, the summed sell
 * price and the owned/max counters after every change. OnConfirmButton copies the selection into
 * TmpHimeList for PartySellDisplay and switches to PARTY_SELL.
 */
using System.Collections.Generic;

public class PartySellBaseDisplay : PartyDisplayBase
{
	[UnityEngine.SerializeField]
	private UISprite _confirmButton;
	[UnityEngine.SerializeField]
	private UILabel _number;
	[UnityEngine.SerializeField]
	private UILabel _sellMoney;
	[UnityEngine.SerializeField]
	private UILabel _himeCount;
	[UnityEngine.SerializeField]
	private UILabel _himeMaxCount;
	/// <summary>
	/// List object handed out by the scene manager; it is kept across enables when
	/// CheckCurrentHimeInfo is true and handed back in OnDisableComplete otherwise.
	/// </summary>
	private HomeHimeListObject _himeObject;
	private List<HimeWork> _himeList;
	/// <summary>
	/// Scroll position saved in OnDisableStart and passed back when the list is restored or
	/// rebuilt.
	/// </summary>
	public float LastScrollBarRate;
	/// <summary>
	/// The owned count turns red only when it strictly exceeds the maximum: 105 owned with max 100
	/// is red, while exactly 100 stays cyan.
	/// </summary>
	private void InitHimeCountInfo()
	{
		this._himeCount.text = string.Empty + DataManager.GetUserStatus().himeList.Count;
		this._himeMaxCount.text = string.Empty + DataManager.GetUserStatus().baseStatus.maxHimeCt;
		if (DataManager.GetUserStatus().himeList.Count > DataManager.GetUserStatus().baseStatus.maxHimeCt)
		{
			this._himeCount.color = UnityEngine.Color.red;
		}
		else
		{
			this._himeCount.color = UnityEngine.Color.cyan;
		}
	}
	protected override void OnPartyStart()
	{
	}
	public override void OnEnableStart()
	{
		HomeSceneManager homeSceneManager = base.partyManager.GetHomeSceneManager();
		// When CheckCurrentHimeInfo is true the existing list is reused as is, with only dragging
		// and scroll position restored and no rebuild.
		if (base.CheckCurrentHimeInfo())
		{
			if (this._himeObject != null)
			{
				this._himeObject.DragEnable(true);
				this._himeObject.SetDragAreaPos(this.LastScrollBarRate);
			}
		}
		else
		{
			base.SetActive(true);
			this._himeList = new List<HimeWork>();
			using (List<UserHimeStatus>.Enumerator enumerator = DataManager.GetUserStatus().himeList.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					IUserHimeStatus current = enumerator.Current;
					HimeWork himeWork = new HimeWork(current);
					if (!himeWork.IsParty() && !himeWork.IsFavorite)
					{
						this._himeList.Add(himeWork);
					}
				}
			}
			// TmpHimeList is cleared only in the PARTY_TOP state; in any other state its entries
			// are re-applied as selections by the cell-type callback below.
			if (homeSceneManager.currentState == HomeSceneManager.DisplayState.PARTY_TOP)
			{
				base.partyManager.TmpHimeList.Clear();
			}
			// With nothing sellable, a message is shown and closing it returns to PARTY_TOP, but
			// the empty list is still set up.
			if (this._himeList.Count == 0)
			{
				ConfirmWindow confirmWindow = base.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_hime_error"));
				confirmWindow.endAction = delegate
				{
					homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
				};
			}
			this._himeObject = homeSceneManager.GetHimeListObject(true);
			// The cell-type callback adds the SELECT flag and registers the cell as selected
			// whenever its OriginalId appears in TmpHimeList.
			this._himeObject.MoveListAndStart(base.gameObject, this._himeList, new System.Action<PartyPrincessRealCell>(this.OnIconClick), new System.Action<PartyPrincessRealCell>(this.OnPrincessIconLong), delegate(PartyPrincessVirtualCell cell)
			{
				PartyPrincessCell.CellType cellType = this._himeObject.UpdateCellTypeDefault(cell);
				if (base.partyManager.TmpHimeList.FindIndex((HimeWork o) => o != null && o.OriginalId == cell.Work.OriginalId) >= 0)
				{
					cellType |= PartyPrincessCell.CellType.SELECT;
					this._himeObject.AddSelect(cell);
				}
				return cellType;
			}, 150f, 250f, this.LastScrollBarRate);
			if (this.GetLastSortData() != HomeHimeListObject.SortType.NONE)
			{
				this._himeObject.SetSort(this.GetLastSortData());
			}
			// Run after the restored selections are added, so the list reflects whether the cap is
			// already reached.
			this._himeObject.CheckUpdateSelectMax(false, PartySellDisplay.MAX_MATERIAL_SIZE);
		}
		homeSceneManager.GetHeaderComponent().SetTitleBar(Localize.Get("party_sell_title"), HomeHeaderButton.LeftType.BACK, delegate
		{
			homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
		}, HomeHeaderButton.RightType.SORT, new System.Action(this.ShowSortWindow));
		this.UpdateStatus();
	}
	public void ShowSortWindow()
	{
		SortWindow sortWindow = SortWindow.CreateSortWindow(base.gameObject, SortWindowObject.WindowType.HIME_NO_FAV);
		sortWindow.place = SortWindow.Place.SELL;
		sortWindow.Open();
	}
	private HomeHimeListObject.SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetSellSortState();
	}
	public override void OnEnableComplete()
	{
		this._himeObject.ShowScrollBar();
	}
	public override void OnDisableStart()
	{
		// Must read the scroll rate before the scroll bar is hidden and the list is possibly
		// handed back.
		this.LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(this._himeObject.GetListScrollRate());
		this._himeObject.HideScrollBar();
	}
	public override void OnDisableComplete()
	{
		if (base.CheckCurrentHimeInfo())
		{
			this._himeObject.DragEnable(false);
		}
		else
		{
			this._himeObject.MoveBackListAndEnd();
			base.SetActive(false);
		}
	}
	public void OnIconClick(PartyPrincessRealCell cell)
	{
		SoundManager.PlaySE("Common", "tap", false);
		bool flag = false;
		bool removed = false;
		PartyPrincessCell.CellType cellType = cell.GetCellType();
		// A selected cell is removed from both the selection and TmpHimeList by OriginalId. An
		// unselected one is added only while fewer than 8 are selected. At 8, a tap on an
		// unselected cell changes nothing, although UpdateStatus still runs.
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.SELECT))
		{
			this._himeObject.RemoveSelect(cell);
			base.partyManager.TmpHimeList.RemoveAll((HimeWork o) => o != null && o.OriginalId == cell.GetHimeWork().OriginalId);
			flag = true;
			removed = true;
		}
		else if (this._himeObject.Selected.Count < PartySellDisplay.MAX_MATERIAL_SIZE)
		{
			this._himeObject.AddSelect(cell);
			base.partyManager.TmpHimeList.Add(cell.GetHimeWork());
			flag = true;
		}
		if (flag)
		{
			// XOR flips only the SELECT bit and keeps the cell's other flags.
			cellType ^= PartyPrincessCell.CellType.SELECT;
			cell.SetCellType(cellType);
			cell.UpdateCellType();
			// removed tells the list whether the count just dropped, which matters when leaving
			// the 8-item cap.
			this._himeObject.CheckUpdateSelectMax(removed, PartySellDisplay.MAX_MATERIAL_SIZE);
		}
		this.UpdateStatus();
	}
	private void UpdateStatus()
	{
		// Null entries are skipped in the sum; two selected princesses priced 100 and 250 show "2"
		// and "350".
		this._number.text = string.Empty + this._himeObject.Selected.Count;
		int num = 0;
		foreach (HimeWork current in this._himeObject.Selected)
		{
			if (current != null)
			{
				num += current.SellPrice;
			}
		}
		this._sellMoney.text = string.Empty + num;
		this.InitHimeCountInfo();
	}
	private void OnConfirmButton()
	{
		SoundManager.PlaySE("Common", "tap", false);
		// An empty selection only shows a message. Otherwise TmpHimeList is replaced by the
		// selection in list order before switching screens.
		if (this._himeObject.Selected.Count == 0)
		{
			base.CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_empty"));
		}
		else
		{
			base.partyManager.TmpHimeList.Clear();
			foreach (HimeWork current in this._himeObject.Selected)
			{
				base.partyManager.TmpHimeList.Add(current);
			}
			base.partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_SELL, -1f);
		}
	}
}
