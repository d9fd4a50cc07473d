/*
 * Shows the previous day's league event ranking around the player, read from DataManager, as a
 * recycling vertical list. OnQuestStart finds the HomeSceneManager and creates the drag area.
 * OnEnableStart then sets the title bar, whose back button returns to
 * QUEST_LEAGUE_EVENT_RANKING_SELF, and builds the list. The enable and disable completion hooks
 * show and hide the scroll bar, and OnDisableComplete clears the list. OnQuestStart must run
 * before the other hooks, because they use _manager and _listDragArea.
 */
using TalsaRa;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リーグイベントランキング 自分の順位(前日)
/// 前日のデータ(DataManager.LeagueEventRankingSelfPastData)を表示する
/// </summary>
public class LeagueEventRankingSelfYesterdayDisplay : QuestDisplayBase
{
	/// <summary>
	/// Number of real cells created; they are reused to display the virtual cells as the list
	/// scrolls.
	/// </summary>
	private const int REAL_CELL_MAX = 8;

	private HomeSceneManager _manager;

	private ListDragArea _listDragArea;

	[SerializeField]
	private LeagueEventRankingRealCell cellPrefab;

	protected override void OnQuestStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		_listDragArea = CommonListDragArea.Create(gameObject);
		_listDragArea.CellHeight = 145f;
		_listDragArea.CellWidth = 580f;
		_listDragArea.MaxPerLine = 1;
	}

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		SetActive(true);
		_manager.GetHeaderComponent().SetTitleBar(GameDefine.GetLocalString("league_event_ranking_self_yesterday_title"), HomeHeaderButton.LeftType.BACK, delegate
		{
			_manager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF, -1f);
		}, HomeHeaderButton.RightType.NONE, null);
		SetRanking();
	}

	public override void OnEnableComplete()
	{
		if (_listDragArea.ScrollBar != null)
		{
			_listDragArea.ScrollBar.SetShow();
		}
	}

	public override void OnDisableStart()
	{
		if (_listDragArea.ScrollBar != null)
		{
			_listDragArea.ScrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		_listDragArea.ListClear();
		SetActive(false);
	}

	/// <summary>
	/// 前日のランキングを並べる
	/// </summary>
	private void SetRanking()
	{
		LeagueEventRankingSelfDataDto past = DataManager.Instance.LeagueEventRankingSelfPastData;
		// With no data, only an error window with a close button is shown, and the list and scroll
		// position are left untouched.
		if (past == null || past.ranking == null || past.ranking.Count <= 0)
		{
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			cw.MainText = Localization.Get("league_event_ranking_window_error");
			cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, close => close.Close(), 0f);
			cw.Open();
			return;
		}

		List<RankingHimeStatus> list = new List<RankingHimeStatus>(past.ranking);
		// Entries are ordered by id ascending, and the player's row index is taken from this
		// sorted order.
		list.Sort((RankingHimeStatus a, RankingHimeStatus b) => a.id - b.id);
		ulong openId = DataManager.GetOpenId();
		// Stays 0 if the player's openId is not in the list, so the view then scrolls to the top.
		int selfIndex = 0;
		List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].openId == openId)
			{
				selfIndex = i;
			}
			// The last argument marks the player's own row.
			LeagueEventRankingVirtualCell cell = new LeagueEventRankingVirtualCell(new HimeWork(list[i].status), list[i].openId, list[i].userName, list[i].rank, list[i].point, list[i].lv, list[i].followState, list[i].openId == openId);
			cell.Index = i;
			inputCells.Add(cell);
		}
		_listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
		_listDragArea.SetVirtualCellList(inputCells);
		// A fresh set of real cells is instantiated every time SetRanking runs.
		for (int i = 0; i < REAL_CELL_MAX; i++)
		{
			LeagueEventRankingRealCell realCell = (LeagueEventRankingRealCell)UnityEngine.Object.Instantiate(cellPrefab);
			realCell.SetUp(OnIconLongPress, OnIconLongPress);
			_listDragArea.CellAdd(realCell);
		}

		float headerSize = 250f;
		float footerSize = 150f;
		// The drag area is the screen height minus a 250 header and a 150 footer; for example, a
		// screen height of 1136 leaves 736.
		float height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
		_listDragArea.DragRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
		// The view rect starts one cell below the footer edge and spans seven cell heights.
		_listDragArea.ViewRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - _listDragArea.CellHeight, UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * 7f);
		_listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40f);
		_listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0f, -(headerSize + 20f) / UIRootScreenAdjust.ScreenSize.y);
		_listDragArea.DragObject.edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
		// The scroll end grows with the cell height times the number of cells returned by
		// GetCellList.
		_listDragArea.DragObject.edgeEnd = _listDragArea.CellHeight * _listDragArea.GetCellList().Count + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);

		// 自分の位置までスクロール
		float selfScrollPos = list.Count > 1 ? Mathf.Clamp01((float)selfIndex / (list.Count - 1)) : 0f;
		// The scroll fraction is the player's index over the last index; for example, index 5 in
		// 11 entries gives 5/10 = 0.5. A one-entry list uses 0, which avoids dividing by zero.
		_listDragArea.DragObject.Initialize(selfScrollPos);
		_listDragArea.DragObject.SetDragObjectPosition(selfScrollPos);
		_listDragArea.DragObject.ForceUpdateRealCell();
	}

	private void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common", "tap", false);
		// Long presses on both icon callbacks open the princess information in FRIEND view.
		_manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}
}
