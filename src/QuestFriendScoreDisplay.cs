/*
 * Shows the friend score ranking as a vertical, recycled scrolling list inside the quest screen.
 * OnQuestStart builds the drag area once and hides the display. OnEnableStart sets the header and
 * starts UpdateRanking, which reads, sorts and loads the ranking into the drag area. An empty
 * ranking instead opens an error window that leads back to the quest confirm display, and
 * disabling clears the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

public class QuestFriendScoreDisplay : QuestDisplayBase
{
	/// <summary>
	/// Only this many real cell objects are instantiated, and the drag area reuses them for every
	/// ranking entry, however long the list.
	/// </summary>
	private const int REAL_CELL_MAX = 8;

	private HomeSceneManager _manager;
	private ListDragArea _listDragArea;
	private List<FriendScoreVirtualCell> _virtualCells;
	private List<FriendScoreRealCell> _realCells;
	[SerializeField]
	private FriendScoreRealCell _friendScoreCell;

	protected override void OnQuestStart()
	{
		this._manager = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
		// The enable and disable callbacks use this drag area, so OnQuestStart must run before
		// them.
		this._listDragArea = CommonListDragArea.Create(this.gameObject);
		this._listDragArea.CellHeight = 145f;
		this._listDragArea.CellWidth = 580f;
		this._listDragArea.MaxPerLine = 1;
		this.SetActive(false);
	}

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		this.SetActive(true);
		this._manager.GetHeaderComponent().SetTitleBar(
			GameDefine.GetLocalString("quest_friend_score_title"),
			HomeHeaderButton.LeftType.BACK,
			OnBackButton,
			HomeHeaderButton.RightType.NONE,
			null);

		StartCoroutine(this.UpdateRanking(true));
	}

	private void ForceQuit()
	{
		ConfirmWindow confirm = this.CreateSimpleConfirmWindowAndOpen(Localize.Get("friend_score_ranking_window_error"));
		// Dismissing the error leaves this display for the quest confirm display, so no empty list
		// stays on screen.
		confirm.endAction = delegate()
		{
			this.OnBackButton();
		};
	}

	public override void OnEnableComplete()
	{
		if(this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetShow();
		}
	}

	public override void OnDisableStart()
	{
		if(this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		if(this._listDragArea != null)
		{
			this._listDragArea.ListClear();
		}
		this.SetActive(false);
	}

	public void OnBackButton()
	{
		QuestManager questManager = base.questManager;
		questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_CONFIRM, 1f);
	}

	private IEnumerator UpdateRanking(bool isInit = false)
	{
		FriendScoreRankingDto dto = DataManager.GetFriendScoreRanking();

		List<RankingHimeStatus> list;
		if(dto != null && dto.userRankList != null)
		{
			// Copies the entries so that sorting does not reorder the DTO's own list.
			list = new List<RankingHimeStatus>(dto.userRankList);
		} else {
			list = new List<RankingHimeStatus>();
		}

		// A null DTO and a null rank list both arrive here as an empty list.
		if(list == null || list.Count <= 0)
		{
			this.ForceQuit();
			yield break;
		}
		Debug.LogWarning("RankingList Count : " + list.Count);

		// Sorts by ascending rank and breaks ties by ascending openId, so rank-1 entries with ids
		// 7 and 4 come out as 4, then 7.
		list.Sort(delegate(RankingHimeStatus a, RankingHimeStatus b)
		{
			int n = 0;

			// ランク優先
			if(a.rank != b.rank)
			{
				n = a.rank - b.rank;
			}
			// open_id優先
			else if(a.openId > b.openId)
			{// 1
				n = 1;
			} else if(a.openId < b.openId)
			{// -1
				n = -1;
			}

			return n;
		});

		this.SetActive(true);

		this._virtualCells = new List<FriendScoreVirtualCell>();
		ulong openId = DataManager.GetOpenId();
		for(int i = 0; i < list.Count; i++)
		{
			// The player's own row takes its hime, name and level from the local user status
			// instead of the entry, but rank and point still come from the entry.
			bool isPlayer = list[i].openId == openId;

			HimeWork work = new HimeWork();
			string name = string.Empty;
			int lv = 0;
			if(isPlayer)
			{
				IUserStatus userStatus = DataManager.GetUserStatus();
				if(userStatus != null)
				{
					work = new HimeWork(userStatus.GetPartyHime()[0]);
					name = userStatus.name;
					lv = userStatus.baseStatus.level;
				}
			} else {
				work = new HimeWork(list[i].status);
				name = list[i].userName;
				lv = list[i].lv;
			}

			FriendScoreVirtualCell cell = new FriendScoreVirtualCell(
				work, list[i].openId, name, list[i].rank, list[i].point, lv, isPlayer
			);
			cell.Index = i;
			this._virtualCells.Add(cell);
		}

		this._listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
		List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
		foreach(var cell in this._virtualCells)
		{
			inputCells.Add(cell);
		}
		this._listDragArea.SetVirtualCellList(inputCells);

		this._realCells = new List<FriendScoreRealCell>();
		for(int i = 0; i < REAL_CELL_MAX; i++)
		{
			// Each pooled cell routes both of its SetUp callbacks to OnIconLongPress.
			FriendScoreRealCell cell = (FriendScoreRealCell)GameObject.Instantiate(this._friendScoreCell);
			cell.SetUp(this.OnIconLongPress, this.OnIconLongPress);

			this._realCells.Add(cell);
			this._listDragArea.CellAdd(cell);
		}

		float selfScrollPos = 0f;
		float headerSize = 250f;
		float footerSize = 150f;
		// The list height is the screen height minus the 250 header and 150 footer, so a 1136-tall
		// screen gives 736.
		float height = (UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize);
		this._listDragArea.DragRect = new Rect(
			-1 * UIRootScreenAdjust.ScreenSize.x / 2f,
			-1 * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize,
			UIRootScreenAdjust.ScreenSize.x,
			height
		);
		// Starts one cell below the drag rect's bottom and spans seven cells (1015 units).
		this._listDragArea.ViewRect = new Rect(
			-1 * UIRootScreenAdjust.ScreenSize.x / 2f,
			-1 * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - (this._listDragArea.CellHeight * 1),
			UIRootScreenAdjust.ScreenSize.x,
			this._listDragArea.CellHeight * 7
		);

		this._listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40);
		this._listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(
			0f,
			-1 * (headerSize + 20) / UIRootScreenAdjust.ScreenSize.y
		);
		this._listDragArea.ScrollBar.SetShow();

		float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
		// The content length is CellHeight times the row count, rounded up by MaxPerLine, so 10
		// cells at 1 per line give 1450 before the footer offset.
		float edgeEnd = this._listDragArea.CellHeight * ((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1) / this._listDragArea.MaxPerLine) +
			(footerSize - UIRootScreenAdjust.ScreenHalfSize.y);
		this._listDragArea.DragObject.edgeStart = edgeStart;
		this._listDragArea.DragObject.edgeEnd = edgeEnd;

		// Resets the list to the top and forces the real cells to redraw their data.
		this._listDragArea.DragObject.Initialize(selfScrollPos);

		this._listDragArea.DragObject.SetDragObjectPosition(selfScrollPos);
		this._listDragArea.DragObject.ForceUpdateRealCell();
	}

	private void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common", "tap", false);
		this._manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}

	/// <summary>
	/// 確認ウィンドウを生成し、表示する。
	/// </summary>
	protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText)
	{
		ConfirmWindow window =  CommonWindowBase.Create<ConfirmWindow>(this.gameObject);

		window.MainText = mainText;
		window.MainTextAlign = ConfirmWindow.Align.CENTER;
		// This button only closes the window, and any follow-up runs through the endAction set by
		// the caller.
		window.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
			delegate(ConfirmWindow close)
			{
				close.Close();
			},
			0f
		);

		window.Open();

		return window;
	}
}
