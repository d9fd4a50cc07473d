/*
 * Lists the player's princesses in the shared home list so one can be picked as an evolution base.
 * On enable it sets the header with a back button to party top and a sort button. It then either
 * reuses a list that is still active, or builds HimeWork entries from user data and moves the
 * shared list object here. The cell rule grays out princesses with no evolution count. Tapping a
 * cell that is not gray adds it to the list's Selected and switches to the evolution display. The
 * scroll position is saved on disable and restored on the next enable.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パーティ表示: 進化ベース選択画面 (進化先のない姫はグレー)
/// </summary>
public class PartyEvolutionBaseListDisplay : PartyDisplayBase
{
	private HomeHimeListObject _himeObject;
	private List<HimeWork> _himeList;
	public float LastScrollBarRate;

	protected override void OnPartyStart()
	{
	}

	public override void OnEnableStart()
	{
		HomeSceneManager hm = partyManager.GetHomeSceneManager();

		hm.GetHeaderComponent().SetTitleBar(
			Localize.Get("party_evolution_base_title"),
			HomeHeaderButton.LeftType.BACK,
			() => { hm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f); },
			HomeHeaderButton.RightType.SORT,
			ShowSortWindow);

		// OnDisableComplete leaves the list active when CheckCurrentHimeInfo is true. In that case
		// this path only re-enables dragging and restores the saved scroll rate instead of
		// rebuilding.
		if (_himeObject != null && _himeObject.IsListActive)
		{
			_himeObject.DragEnable(true);
			_himeObject.SetDragAreaPos(LastScrollBarRate);
			return;
		}

		SetActive(true);

		_himeList = new List<HimeWork>();
		foreach (IUserHimeStatus himeData in DataManager.GetUserStatus().himeList)
		{
			_himeList.Add(new HimeWork(himeData));
		}

		// With no princesses an error window opens and returns to party top when closed. The empty
		// list is still set up below.
		if (_himeList.Count == 0)
		{
			ConfirmWindow cnf = CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_hime_error"));
			cnf.endAction = () =>
			{
				hm.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
			};
		}

		_himeObject = hm.GetHimeListObject(true);
		_himeObject.MoveListAndStart(gameObject, _himeList, OnIconClick, OnPrincessIconLong,
			(PartyPrincessVirtualCell cell) =>
			{
				// GRAY and FAV are OR-ed onto the default type, so a cell can carry both.
				// OnIconClick checks GRAY to ignore taps.
				PartyPrincessCell.CellType type = _himeObject.UpdateCellTypeDefault(cell);
				if (cell.Work.GetEvolutionCnt() <= 0)
				{
					type |= PartyPrincessCell.CellType.GRAY;
				}
				if (cell.Work.IsFavorite)
				{
					type |= PartyPrincessCell.CellType.FAV;
				}
				return type;
			},
			150f, 250f, LastScrollBarRate);

		// A stored sort of NONE keeps the list's existing order.
		if (DataManager.GetLocalUserData().GetEvolutionSortState() != HomeHimeListObject.SortType.NONE)
		{
			_himeObject.SetSort(DataManager.GetLocalUserData().GetEvolutionSortState());
		}
	}

	public void ShowSortWindow()
	{
		SortWindow w = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.HIME);
		w.place = SortWindow.Place.EVOLUTION;
		w.Open();
	}

	public override void OnEnableComplete()
	{
		_himeObject.ShowScrollBar();
	}

	public override void OnDisableStart()
	{
		// Saved before the scroll bar is hidden, and passed back to the list on the next
		// OnEnableStart.
		LastScrollBarRate = HomeHimeListObject.GetScrollBarHoldPos(_himeObject.GetListScrollRate());
		_himeObject.HideScrollBar();
	}

	public override void OnDisableComplete()
	{
		// If CheckCurrentHimeInfo is true, the list stays in place with dragging disabled.
		// Otherwise it is moved back and this display deactivates.
		if (CheckCurrentHimeInfo())
		{
			_himeObject.DragEnable(false);
			return;
		}

		_himeObject.MoveBackListAndEnd();
		SetActive(false);
	}

	public void OnIconClick(PartyPrincessRealCell cell)
	{
		if (cell.IsCellTypeFlag(PartyPrincessCell.CellType.GRAY))
		{
			return;
		}

		SoundManager.PlaySE("Common", "tap", false);
		_himeObject.Selected.Add(cell.GetHimeWork());
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION, -1f);
	}
}
