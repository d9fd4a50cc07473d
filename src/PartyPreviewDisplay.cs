/*
 * Shows the user's hime list with its count against the maximum, and lets the user mark favorites
 * in an edit mode. Favorite changes are not sent per tap: OnIconClick and OnResetFavorite record
 * them in two pending id lists, and OnConfirmFavorite, OnBack or OnResetFavoriteOld send them
 * together through HimeFav. The OnEnable and OnDisable hooks either keep the existing list object
 * while CheckCurrentHimeInfo holds, or build and tear it down. Each icon's PARTY, FAV and SELECT
 * flags come from a delegate that checks deck membership and favorite status.
 */
using System.Collections.Generic;

public class PartyPreviewDisplay : PartyDisplayBase
{
	[UnityEngine.SerializeField]
	private UILabel _himeCount;
	[UnityEngine.SerializeField]
	private UILabel _himeMaxCount;
	[UnityEngine.SerializeField]
	private UILabel _favoriteHimeCount;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _confirmFavoriteButton;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _resetFavoriteButton;
	[UnityEngine.SerializeField]
	private UnityEngine.GameObject _ChangeToEditFavoriteButton;
	/// <summary>
	/// Set in OnEnableStart and used by the later hooks without a null check, so they expect
	/// OnEnableStart to have run first.
	/// </summary>
	private HomeHimeListObject _himeObject;
	private List<HimeWork> _himeList;
	private bool isInEditFavorite;
	private HomeSceneManager _manager;
	/// <summary>
	/// Original ids to turn into favorites at the next commit. An id is never in both this list and
	/// outOrgIds, because a tap that would add it to one removes it from the other.
	/// </summary>
	private List<int> inOrgIds;
	/// <summary>
	/// Original ids to remove from favorites at the next commit.
	/// </summary>
	private List<int> outOrgIds;
	private int retry;
	private string token;
	/// <summary>
	/// Saved in OnDisableStart and handed back to the list in OnEnableStart, so the scroll position
	/// survives leaving this display.
	/// </summary>
	public float LastScrollBarRate;
	/// <summary>
	/// Rebuilds the wrappers from the user status. It runs after every HimeFav reply so that
	/// IsFavorite and the counts are read again from DataManager.
	/// </summary>
	private void UpdateHimeListData()
	{
		this._himeList = new List<HimeWork>();
		using (List<UserHimeStatus>.Enumerator enumerator = DataManager.GetUserStatus().himeList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				IUserHimeStatus current = enumerator.Current;
				HimeWork item = new HimeWork(current);
				this._himeList.Add(item);
			}
		}
	}
	public override void OnEnableStart()
	{
		// Edit mode and its pending ids last across a disable and enable. Outside edit mode, old
		// pending ids are cleared.
		if (this.isInEditFavorite)
		{
			this.SetEditFavoriteMode(true);
		}
		else
		{
			this.ResetFavoriteChangeIDs();
			this.SetEditFavoriteMode(false);
		}
		HomeSceneManager homeSceneManager = base.partyManager.GetHomeSceneManager();
		// When the base check passes, the list object from before is reused and only dragging and
		// the scroll position are restored. The null check covers the case where no list was ever
		// built.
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
			this.UpdateHimeListData();
			this._himeObject = homeSceneManager.GetHimeListObject(true);
			this._himeObject.MoveListAndStart(base.gameObject, this._himeList, new System.Action<PartyPrincessRealCell>(this.OnIconClick), new System.Action<PartyPrincessRealCell>(this.OnPrincessIconLong), delegate(PartyPrincessVirtualCell cell)
			{
				PartyPrincessCell.CellType cellType = PartyPrincessCell.CellType.NONE;
				if (this.IsPartyMember(cell.Work))
				{
					cellType |= PartyPrincessCell.CellType.PARTY;
				}
				if (cell.Work.IsFavorite)
				{
					cellType |= PartyPrincessCell.CellType.FAV;
				}
				return cellType;
			}, 150f, 250f, this.LastScrollBarRate);
			// A sort saved in local user data is applied again, unless it is NONE.
			if (this.GetLastSortData() != HomeHimeListObject.SortType.NONE)
			{
				this._himeObject.SetSort(this.GetLastSortData());
			}
		}
		homeSceneManager.GetHeaderComponent().SetTitleBar(string.Empty, HomeHeaderButton.LeftType.BACK, delegate
		{
			this.OnBack();
		}, HomeHeaderButton.RightType.SORT, new System.Action(this.ShowSortWindow));
		this.InitHimeCountInfo();
		this.UpdateFavoriteStatus();
	}
	private void InitHimeCountInfo()
	{
		// Concatenating with string.Empty turns the number into label text.
		this._himeCount.text = string.Empty + DataManager.GetUserStatus().himeList.Count;
		this._himeMaxCount.text = string.Empty + DataManager.GetUserStatus().baseStatus.maxHimeCt;
		// The count turns red only when it is above the maximum. For example, 101 of 100 is red,
		// while 100 of 100 stays cyan.
		if (DataManager.GetUserStatus().himeList.Count > DataManager.GetUserStatus().baseStatus.maxHimeCt)
		{
			this._himeCount.color = UnityEngine.Color.red;
		}
		else
		{
			this._himeCount.color = UnityEngine.Color.cyan;
		}
	}
	public void ShowSortWindow()
	{
		SortWindow sortWindow = SortWindow.CreateSortWindow(base.gameObject, SortWindowObject.WindowType.HIME);
		sortWindow.place = SortWindow.Place.ROOM;
		sortWindow.Open();
	}
	private HomeHimeListObject.SortType GetLastSortData()
	{
		return DataManager.GetLocalUserData().GetRoomSortState();
	}
	public override void OnEnableComplete()
	{
		this._himeObject.ShowScrollBar();
	}
	public override void OnDisableStart()
	{
		// Reads the rate before HideScrollBar, while the list still holds its scroll state.
		this.LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(this._himeObject.GetListScrollRate());
		this._himeObject.HideScrollBar();
	}
	public override void OnDisableComplete()
	{
		// Mirrors OnEnableStart: a kept list only loses drag, otherwise it is moved back and the
		// display is turned off.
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
	private bool IsPartyMember(HimeWork himework)
	{
		// Checks every orgId of decks 0 through USER_DECK_LIST_MAX-1 and returns on the first
		// match.
		for (int i = 0; i < GameDefine.USER_DECK_LIST_MAX; i++)
		{
			UserDeckStatus userDeckStatus = DataManager.GetUserStatus().decks[i];
			for (int j = 0; j < userDeckStatus.orgIds.Length; j++)
			{
				if (userDeckStatus.orgIds[j] == himework.OriginalId)
				{
					return true;
				}
			}
		}
		return false;
	}
	private bool IsFavEditValid()
	{
		// True when at least one favorite change is waiting to be sent.
		return (this.inOrgIds != null && this.inOrgIds.Count > 0) || (this.outOrgIds != null && this.outOrgIds.Count > 0);
	}
	private bool IsFavResetValid()
	{
		for (int i = 0; i < this._himeList.Count; i++)
		{
			if (this._himeList[i].IsFavorite)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Shows the confirm and reset buttons in edit mode and the button that enters edit mode
	/// outside it.
	/// </summary>
	private void SetEditFavoriteMode(bool pIsInEditFavorite)
	{
		this.isInEditFavorite = pIsInEditFavorite;
		this._confirmFavoriteButton.SetActive(this.isInEditFavorite);
		this._resetFavoriteButton.SetActive(this.isInEditFavorite);
		this._ChangeToEditFavoriteButton.SetActive(!this.isInEditFavorite);
	}
	private void UpdateFavoriteStatus()
	{
		// In edit mode the label shows the selected cells, meaning the favorites as they would be
		// after a commit. Otherwise it counts the IsFavorite entries.
		if (this.isInEditFavorite)
		{
			this._favoriteHimeCount.text = string.Empty + this._himeObject.GetSelectedCount();
		}
		else
		{
			int num = 0;
			for (int i = 0; i < this._himeList.Count; i++)
			{
				if (this._himeList[i].IsFavorite)
				{
					num++;
				}
			}
			this._favoriteHimeCount.text = string.Empty + num;
		}
	}
	private void ResetFavoriteChangeIDs()
	{
		// Creates the lists on first use and then empties them, so callers can rely on both being
		// non-null.
		if (this.inOrgIds == null)
		{
			this.inOrgIds = new List<int>();
		}
		this.inOrgIds.Clear();
		if (this.outOrgIds == null)
		{
			this.outOrgIds = new List<int>();
		}
		this.outOrgIds.Clear();
	}
	public void OnIconClick(PartyPrincessRealCell cell)
	{
		SoundManager.PlaySE("Common", "tap", false);
		if (this.isInEditFavorite)
		{
			// GRAY cells do not respond in edit mode.
			if (!cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY))
			{
				PartyPrincessCell.CellType cellType = cell.GetCellType();
				// Example: hime 7 is already a favorite, so it starts selected. The first tap
				// deselects it and adds 7 to outOrgIds, since it is not in inOrgIds. A second tap
				// finds 7 in outOrgIds and removes it, leaving no net change.
				if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.SELECT))
				{
					this._himeObject.RemoveSelect(cell);
					if (this.inOrgIds.Contains(cell.GetHimeWork().OriginalId))
					{
						this.inOrgIds.Remove(cell.GetHimeWork().OriginalId);
					}
					else
					{
						this.outOrgIds.Add(cell.GetHimeWork().OriginalId);
					}
				}
				else
				{
					this._himeObject.AddSelect(cell);
					if (this.outOrgIds.Contains(cell.GetHimeWork().OriginalId))
					{
						this.outOrgIds.Remove(cell.GetHimeWork().OriginalId);
					}
					else
					{
						this.inOrgIds.Add(cell.GetHimeWork().OriginalId);
					}
				}
				// XOR flips only SELECT on the type captured before the tap and keeps PARTY and
				// FAV.
				cellType ^= PartyPrincessCell.CellType.SELECT;
				cell.SetCellType(cellType);
				cell.UpdateCellType();
				this.UpdateFavoriteStatus();
			}
		}
		else
		{
			// Outside edit mode, a tap opens that hime's information instead.
			base.partyManager.GetHomeSceneManager().SwitchHimeInformation(cell.GetHimeWork());
		}
	}
	public void OnChangeToEditFavMode()
	{
		SoundManager.PlaySE("Common", "tap", false);
		this.SetEditFavoriteMode(true);
		// On entering edit mode, every current favorite is marked SELECT, so the selection starts
		// out equal to the favorite set.
		this._himeObject.UpdateHimeIconListOnlyByCellType(delegate(PartyPrincessVirtualCell cell)
		{
			PartyPrincessCell.CellType cellType = PartyPrincessCell.CellType.NONE;
			if (this.IsPartyMember(cell.Work))
			{
				cellType |= PartyPrincessCell.CellType.PARTY;
			}
			if (cell.Work.IsFavorite)
			{
				cellType |= PartyPrincessCell.CellType.SELECT;
				cellType |= PartyPrincessCell.CellType.FAV;
			}
			return cellType;
		});
	}
	public void OnConfirmFavorite()
	{
		SoundManager.PlaySE("Common", "tap", false);
		if (this.isInEditFavorite)
		{
			// Without pending changes, edit mode ends with no request. Success and error both
			// reload the list and leave edit mode, and the pending ids are cleared in either case.
			if (this.IsFavEditValid())
			{
				UchihimeGameService.Instance.HimeFav(this.inOrgIds, this.outOrgIds, delegate
				{
					this.UpdateHimeListData();
					this.OnConfirmFavoriteComplete(false);
				}, delegate(SgApiErrorInfo apiErrorInfo)
				{
					UnityEngine.Debug.LogError(apiErrorInfo.errorMsg);
					this.UpdateHimeListData();
					this.OnConfirmFavoriteComplete(false);
				});
			}
			else
			{
				this.OnConfirmFavoriteComplete(false);
			}
		}
	}
	/// <summary>
	/// Deselects every selected cell and records each one as a removal, or cancels its pending
	/// addition. Nothing is sent, and edit mode stays on until a confirm or back.
	/// </summary>
	public void OnResetFavorite()
	{
		if (this.isInEditFavorite)
		{
			SoundManager.PlaySE("Common", "tap", false);
			List<PartyPrincessVirtualCell> partyPrincessVirtualCellList = this._himeObject.GetPartyPrincessVirtualCellList();
			for (int i = 0; i < partyPrincessVirtualCellList.Count; i++)
			{
				PartyPrincessVirtualCell partyPrincessVirtualCell = partyPrincessVirtualCellList[i];
				if (partyPrincessVirtualCell.IsCellTypeFlag(PartyPrincessCell.CellType.SELECT))
				{
					this._himeObject.RemoveSelect(partyPrincessVirtualCell);
					if (this.inOrgIds.Contains(partyPrincessVirtualCell.Work.OriginalId))
					{
						this.inOrgIds.Remove(partyPrincessVirtualCell.Work.OriginalId);
					}
					else
					{
						this.outOrgIds.Add(partyPrincessVirtualCell.Work.OriginalId);
					}
				}
				// Clears SELECT on every virtual cell, not only on the ones that were selected.
				partyPrincessVirtualCell.Type &= ~PartyPrincessCell.CellType.SELECT;
			}
			this._himeObject.UpdateHimeIconListOnlyByCellType(delegate(PartyPrincessVirtualCell cell)
			{
				PartyPrincessCell.CellType cellType = PartyPrincessCell.CellType.NONE;
				if (this.IsPartyMember(cell.Work))
				{
					cellType |= PartyPrincessCell.CellType.PARTY;
				}
				if (cell.Work.IsFavorite)
				{
					cellType |= PartyPrincessCell.CellType.FAV;
				}
				return cellType;
			});
			this.UpdateFavoriteStatus();
		}
	}
	/// <summary>
	/// If any favorite exists, a confirmation replaces the pending ids with removal of every
	/// current favorite and sends that at once. If there are only pending edits, a confirmation
	/// just discards them. With neither, only the back sound plays.
	/// </summary>
	public void OnResetFavoriteOld()
	{
		if (this.isInEditFavorite)
		{
			if (this.IsFavResetValid())
			{
				SoundManager.PlaySE("Common", "tap", false);
				base.CreateConfirmWindowWithCancelAndOpen(Localize.Get("party_preview_reset_favorite"), delegate
				{
					this.ResetFavoriteChangeIDs();
					for (int i = 0; i < this._himeList.Count; i++)
					{
						if (this._himeList[i].IsFavorite)
						{
							this.outOrgIds.Add(this._himeList[i].OriginalId);
						}
					}
					UchihimeGameService.Instance.HimeFav(this.inOrgIds, this.outOrgIds, delegate
					{
						this.UpdateHimeListData();
						this.OnConfirmFavoriteComplete(true);
					}, delegate(SgApiErrorInfo apiErrorInfo)
					{
						UnityEngine.Debug.LogError(apiErrorInfo.errorMsg);
						this.UpdateHimeListData();
						this.OnConfirmFavoriteComplete(true);
					});
				});
			}
			else if (this.IsFavEditValid())
			{
				SoundManager.PlaySE("Common", "tap", false);
				base.CreateConfirmWindowWithCancelAndOpen(Localize.Get("party_preview_reset_favorite"), delegate
				{
					this.ResetFavoriteChangeIDs();
					this.UpdateHimeListData();
					this.OnConfirmFavoriteComplete(true);
				});
			}
			else
			{
				SoundManager.PlaySE("Common", "back", false);
			}
		}
	}
	/// <summary>
	/// Pending changes are sent before going back. The switch to PARTY_TOP happens whether the
	/// request succeeds or fails.
	/// </summary>
	private void OnBack()
	{
		HomeSceneManager homeSceneManager = base.partyManager.GetHomeSceneManager();
		if (this.IsFavEditValid())
		{
			UchihimeGameService.Instance.HimeFav(this.inOrgIds, this.outOrgIds, delegate
			{
				this.isInEditFavorite = false;
				homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
			}, delegate(SgApiErrorInfo apiErrorInfo)
			{
				UnityEngine.Debug.LogError(apiErrorInfo.errorMsg);
				this.isInEditFavorite = false;
				homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
			});
		}
		else
		{
			this.isInEditFavorite = false;
			homeSceneManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
		}
	}
	/// <summary>
	/// Clears pending ids, sets the mode and redraws the icons from _himeList. Cells are rebuilt
	/// without SELECT, so FAV now comes from the reloaded data.
	/// </summary>
	private void OnConfirmFavoriteComplete(bool keepFavoriteEditMode)
	{
		this.ResetFavoriteChangeIDs();
		this.SetEditFavoriteMode(keepFavoriteEditMode);
		this._himeObject.UpdateHimeIconList(this._himeList, delegate(PartyPrincessVirtualCell cell)
		{
			PartyPrincessCell.CellType cellType = PartyPrincessCell.CellType.NONE;
			if (this.IsPartyMember(cell.Work))
			{
				cellType |= PartyPrincessCell.CellType.PARTY;
			}
			if (cell.Work.IsFavorite)
			{
				cellType |= PartyPrincessCell.CellType.FAV;
			}
			return cellType;
		}, false, 150f, 250f, true);
		this.UpdateFavoriteStatus();
	}
}
