/*
 * Shows one page of a ranking in a virtual scrolling list: ranking rows from DataManager become
 * RankingVirtualCell entries, drawn by a pool of REAL_CELL_MAX reusable RankingRealCell objects.
 * When rows exist before or after the loaded id range, marker cells at the ends call OnMinUpdate
 * or OnMaxUpdate through their load action, and once enough calls arrive a confirm window offers
 * the adjacent page. Accepting requests that id range from the server, then clears the list and
 * rebuilds it. _setting marks a rebuild in progress so rebuilds never overlap, and _viewTop
 * decides whether the rebuilt list opens at its top or bottom. OnQuestStart must run first to
 * create the drag area.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using TalsaRa;

public class QuestRankingDisplay : QuestDisplayBase {

    // 一度にロードする最大数
    const int REAL_CELL_MAX = 8;
    private HomeSceneManager _manager;
    private TalsaRa.ListDragArea _listDragArea;
    private List<RankingVirtualCell> _virtualCells;
    private List<RankingRealCell> _realCells;
    [SerializeField]
    private RankingRealCell cellPrefab;
    //仮置き方式なので,リスト更新中は触ると管理が破綻するので,主要な機能を止めます
    private bool _setting = false;
    //上下の更新数
    private int _minLoadedCount;
    private int _maxLoadedCount;
    private int _minIdNext;
    private int _maxIdNext;
    private bool _viewTop = true;
    private ConfirmWindow _confirmWindow;
    private int _minId;
    /// <summary>
    /// Values below 1 are stored as 1, so ranking ids always start at 1 or later.
    /// </summary>
    public int MinId
    {
        get
        {
            return _minId;
        }
        set
        {
            if (value < 1)
            {
                _minId = 1;
                return;
            }
            _minId = value;
        }
    }

    public int MaxId 
    {
        get;
        private set;
    }

    /// <summary>
    /// Total ranking size from the self data, or int.MaxValue when that is missing; caps the next
    /// page range.
    /// </summary>
    private int rank_count;

	protected override void OnQuestStart ()
	{
		this._manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
        _listDragArea = CommonListDragArea.Create(this.gameObject);
        _listDragArea.CellHeight = 145.0f;
        _listDragArea.CellWidth = 580.0f;
        _listDragArea.MaxPerLine = 1;
        
        SetActive(false);
    }

	public override void OnUpdate () {
    }

	/// <summary>
	/// Resets to the first page and opens at the top before the rebuild starts.
	/// </summary>
	public override void OnEnableStart ()
	{
		this.SetActive (true);
        MinId = 1;
        MaxId = GameDefine.RANKING_LENGTH;
        _setting = false;
        _viewTop = true;
        if (_confirmWindow != null)
        {
            _confirmWindow.Close();
            _confirmWindow = null;
        }
        StartCoroutine(this.UpdateRanking(true));
        
        var selfDto = DataManager.GetRankingSelfData();
        // The right header button is enabled only when the player's own ranking data exists.
        var rightVal = (selfDto != null && selfDto.ranking != null) ? HomeHeaderButton.RightType.RANKING_SELF : HomeHeaderButton.RightType.RANKING_SELF_DISABLE;
        this._manager.GetHeaderComponent().SetTitleBar(GameDefine.GetLocalString("quest_ranking_title"), HomeHeaderButton.LeftType.BACK,() =>{ _manager.SwitchRankingTop(1.0f , HomeSceneManager.DisplayState.QUEST_AREA , false); } , rightVal , () => {
            var rankQuest = DataManager.GetActiveRankingQuest();
            int rankingId = (rankQuest != null && rankQuest.ranking != null) ? rankQuest.ranking.rankingId : 0;

            // 自分のランキング情報を取得します.
            UchihimeGameService.Instance.GetRankingSelf(rankingId, GameDefine.RANKING_LENGTH / 2, (RankingSelfDataDto dto) => {
                this._manager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_RANKING_SELF, -1f);
            } , (SgApiErrorInfo error) => {
            });
        });
    }

    /// <summary>
    /// Shows an error window that returns to the ranking top when closed; _setting is cleared here
    /// because the rebuild exits early.
    /// </summary>
    private void ForceQuit()
    {
        var w = CreateSimpleConfirmWindowAndOpen(Localize.Get("ranking_window_error"));
        w.endAction = () =>
        {
            _manager.SwitchRankingTop(1.0f, HomeSceneManager.DisplayState.QUEST_AREA, false);
        };
        _setting = false;
        return;
    }
	public override void OnEnableComplete ()
	{
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetShow();
        }
    }

    public override void OnDisableStart ()
	{
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetHide();
        }
    }

	/// <summary>
	/// Clears the list and closes any pending page confirm window so nothing stays open after the
	/// view is hidden.
	/// </summary>
	public override void OnDisableComplete ()
	{
        if (_listDragArea != null)
        {
            _listDragArea.ListClear();
        }

        if (_confirmWindow != null)
        {
            _confirmWindow.Close();
            _confirmWindow = null;
        }

        this.SetActive (false);
	}

	public void ShowSortWindow()
	{
		var window = SortWindow.CreateSortWindow (this.gameObject, SortWindowObject.WindowType.FRIEND);
		window.Open ();
	}



    /// <summary>
    /// Waits one frame per loop while a rebuild runs, then starts the rebuild as its own coroutine,
    /// so this routine ends before the rebuild does.
    /// </summary>
    public IEnumerator UpdateRanking(bool isInit)
    {
        //更新中に更にを受け付けないように.呼び出しがあったら,終わってから考える
        while(_setting){
            yield return 0;
        }
        StartCoroutine(_updateRanking(isInit));
    }

    private IEnumerator _updateRanking(bool isInit = false)
    {
        _setting = true;
        _minLoadedCount = 0;
        _maxLoadedCount = 0;
        var dto = DataManager.GetRankingData();
        //リストがnullでない事を保証する
        while (dto == null)
        {
            yield return 0;
            dto = DataManager.GetRankingData();
        }
        List<RankingHimeStatus> dtoList = new List<RankingHimeStatus>(dto.ranking);

        if (dtoList == null || dtoList.Count <= 0)
        {
            ForceQuit();
            yield break;
        }

        //ミリ秒かかるので,sort時間短縮のため,Range取っておく
        dtoList.Sort((a , b) => { return a.id - b.id;});
        MinId = dtoList[0].id;
        MaxId = dtoList[dtoList.Count - 1].id;

        //除外処理(解放ポイントに満たない場合は除外)
        var unlockPoint = DataManager.GetRankingUnlockPoint();
        // Rows with no status or with points below the unlock point are not shown.
        dtoList.RemoveAll(obj => obj == null || obj.status == null || unlockPoint > obj.point);

        SetActive(true);

        ulong openId = DataManager.GetOpenId();
        RankingHimeStatus SelfStatus = null;
        var self = DataManager.GetRankingSelfData();
        // Copies the player's row from this page into the self ranking list so the self view shows
        // the same values.
        for (int i = 0; i < dtoList.Count; i++)
        {
            if (dtoList[i].openId == openId)
            {
                SelfStatus = dtoList[i];
                break;
            }
        }
        if (SelfStatus != null && self != null && self.ranking != null)
        {
            for (int i = 0; i < self.ranking.Count; i++)
            {
                if (self.ranking[i].openId == openId)
                {
                    self.ranking[i] = SelfStatus;
                    break;
                }
            }
        }

        // Virtual cells take indexes 0 to n-1 in id order.
        _virtualCells = new List<RankingVirtualCell>();
        {
            yield return null;
            _virtualCells = new List<RankingVirtualCell>();

            for (int i = 0; i < dtoList.Count; i++)
            {
                bool isPlayer = (openId == dtoList[i].openId);
                var cell = new RankingVirtualCell(new HimeWork(dtoList[i].status), dtoList[i].openId, dtoList[i].userName, dtoList[i].rank, dtoList[i].point , dtoList[i].followState , isPlayer);
                cell.Index = i;
                _virtualCells.Add(cell);
            }
        }

        //次と前のチェックを入れる
        int min = 1;
        // A top marker with Index -1 is added only when the page starts after id 1, e.g. MinId 51.
        bool addmin = min < MinId;
        if (addmin)
        {
            var firstCell = new RankingVirtualCell();
            firstCell.Index = -1;
            firstCell.SetLoadListAction(OnMinUpdate);
            _virtualCells.Add(firstCell);
        }

        //上限不定のためintの最大値を指定
        this.rank_count = (self != null) ? self.count : int.MaxValue;
        bool addmax = rank_count > MaxId;
        if (addmax)
        {
            var lastCell = new RankingVirtualCell();
            lastCell.Index = dtoList.Count;
            lastCell.SetLoadListAction(OnMaxUpdate);
            _virtualCells.Add(lastCell);
        }

        // Sorting by Index puts the top marker first and the bottom marker last.
        _virtualCells.Sort((a, b) => { return a.Index - b.Index; });
        
        {
            _listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;

            //Listを登録(仮置きのセルを渡す)
            var inputCells = new List<ListVirtualCellBase>();
            foreach (var cell in _virtualCells)
            {
                inputCells.Add(cell);
            }

            _listDragArea.SetVirtualCellList(inputCells);
        }

        // A new pool of real cells is made on every rebuild; the list reuses them for whichever
        // virtual cells are in view.
        _realCells = new List<RankingRealCell>();
        for (int i = 0; i < REAL_CELL_MAX; i++)
        {
            var realCell = (RankingRealCell)GameObject.Instantiate(this.cellPrefab);
            realCell.SetUp(this.OnIconLongPress, this.OnIconLongPress);
            _realCells.Add(realCell);
            _listDragArea.CellAdd(realCell);
        }

        //下から更新だったら,上から下はONことにしておく(0になったと判定)
        float pos;
        // From the top, the bottom marker counter starts at 1 so one more call opens the next
        // page, while the top marker needs two; the start position skips the marker, e.g. 1/100 =
        // 0.01 if RANKING_LENGTH were 100.
        if (_viewTop)
        {
            _minLoadedCount = 0;
            _maxLoadedCount = 1;
            pos = Mathf.Clamp01(((addmin) ? 1.0f / GameDefine.RANKING_LENGTH : 0.0f));
        }
        else
        {
            _minLoadedCount = 1;
            _maxLoadedCount = 0;
            // From the bottom the counters swap, and the position sits just before the bottom
            // marker, e.g. 99/100 = 0.99, or at 1.0 when there is none.
            pos = Mathf.Clamp01((addmax) ? (GameDefine.RANKING_LENGTH - 1.0f) / GameDefine.RANKING_LENGTH : 1.0f);
        }
        
        // The drag area covers the screen between a 250 header and a 150 footer.
        var headerSize = 250.0f;
        var footerSize = 150.0f;
        var height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;

        _listDragArea.DragRect = new Rect(-1 * UIRootScreenAdjust.ScreenSize.x / 2.0f, -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f + footerSize, UIRootScreenAdjust.ScreenSize.x, height);
        // The view area starts one cell height below the drag area and spans 7 cells.
        _listDragArea.ViewRect = new Rect(-1 * UIRootScreenAdjust.ScreenSize.x / 2.0f, -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f + footerSize - _listDragArea.CellHeight * 1, UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * 7);
        _listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40.0f);
        //スクロールの位置を画面上から...
        _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0.0f, -(headerSize + 20.0f) / UIRootScreenAdjust.ScreenSize.y);
        _listDragArea.ScrollBar.SetShow();

        //計算が便利なように基準の上下を計算
        float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65.0f;
        // edgeEnd is the list height (cell count rounded up to whole lines of MaxPerLine, times
        // cell height) plus the footer, minus half the screen; e.g. 12 cells give 12 × 145 + 150 −
        // half height.
        float edgeEnd = ((float)_listDragArea.CellHeight * (((_listDragArea.GetCellList().Count + (_listDragArea.MaxPerLine - 1)) / _listDragArea.MaxPerLine))) + footerSize - UIRootScreenAdjust.ScreenHalfSize.y;

        _listDragArea.DragObject.edgeStart = edgeStart;
        _listDragArea.DragObject.edgeEnd = edgeEnd;

        //強制調整分を移動
        _listDragArea.DragObject.Initialize(pos);
        //実際の位置対応を移動
        _listDragArea.DragObject.SetDragObjectPosition(pos);
        //強制実行
        _listDragArea.DragObject.ForceUpdateRealCell();
        // Cleared only after layout is done, so an UpdateRanking call made meanwhile waits until
        // here.
        _setting = false;
        yield break;
    }


    

    void OnConfirmClose(ConfirmWindow w)
    {
        SoundManager.PlaySE("Common", "back");
        w.Close();
        _confirmWindow = null;
        return;
    }

    /// <summary>
    /// Sends the request for the planned range and closes the window at once; only a successful
    /// reply commits the range and rebuilds from DataManager, while an error leaves the current
    /// page as it is.
    /// </summary>
    void OnConfirmOk ( ConfirmWindow w )
    {
        SoundManager.PlaySE("Common", "tap");

        var rankQuest = DataManager.GetActiveRankingQuest();
        int rankingId = (rankQuest != null && rankQuest.ranking != null) ? rankQuest.ranking.rankingId : 0;

        UchihimeGameService.Instance.GetRanking(rankingId , _minIdNext , _maxIdNext , (RankingDataDto dto)=>{
            //値の更新
            MinId = _minIdNext;
            MaxId = _maxIdNext;
            //破棄済のListを扱うことになるので,消す

            _listDragArea.ListClear();
            StartCoroutine(this.UpdateRanking(false));
            return;
        } , (error) => {
            return;
        });
        w.Close();
        return;
    }

    private void OnIconLongPress(PrincessIconController icon)
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
    }

    /// <summary>
    /// Uses cached friends unless the cache is missing or empty, in which case follows are fetched
    /// from the server.
    /// </summary>
    void getFriends(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
    {
        FriendsStatus friends = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
        if (friends == null || friends.friends.Count == 0)
        {
            DebugManager.DrawDebugMessageBox("connecting server.....", 1f);
            UchihimeGameService.Instance.GetFollows((FriendsStatus dto) => {
                onSuccess(dto);
            },
            (SgApiErrorInfo errorInfo) => {
                onError(errorInfo);
            });
        }
        else
        {
            onSuccess(friends);
        }
    }

    private void OnMinUpdate()
    {
        // Each call from the top marker counts up; the window opens only from the second call on
        // and only when no confirm window is pending.
        _minLoadedCount++;
        //2回ロードが走る影響で,二重で生成してしまう影響で,UpdateRankingに入ってしまう事を防ぐ
        if (_minLoadedCount >= 2 && _confirmWindow == null)
        {
            _viewTop = false;
            // Plans the previous page, e.g. with RANKING_LENGTH 100, MinId 101 gives 1 to 101 and
            // MinId 51 also gives a start of 1; the rebuild then opens at the bottom.
            _minIdNext = Mathf.Max(MinId - GameDefine.RANKING_LENGTH, 1);
            _maxIdNext = Mathf.Min(_minIdNext + GameDefine.RANKING_LENGTH, rank_count);

            this._confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
            this._confirmWindow.MainText = GameDefine.GetLocalString("quest_ranking_confirm_next");

            this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
            this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnConfirmOk);
            this._confirmWindow.Open();
        }
    }

    private void OnMaxUpdate()
    {
        _maxLoadedCount++;
        if (_maxLoadedCount >= 2 && _confirmWindow == null)
        {
            _viewTop = true;

            // Plans the next page, e.g. MinId 1 gives 101 to 201, capped at rank_count; the
            // rebuild then opens at the top.
            _minIdNext = Mathf.Max(MinId + GameDefine.RANKING_LENGTH, 1);
            _maxIdNext = Mathf.Min(_minIdNext + GameDefine.RANKING_LENGTH, rank_count);

            this._confirmWindow = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
            this._confirmWindow.MainText = GameDefine.GetLocalString("quest_ranking_confirm_next");

            this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, OnConfirmClose);
            this._confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, OnConfirmOk);
            this._confirmWindow.Open();
        }
    }

    /// <summary>
    /// Opens a centered message with one close button and returns the window so the caller can set
    /// endAction.
    /// </summary>
    protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText)
    {
        var window = CommonWindowBase.Create<ConfirmWindow>(this.gameObject);
        window.MainText = mainText;
        window.MainTextAlign = ConfirmWindow.Align.CENTER;
        window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ConfirmWindow close) => { close.Close(); });
        window.Open();

        return window;
    }
}
