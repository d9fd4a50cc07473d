/*
 * Shows the league event ranking as a scrolling list that reuses a few row objects, and loads
 * further pages of ranks on request. Enabling the display starts a rebuild coroutine. It waits for
 * cached ranking data, sorts the rows by id and adds marker rows at either end when more ranks
 * exist beyond the loaded range. When a marker scrolls into view, the row calls OnMinUpdate or
 * OnMaxUpdate, which asks the player to confirm. After confirming, OnConfirmOk fetches the new id
 * range and restarts the rebuild. The _setting flag keeps two rebuilds from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using TalsaRa;

public class LeagueEventRankingDisplay : QuestDisplayBase
{
	private const int REAL_CELL_MAX = 8;
	private HomeSceneManager                 _manager;
	private ListDragArea                     _listDragArea;
	private List<LeagueEventRankingVirtualCell> _virtualCells;
	private List<LeagueEventRankingRealCell>    _realCells;
	[SerializeField]
	private LeagueEventRankingRealCell       cellPrefab;
	private bool                             _setting;
	
	/// <summary>
	/// How many times each end marker has been shown. The load prompt opens once a counter reaches
	/// 2.
	/// </summary>
	private int _minLoadedCount = 0;
	private int _maxLoadedCount = 0;
	/// <summary>
	/// Id range for the next page. OnMinUpdate or OnMaxUpdate compute it, and OnConfirmOk uses it
	/// once the player confirms.
	/// </summary>
	private int _minIdNext = 0;
	private int _maxIdNext = 0;
	/// <summary>
	/// The pending load prompt. While it is set, the end markers cannot open another one.
	/// </summary>
	ConfirmWindow _confirmWindow = null;
	
	public int MinId
	{ get { return _minId; } 
		set {
			// Values below 1 are stored as 1, so 0 or -5 both become 1.
			if(value < 1)
			{
				_minId = 1;
			}else{
				_minId = value;
			}
		}
	}
	private int _minId;
	public int MaxId
	{ get; private set; }

	/// <summary>
	/// Chooses where the next rebuild scrolls to: the top when true, the bottom when false.
	/// </summary>
	private bool _viewTop = true;
	/// <summary>
	/// Total rank count from the self-ranking data, or Int32.MaxValue when that data is absent. It
	/// is the upper bound for the next page.
	/// </summary>
	private int rank_count = 0;

	protected override void OnQuestStart()
	{
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

		_listDragArea = CommonListDragArea.Create(gameObject);
		_listDragArea.CellHeight  = 145f;
		_listDragArea.CellWidth   = 580f;
		_listDragArea.MaxPerLine  = 1;

		SetActive(false);
	}

	public override void OnUpdate()
	{

	}

	public override void OnEnableStart()
	{
		SetActive(true);
		MinId = 1;
		MaxId = GameDefine.RANKING_LENGTH;
		_setting = false;
		_viewTop = true;
		// Closes any prompt still open from an earlier visit, so the markers can prompt again.
		if(_confirmWindow != null)
		{
			_confirmWindow.Close();
			_confirmWindow = null;
		}

		StartCoroutine(UpdateRanking());
		
		_manager.GetHeaderComponent().SetTitleBar(GameDefine.GetLocalString("league_event_ranking_title"),
		                                          HomeHeaderButton.LeftType.BACK, ()=>
		 {
			_manager.SwitchLeagueEventTop(1f, HomeSceneManager.DisplayState.MYPAGE_TOP);
		 }
		 	, HomeHeaderButton.RightType.RANKING_SELF, () =>
		 {
			QuestAreaInfo activeQuest = DataManager.Instance.GetActiveLeagueEventQuest();
			// Falls back to event id 0 when no league event quest is active.
			int leagueEventId         = (activeQuest != null && activeQuest.leagueEvent != null) ? activeQuest.leagueEvent.leagueEventId : 0;
			UchihimeGameService.Instance.GetLeagueEventRankingSelf(
				leagueEventId,
				GameDefine.RANKING_LENGTH/2,
				(LeagueEventRankingSelfDataDto dto) =>
				{
					_manager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF, -1f);
				},
				(SgApiErrorInfo error)=>
				{
					
				}
			);
		 });
	}
	
	private void ForceQuit()
	{
		ConfirmWindow confirmWindow = CreateSimpleConfirmWindowAndOpen(Localization.Get("league_event_ranking_window_error"));
		confirmWindow.endAction = 
			() =>
			{
				return;
			};		
		// Clearing the flag lets a later UpdateRanking start instead of waiting forever.
		_setting = false;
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
		if (_listDragArea != null)
		{
			_listDragArea.ListClear();
		}
		if(_confirmWindow != null)
		{
			_confirmWindow.Close();
			_confirmWindow = null;
		}
		SetActive(false);
	}



	/// <summary>
	/// Waits one frame at a time until any rebuild in progress finishes, then starts a new one.
	/// </summary>
	private IEnumerator UpdateRanking()
	{
		while (_setting == true)
		{
			yield return 0;
		}
		StartCoroutine(_updateRanking());

	}
	private IEnumerator _updateRanking()
	{
		_setting = true;
		_minLoadedCount = 0;
		_maxLoadedCount = 0;

		LeagueEventRankingDataDto dto = DataManager.Instance.LeagueEventRankingData;
		// Polls every frame until the ranking data is cached, so this waits with no time limit.
		while(dto == null)
		{
			yield return 0;
			dto = DataManager.Instance.LeagueEventRankingData;
		}
		if(dto.ranking == null)
		{
			ForceQuit();
			yield break;
		}
		
		List<RankingHimeStatus> rankingList = new List<RankingHimeStatus>(dto.ranking);
		if(rankingList == null || rankingList.Count <= 0)
		{
			ForceQuit();
			yield break;
		}

		// Orders the rows by id, so that the first and last entries give the loaded range.
		rankingList.Sort(
			(RankingHimeStatus a,RankingHimeStatus b) => 
			{
				return a.id - b.id;
			}
		);
		MinId = rankingList[0].id;
		MaxId = rankingList[rankingList.Count - 1].id;

		SetActive(true);
			
		ulong openId = DataManager.GetOpenId();
		RankingHimeStatus SelfStatus = null;
		LeagueEventRankingSelfDataDto self = DataManager.Instance.LeagueEventRankingSelfData;
		// 自分をさがせ
		for(int i = 0; i < rankingList.Count; i++)
		{
			if(rankingList[i].openId == openId)
			{
				SelfStatus = rankingList[i];
				break;
			}
		}
		// Replaces the player's entry in the cached self-ranking list with the one from this
		// ranking page.
		if(SelfStatus != null && self != null && self.ranking != null)
		{
			for(int i = 0; i < self.ranking.Count; i++)
			{
				if(self.ranking[i].openId == openId)
				{
					self.ranking[i] = SelfStatus;
					break;
				}
			}
		}

		// 仮想リストの作成
		yield return null;
		_virtualCells = new List<LeagueEventRankingVirtualCell>();
		for(int i = 0; i < rankingList.Count; i++)
		{
			bool isPlayer = (openId == rankingList[i].openId);
			LeagueEventRankingVirtualCell cell = new LeagueEventRankingVirtualCell(
				new HimeWork(rankingList[i].status), 
				rankingList[i].openId,
				rankingList[i].userName, 
				rankingList[i].rank,
				rankingList[i].point,
				rankingList[i].lv,
				rankingList[i].followState,
				isPlayer);
			// The index matches the sorted position. The end markers use -1 and Count so that the
			// later sort puts them at either end.
			cell.Index = i;
			_virtualCells.Add(cell);
		}

		
		// 下限用リクエスト
		int min     = 1;
		// A top marker is added only when the page does not start at id 1. Example: MinId 101 adds
		// one, MinId 1 does not.
		bool addmin = min < MinId;
		if (addmin)
		{
			LeagueEventRankingVirtualCell firstCell = new LeagueEventRankingVirtualCell();
			firstCell.Index = -1;
			firstCell.SetLoadListAction( OnMinUpdate );
			_virtualCells.Add (firstCell);
		}
		
		// 上限用リクエスト
		rank_count    = (self != null)? self.count : System.Int32.MaxValue;
		// With no self-ranking data, rank_count is Int32.MaxValue, so the bottom marker is always
		// added.
		bool addmax   = rank_count > MaxId;
		if (addmax)
		{
			LeagueEventRankingVirtualCell lastCell = new LeagueEventRankingVirtualCell();
			lastCell.Index = rankingList.Count;
			lastCell.SetLoadListAction( OnMaxUpdate );
			_virtualCells.Add(lastCell);
		}
		
		// Moves the markers to the ends: the top one to the first position and the bottom one to
		// the last.
		_virtualCells.Sort(
			(LeagueEventRankingVirtualCell a,LeagueEventRankingVirtualCell b) => 
			{
				return a.Index - b.Index;
			}
			);		


		_listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;
		
		List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
		foreach (LeagueEventRankingVirtualCell cell in _virtualCells)
		{
			inputCells.Add(cell);
		}
		
		_listDragArea.SetVirtualCellList(inputCells);
		
		_realCells = new List<LeagueEventRankingRealCell>();
		// Only REAL_CELL_MAX row objects are created. The list area reuses them for every virtual
		// row.
		for (int i = 0; i < REAL_CELL_MAX; i++)
		{
			LeagueEventRankingRealCell realCell = (LeagueEventRankingRealCell)GameObject.Instantiate(cellPrefab);
			realCell.SetUp(OnIconLongPress, OnIconLongPress); 
			_realCells.Add(realCell);
			_listDragArea.CellAdd(realCell);
		}
		
		float pos;
		// The counters start so that the far-end marker prompts on its first appearance, while the
		// near-end marker needs two. With a top marker, the start position is one row down, at
		// 1/RANKING_LENGTH.
		if(_viewTop)
		{
			_minLoadedCount = 0;
			_maxLoadedCount = 1;
			pos = Mathf.Clamp01(addmin ? (1.0f / GameDefine.RANKING_LENGTH) : 0.0f);
		}else{
			_minLoadedCount = 1;
			_maxLoadedCount = -1;
			pos = Mathf.Clamp01(addmax ? ((GameDefine.RANKING_LENGTH - 1.0f) / GameDefine.RANKING_LENGTH) : 1.0f);
		}
		
		float headerSize = 250.0f;
		float footerSize = 150f;
		
		// The visible height excludes the fixed header and footer. Example: on a 1136-high screen,
		// 1136 - 250 - 150 = 736.
		float   height    = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
		
		_listDragArea.DragRect = new Rect(-1f * (UIRootScreenAdjust.ScreenSize.x / 2.0f), -1f * (UIRootScreenAdjust.ScreenSize.y / 2.0f) + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
		// The view starts one cell below the drag area and is REAL_CELL_MAX - 1 cells tall. This
		// lets a recycled row be placed just outside the visible part.
		_listDragArea.ViewRect = new Rect(-1f * (UIRootScreenAdjust.ScreenSize.x / 2.0f), -1f * (UIRootScreenAdjust.ScreenSize.y / 2.0f) + footerSize - _listDragArea.CellHeight * 1, UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * (REAL_CELL_MAX - 1));    
		
		_listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40.0f);
		_listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0, - (headerSize + 20.0f) / UIRootScreenAdjust.ScreenSize.y);
		_listDragArea.ScrollBar.SetShow();
		

		float edgeStart = (UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65.0f);//トップ行にかぶらないように調整
		
		// The row count is rounded up by MaxPerLine. With MaxPerLine 1, 12 cells give 12 × 145 =
		// 1740 before the footer offset.
		float edgeEnd   = (_listDragArea.CellHeight*((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1)/ _listDragArea.MaxPerLine)) + (footerSize - UIRootScreenAdjust.ScreenHalfSize.y);//最後の行にかぶらないように調整
		
		_listDragArea.DragObject.edgeStart = edgeStart;
		_listDragArea.DragObject.edgeEnd   = edgeEnd;
		// The edges must be set before Initialize and the position set, so the clamping uses this
		// page's bounds.
		_listDragArea.DragObject.Initialize(pos);
		_listDragArea.DragObject.SetDragObjectPosition(pos); 
		_listDragArea.DragObject.ForceUpdateRealCell();
		
		_setting = false;
	}
	private void OnConfirmClose(ConfirmWindow w)
	{
		SoundManager.PlaySE("Common","back", false);
		w.Close();
		// Clearing the field lets the end markers open a new prompt.
		_confirmWindow = null;
	}
	private void OnConfirmOk(ConfirmWindow w)
	{
		SoundManager.PlaySE("Common","tap", false);

		QuestAreaInfo activeQuest = DataManager.Instance.GetActiveLeagueEventQuest();
		int leagueEventId         = (activeQuest != null && activeQuest.leagueEvent != null) ? activeQuest.leagueEvent.leagueEventId : 0;
		UchihimeGameService.Instance.GetLeagueEventRanking(
			leagueEventId,
			_minIdNext,
			_maxIdNext,
			(LeagueEventRankingDataDto dto) =>
			{
				// The new range is applied only on success. A failed request leaves MinId and
				// MaxId unchanged.
				MinId = _minIdNext;
				MaxId = _maxIdNext;
				
				// Clears the old rows before the rebuild, which creates a fresh set of row
				// objects.
				_listDragArea.ListClear();
				StartCoroutine(UpdateRanking());
			},
			(SgApiErrorInfo error)=>
			{
				
			}
		);
		w.Close();
	}

	private void OnIconLongPress(PrincessIconController icon)
	{
		SoundManager.PlaySE("Common","tap", false);
		_manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
	}

	/// <summary>
	/// Called each time the top marker row is shown. When it opens the prompt, _viewTop is set to
	/// false, so the earlier page opens at its bottom.
	/// </summary>
	private void OnMinUpdate()
	{
		_minLoadedCount++;
		if(_minLoadedCount >= 2 && _confirmWindow == null)
		{
			_viewTop = false;
			// Example with a RANKING_LENGTH of 100: MinId 151 gives a next range of 51 to 151, and
			// MinId 51 gives 1 to 101.
			_minIdNext = Mathf.Max(MinId - GameDefine.RANKING_LENGTH, 1);
			_maxIdNext = Mathf.Min((_minIdNext + GameDefine.RANKING_LENGTH), rank_count);
			_confirmWindow = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			_confirmWindow.MainText     = GameDefine.GetLocalString("league_event_ranking_confirm_load_next");
			_confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			_confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnConfirmOk);
			_confirmWindow.Open();
		}
	}
	/// <summary>
	/// Called each time the bottom marker is shown. The next page starts RANKING_LENGTH past MinId,
	/// is capped at rank_count and opens at its top.
	/// </summary>
	private void OnMaxUpdate()
	{
		_maxLoadedCount++;
		if(_maxLoadedCount >= 2 && _confirmWindow == null)
		{
			_viewTop = true;
			_minIdNext = Mathf.Max(MinId + GameDefine.RANKING_LENGTH, 1);
			_maxIdNext = Mathf.Min((_minIdNext + GameDefine.RANKING_LENGTH), rank_count);
			_confirmWindow = CommonWindowBase.Create<ConfirmWindow>(gameObject);
			_confirmWindow.MainText     = GameDefine.GetLocalString("league_event_ranking_confirm_load_next");
			_confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
			_confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnConfirmOk);
			_confirmWindow.Open();
		}
	}
	
	
	/// <summary>
	/// Opens a centred message with one close button. The caller can also attach an endAction.
	/// </summary>
	protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText)
	{
		ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(gameObject);
		
		window.MainText = mainText; 
		window.MainTextAlign = ConfirmWindow.Align.CENTER;
		window.AddButtonData(
			ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
			(ConfirmWindow close) =>
			{
				close.Close();
			}
			);
		window.Open();
		return window;
	}	
	

	
}
