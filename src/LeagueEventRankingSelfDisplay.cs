/*
 * Shows the league event ranking around the player as a scrolling list. Each rebuild sorts a
 * ranking snapshot by id, builds one virtual cell per entry, and adds a loader cell at either end
 * when more ranks exist beyond the loaded range. Eight pooled real cells are handed to the
 * ListDragArea to draw those virtual cells. Reaching a loader cell enough times asks the player to
 * load the neighbouring id range, and confirming fetches it and rebuilds. The _setting flag keeps
 * rebuilds from overlapping.
 */
using TalsaRa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeagueEventRankingSelfDisplay : QuestDisplayBase
{
	/// <summary>
	/// Number of pooled row objects; the rebuild loop creates eight real cells.
	/// </summary>
	private const int REAL_CELL_MAX = 8;

	private HomeSceneManager _manager;

	private ListDragArea _listDragArea;

	private List<LeagueEventRankingVirtualCell> _virtualCells;

	private List<LeagueEventRankingRealCell> _realCells;

	[SerializeField]
	private LeagueEventRankingRealCell cellPrefab;

	public RankingHimeStatus SelfStatus
	{
		get;
		private set;
	}

	/// <summary>
	/// True while _updateRanking is building the list; UpdateRanking waits on it so two rebuilds
	/// never run at once.
	/// </summary>
	private bool _setting;

	/// <summary>
	/// Picks the scroll position for a non-initial rebuild: true after loading lower ranks (start
	/// at the top), false after loading higher ranks (start at the bottom).
	/// </summary>
	private bool _viewTop = true;

	/// <summary>
	/// Counts calls of OnMinUpdate / OnMaxUpdate since the last rebuild; a confirm window opens
	/// once a count reaches 2, so presetting 1 needs one more call and -1 needs three.
	/// </summary>
	private int _minLoadedCount;

	private int _maxLoadedCount;

	/// <summary>
	/// Id range requested by OnConfirmOk, computed by OnMinUpdate or OnMaxUpdate.
	/// </summary>
	private int _minIdNext;

	private int _maxIdNext;

	private ConfirmWindow _confirmWindow;

	private int _minId;

	public int MinId
	{
		get
		{
			return this._minId;
		}
		// Values below 1 are clamped, so 0 or -5 both store 1.
		set
		{
			if (value < 1)
			{
				this._minId = 1;
			}
			else
			{
				this._minId = value;
			}
		}
	}

	public int MaxId
	{
		get;
		private set;
	}

	/// <summary>
	/// Total number of ranked entries, taken from the self ranking data, or int.MaxValue when that
	/// data is absent.
	/// </summary>
	private int rank_count;

	/// <summary>
	/// Sets up a single-column list with 145-unit rows, kept inactive until OnEnableStart.
	/// </summary>
	protected override void OnQuestStart()
	{
		this._manager = NGUITools.FindInParents<HomeSceneManager>(base.gameObject);
		this._listDragArea = CommonListDragArea.Create(base.gameObject);
		this._listDragArea.CellHeight = 145f;
		this._listDragArea.CellWidth = 580f;
		this._listDragArea.MaxPerLine = 1;
		base.SetActive(false);
	}

	public override void OnUpdate()
	{
	}

	public override void OnEnableStart()
	{
		base.SetActive(true);
		// Resets the range and flags and drops any leftover confirm window before the first build,
		// which reads the self ranking data.
		this.MinId = 1;
		this.MaxId = GameDefine.RANKING_LENGTH;
		this._setting = false;
		this._viewTop = true;
		if (this._confirmWindow != null)
		{
			this._confirmWindow.Close();
			this._confirmWindow = null;
		}
		base.StartCoroutine(this.UpdateRanking(true));
		this._manager.GetHeaderComponent().SetTitleBar(GameDefine.GetLocalString("league_event_ranking_self_title"), HomeHeaderButton.LeftType.BACK, delegate
		{
			this._manager.SwitchLeagueEventTop(1f, HomeSceneManager.DisplayState.MYPAGE_TOP);
		}, HomeHeaderButton.RightType.RANKING_SELF_YESTERDAY, delegate
		{
			QuestAreaInfo activeLeagueEventQuest = DataManager.Instance.GetActiveLeagueEventQuest();
			int inLeagueEventId = (activeLeagueEventQuest != null && activeLeagueEventQuest.leagueEvent != null) ? activeLeagueEventQuest.leagueEvent.leagueEventId : 0;
			// The right header button requests the self ranking with half of RANKING_LENGTH and
			// switches to the yesterday view on success; errors are ignored.
			UchihimeGameService.Instance.GetLeagueEventRankingSelf(inLeagueEventId, GameDefine.RANKING_LENGTH / 2, delegate(LeagueEventRankingSelfDataDto dto)
			{
				this.questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF_YESTERDAY, -1f);
			}, delegate(SgApiErrorInfo obj)
			{
			}, 1);
		});
	}

	/// <summary>
	/// Shows an error window and clears _setting so later UpdateRanking calls are not blocked
	/// forever.
	/// </summary>
	private void ForceQuit()
	{
		ConfirmWindow confirmWindow = this.CreateSimpleConfirmWindowAndOpen(Localization.Get("league_event_ranking_window_error"));
		confirmWindow.endAction = delegate
		{
		};
		this._setting = false;
	}

	public override void OnEnableComplete()
	{
		if (this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetShow();
		}
	}

	public override void OnDisableStart()
	{
		if (this._listDragArea.ScrollBar != null)
		{
			this._listDragArea.ScrollBar.SetHide();
		}
	}

	public override void OnDisableComplete()
	{
		if (this._listDragArea != null)
		{
			this._listDragArea.ListClear();
		}
		base.SetActive(false);
	}

	private IEnumerator UpdateRanking(bool isInit)
	{
		// Polls each frame until a running build finishes, then starts a new one.
		while (this._setting)
		{
			yield return 0;
		}
		base.StartCoroutine(this._updateRanking(isInit));
		yield break;
	}

	private IEnumerator _updateRanking(bool isInit = false)
	{
		this._setting = true;
		this._minLoadedCount = 0;
		this._maxLoadedCount = 0;
		// Self ranking data is read once here for the total count and for writing back the
		// player's entry.
		LeagueEventRankingSelfDataDto self = DataManager.Instance.LeagueEventRankingSelfData;
		List<RankingHimeStatus> list;
		if (isInit)
		{
			LeagueEventRankingSelfDataDto dto = DataManager.Instance.LeagueEventRankingSelfData;
			// Waits frame by frame until the data has arrived.
			while (dto == null)
			{
				yield return 0;
				dto = DataManager.Instance.LeagueEventRankingSelfData;
			}
			if (dto.ranking == null)
			{
				this.ForceQuit();
				yield break;
			}
			// A copy is sorted below, so the DTO's own list keeps its order.
			list = new List<RankingHimeStatus>(dto.ranking);
		}
		else
		{
			LeagueEventRankingDataDto dto2 = DataManager.Instance.LeagueEventRankingData;
			while (dto2 == null)
			{
				yield return 0;
				dto2 = DataManager.Instance.LeagueEventRankingData;
			}
			if (dto2.ranking == null)
			{
				this.ForceQuit();
				yield break;
			}
			list = new List<RankingHimeStatus>(dto2.ranking);
		}
		if (list == null || list.Count <= 0)
		{
			this.ForceQuit();
			yield break;
		}
		// Ascending id order makes the first and last entries the loaded range bounds.
		list.Sort((RankingHimeStatus a, RankingHimeStatus b) => a.id - b.id);
		this.MinId = list[0].id;
		this.MaxId = list[list.Count - 1].id;
		base.SetActive(true);
		ulong openId = DataManager.GetOpenId();
		int selfIndex = 0;
		// If the player is not in the list, selfIndex stays 0 and SelfStatus keeps its previous
		// value.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].openId == openId)
			{
				selfIndex = i;
				this.SelfStatus = list[i];
				break;
			}
		}
		// Replaces the player's entry in the self ranking data with the entry from the list just
		// loaded.
		if (this.SelfStatus != null && self != null && self.ranking != null)
		{
			for (int i = 0; i < self.ranking.Count; i++)
			{
				if (self.ranking[i].openId == openId)
				{
					self.ranking[i] = this.SelfStatus;
					break;
				}
			}
		}
		this._virtualCells = new List<LeagueEventRankingVirtualCell>();
		for (int i = 0; i < list.Count; i++)
		{
			bool isPlayer = openId == list[i].openId;
			LeagueEventRankingVirtualCell cell = new LeagueEventRankingVirtualCell(new HimeWork(list[i].status), list[i].openId, list[i].userName, list[i].rank, list[i].point, list[i].lv, list[i].followState, isPlayer);
			cell.Index = i;
			this._virtualCells.Add(cell);
		}
		int min = 1;
		// Ids above 1 exist only when MinId > 1; the loader cell gets Index -1 so sorting puts it
		// first.
		bool addmin = min < this.MinId;
		if (addmin)
		{
			LeagueEventRankingVirtualCell firstCell = new LeagueEventRankingVirtualCell();
			firstCell.Index = -1;
			firstCell.SetLoadListAction(new Action(this.OnMinUpdate));
			this._virtualCells.Add(firstCell);
		}
		this.rank_count = ((self != null) ? self.count : 2147483647);
		// With no self data rank_count is int.MaxValue, so a bottom loader cell is added unless
		// MaxId equals it.
		bool addmax = this.rank_count > this.MaxId;
		if (addmax)
		{
			LeagueEventRankingVirtualCell lastCell = new LeagueEventRankingVirtualCell();
			lastCell.Index = list.Count;
			lastCell.SetLoadListAction(new Action(this.OnMaxUpdate));
			this._virtualCells.Add(lastCell);
		}
		// Orders the loader cells to the ends: -1 first, list.Count last.
		this._virtualCells.Sort((LeagueEventRankingVirtualCell a, LeagueEventRankingVirtualCell b) => a.Index - b.Index);
		this._listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
		List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
		foreach (LeagueEventRankingVirtualCell cell2 in this._virtualCells)
		{
			inputCells.Add(cell2);
		}
		this._listDragArea.SetVirtualCellList(inputCells);
		this._realCells = new List<LeagueEventRankingRealCell>();
		// The drag area reuses these eight real cells for whichever virtual cells are in view.
		for (int i = 0; i < 8; i++)
		{
			LeagueEventRankingRealCell realCell = (LeagueEventRankingRealCell)UnityEngine.Object.Instantiate(this.cellPrefab);
			realCell.SetUp(new Action<PrincessIconController>(this.OnIconLongPress), new Action<PrincessIconController>(this.OnIconLongPress));
			this._realCells.Add(realCell);
			this._listDragArea.CellAdd(realCell);
		}
		float selfScrollPos = 0f;
		if (isInit)
		{
			// When the player is within the first six rows the view starts at the top; otherwise
			// one more top loader call opens the load prompt.
			if (selfIndex > 5)
			{
				if (addmin)
				{
					this._minLoadedCount = 1;
				}
			}
			else
			{
				selfIndex = 0;
			}
			// Likewise primes the bottom loader when the player is not within the last five rows.
			if (selfIndex < list.Count - 5 && addmax)
			{
				this._maxLoadedCount = 1;
			}
			if (list.Count < GameDefine.RANKING_LENGTH / 2)
			{
				selfScrollPos = 0f;
			}
			else
			{
				// For example selfIndex 9 of 50 entries gives (9+1)/50 = 0.2.
				selfScrollPos = Mathf.Clamp01((float)(selfIndex + 1) / (float)list.Count);
			}
			if (list.Count > this._listDragArea.onePageRowCount && (float)selfIndex > (float)this._listDragArea.onePageRowCount * 0.5f)
			{
				// Centres the player row: with a 6-row page, selfIndex 20 and 50 entries, (20 - 3)
				// / (50 - 6) ≈ 0.386.
				selfScrollPos = 1f * ((float)selfIndex - (float)this._listDragArea.onePageRowCount * 0.5f) / (float)(list.Count - this._listDragArea.onePageRowCount);
			}
		}
		else if (this._viewTop)
		{
			// After loading lower ranks the view starts at the top, just past the loader cell when
			// one exists, and the bottom loader is primed.
			this._minLoadedCount = 0;
			this._maxLoadedCount = 1;
			selfScrollPos = Mathf.Clamp01((!addmin) ? 0f : (1f / (float)GameDefine.RANKING_LENGTH));
		}
		else
		{
			// After loading higher ranks the view starts near the bottom; the bottom count starts
			// at -1 so that loader needs three calls before prompting.
			this._minLoadedCount = 1;
			this._maxLoadedCount = -1;
			selfScrollPos = Mathf.Clamp01((!addmax) ? 1f : ((float)(GameDefine.RANKING_LENGTH - 1) / (float)GameDefine.RANKING_LENGTH));
		}
		float headerSize = 250f;
		float footerSize = 150f;
		// The drag area is the screen minus header and footer; a 1136-high screen gives 1136 - 250
		// - 150 = 736.
		float height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
		this._listDragArea.DragRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
		// View rect starts one row below the footer edge and spans seven rows.
		this._listDragArea.ViewRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - this._listDragArea.CellHeight * 1f, UIRootScreenAdjust.ScreenSize.x, this._listDragArea.CellHeight * 7f);
		this._listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40f);
		this._listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0f, -(headerSize + 20f) / UIRootScreenAdjust.ScreenSize.y);
		this._listDragArea.ScrollBar.SetShow();
		float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
		// Rows are the ceiling of cell count over MaxPerLine; with one per line, 52 cells give 52
		// × 145 plus the footer offset.
		float edgeEnd = this._listDragArea.CellHeight * (float)((this._listDragArea.GetCellList().Count + this._listDragArea.MaxPerLine - 1) / this._listDragArea.MaxPerLine) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);
		this._listDragArea.DragObject.edgeStart = edgeStart;
		this._listDragArea.DragObject.edgeEnd = edgeEnd;
		// Both calls apply the same fraction so the first drawn frame is already at the chosen
		// row.
		this._listDragArea.DragObject.Initialize(selfScrollPos);
		this._listDragArea.DragObject.SetDragObjectPosition(selfScrollPos);
		this._listDragArea.DragObject.ForceUpdateRealCell();
		this._setting = false;
		yield break;
	}

	private void OnConfirmClose(ConfirmWindow w)
	{
		SoundManager.PlaySE("Common", "back", false);
		w.Close();
	}

	private void OnConfirmOk(ConfirmWindow w)
	{
		SoundManager.PlaySE("Common", "tap", false);
		QuestAreaInfo activeLeagueEventQuest = DataManager.Instance.GetActiveLeagueEventQuest();
		int inLeagueEventId = (activeLeagueEventQuest != null && activeLeagueEventQuest.leagueEvent != null) ? activeLeagueEventQuest.leagueEvent.leagueEventId : 0;
		// Fetches the chosen id range; on success the list is cleared and rebuilt from the ranking
		// data, not the self data. The window closes at once without waiting for the reply.
		UchihimeGameService.Instance.GetLeagueEventRanking(inLeagueEventId, this._minIdNext, this._maxIdNext, delegate(LeagueEventRankingDataDto dto)
		{
			this._listDragArea.ListClear();
			base.StartCoroutine(this.UpdateRanking(false));
		}, delegate(SgApiErrorInfo error)
		{
		}, 0);
		w.Close();
	}

	private void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common", "tap", false);
		this._manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}

	private void OnMinUpdate()
	{
		// A prompt opens only when the count reaches 2 and no window is held in _confirmWindow.
		this._minLoadedCount++;
		if (this._minLoadedCount >= 2 && this._confirmWindow == null)
		{
			this._viewTop = false;
			// Takes the RANKING_LENGTH ids above MinId: with a length of 100 and MinId 201 the
			// range is 101 to 201. The upper bound is raised to at least half the length, so MinId
			// 30 gives 1 to 50.
			this._minIdNext = Mathf.Max(this.MinId - GameDefine.RANKING_LENGTH, 1);
			this._maxIdNext = Mathf.Min(this.MinId, this.rank_count);
			if (this._maxIdNext < GameDefine.RANKING_LENGTH / 2)
			{
				this._maxIdNext = GameDefine.RANKING_LENGTH / 2;
			}
			this._confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
			this._confirmWindow.MainText = GameDefine.GetLocalString("league_event_ranking_confirm_load_next");
			this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, new Action<ConfirmWindow>(this.OnConfirmClose), 0f);
			this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, new Action<ConfirmWindow>(this.OnConfirmOk), 0f);
			this._confirmWindow.Open();
		}
	}

	private void OnMaxUpdate()
	{
		this._maxLoadedCount++;
		if (this._maxLoadedCount >= 2 && this._confirmWindow == null)
		{
			this._viewTop = true;
			// Takes up to RANKING_LENGTH ids from MaxId on; if fewer than half the length remain,
			// the start is pulled back: with length 100, MaxId 180 and 200 ranks the range becomes
			// 150 to 200.
			this._minIdNext = Mathf.Max(this.MaxId, 1);
			this._maxIdNext = Mathf.Min(this._minIdNext + GameDefine.RANKING_LENGTH, this.rank_count);
			if (this.rank_count - this._minIdNext < GameDefine.RANKING_LENGTH / 2)
			{
				this._minIdNext = this._maxIdNext - GameDefine.RANKING_LENGTH / 2;
			}
			this._confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
			this._confirmWindow.MainText = GameDefine.GetLocalString("league_event_ranking_confirm_load_next");
			this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, new Action<ConfirmWindow>(this.OnConfirmClose), 0f);
			this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, new Action<ConfirmWindow>(this.OnConfirmOk), 0f);
			this._confirmWindow.Open();
		}
	}

	/// <summary>
	/// Opens a centred message window whose single button closes it.
	/// </summary>
	protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText)
	{
		ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
		confirmWindow.MainText = mainText;
		confirmWindow.MainTextAlign = ConfirmWindow.Align.CENTER;
		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow close)
		{
			close.Close();
		}, 0f);
		confirmWindow.Open();
		return confirmWindow;
	}
}
