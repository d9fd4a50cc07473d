/*
 * Shows a vertically scrolling ranking list centred on the player's own entry, built from virtual
 * cells that a ListDragArea maps onto a fixed pool of reusable real cells. Enabling the display
 * calls UpdateRanking, which waits until no rebuild is running (the _setting flag) and then runs
 * _updateRanking. That coroutine reads ranking data from DataManager, sorts and filters it, adds
 * loader cells at either end and sets the scroll position. Loader cells call OnMinUpdate or
 * OnMaxUpdate, which count calls and ask for confirmation once a count reaches two. OnConfirmOk
 * then requests the neighbouring id range and rebuilds with UpdateRanking(false), using the MinId,
 * MaxId and rank_count stored by the last rebuild.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalsaRa;

public class QuestRankingSelfDisplay : QuestDisplayBase
{
    /// <summary>
    /// Size of the real-cell pool that _updateRanking creates on every rebuild, however many
    /// ranking entries there are.
    /// </summary>
    private const int REAL_CELL_MAX = 8;

    private HomeSceneManager _manager;

    private TalsaRa.ListDragArea _listDragArea;
    private List<RankingVirtualCell> _virtualCells;
    private List<RankingRealCell> _realCells;
    [SerializeField]
    private RankingRealCell cellPrefab;

    /// <summary>
    /// True while _updateRanking is rebuilding; UpdateRanking waits on it so two rebuilds never
    /// overlap, and ForceQuit clears it so a failed load does not block later rebuilds.
    /// </summary>
    private bool _setting;
    /// <summary>
    /// Counts OnMinUpdate and OnMaxUpdate calls; a rebuild presets each to 0 or 1, and the
    /// confirmation window opens only when a count reaches 2.
    /// </summary>
    private int _minLoadedCount;
    private int _maxLoadedCount;
    /// <summary>
    /// Inclusive id range that OnConfirmOk requests, filled in by OnMinUpdate or OnMaxUpdate just
    /// before they open the confirmation window.
    /// </summary>
    private int _minIdNext;
    private int _maxIdNext;

    private ConfirmWindow _confirmWindow;
    /// <summary>
    /// Direction of the last page request: true after moving down through OnMaxUpdate, false after
    /// moving up through OnMinUpdate; a non-initial rebuild uses it to pick the start position.
    /// </summary>
    private bool _viewTop = true;
    /// <summary>
    /// Filtered ranking entry that matches the player's open id; it is left unchanged when a
    /// rebuild doesn't find the player.
    /// </summary>
    public RankingHimeStatus SelfStatus { get; private set; }

    private int _minId = 0;
    public int MinId
    {
        get { return _minId; }
        set
        {
            // Ids start at 1, so 0 or a negative value is stored as 1; the top loader cell
            // therefore appears only when the first loaded id is above 1.
            if (value < 1)
            {
                _minId = 1;
                return;
            }
            _minId = value;
        }
    }
    public int MaxId { get; private set; }
    /// <summary>
    /// Total number of ranked entries taken from the self-ranking data, or int.MaxValue when that
    /// data is missing; it caps downward page requests.
    /// </summary>
    private int rank_count;

    protected override void OnQuestStart()
    {
        // Finds the owning scene manager, then sets up a single-column list with 580 x 145 cells
        // and hides the display until it is enabled.
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);

        _listDragArea = CommonListDragArea.Create(gameObject);
        _listDragArea.CellHeight = 145;
        _listDragArea.CellWidth = 580;
        _listDragArea.MaxPerLine = 1;

        SetActive(false);
    }

    public override void OnUpdate()
    {

    }

    public override void OnEnableStart()
    {
        SetActive(true);

        // Resets the id range to the first page and closes any leftover confirmation window so a
        // fresh visit starts from the player's own data.
        MinId = 1;
        MaxId = GameDefine.RANKING_LENGTH;

        _setting = false;
        _viewTop = true;

        if (_confirmWindow != null)
        {
            _confirmWindow.Close();
            _confirmWindow = null;
        }

        StartCoroutine(UpdateRanking(true));

        _manager.GetHeaderComponent().SetTitleBar(
            GameDefine.GetLocalString("quest_ranking_self_title"),
            HomeHeaderButton.LeftType.BACK,
            () => { _manager.SwitchRankingTop(1f, HomeSceneManager.DisplayState.QUEST_AREA); },
            HomeHeaderButton.RightType.RANKING_TOTAL,
            () =>
            {
                // The ranking id falls back to 0 when there is no active ranking quest; the
                // display switches only after the first page loads, and errors are ignored.
                QuestAreaInfo questInfo = DataManager.GetActiveRankingQuest();
                int rankingId = (questInfo == null || questInfo.ranking == null) ? 0 : questInfo.ranking.rankingId;
                UchihimeGameService.Instance.GetRanking(rankingId, 0, GameDefine.RANKING_LENGTH, (RankingDataDto dto) =>
                {
                    questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_RANKING);
                },(SgApiErrorInfo error) => {
                });
            });
    }

    private void ForceQuit()
    {
        // Called when a load returns no entries: it shows an error dialog and returns to the
        // ranking top when that dialog ends.
        ConfirmWindow confirmWindow = CreateSimpleConfirmWindowAndOpen(Localize.Get("ranking_window_error"));
        confirmWindow.endAction = () =>
        {
            _manager.SwitchRankingTop(1f, HomeSceneManager.DisplayState.QUEST_AREA);
        };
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
        // Clears the virtual and real cells so the next enable rebuilds the list from scratch.
        if (_listDragArea != null)
        {
            _listDragArea.ListClear();
        }

        SetActive(false);
    }

    public void ShowSortWindow()
    {
        SortWindow window = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.FRIEND);
        window.Open();
    }

    /// <summary>
    /// Polls once per frame until any running rebuild finishes, then starts a new one; isInit picks
    /// the self-ranking data over the last fetched page.
    /// </summary>
    public IEnumerator UpdateRanking(bool isInit)
    {
        while (_setting)
        {
            yield return 0;
        }

        StartCoroutine(_updateRanking(isInit));
    }

    private IEnumerator _updateRanking(bool isInit = false)
    {
        _setting = true;
        _minLoadedCount = 0;
        _maxLoadedCount = 0;

        RankingSelfDataDto self = DataManager.GetRankingSelfData();
        List<RankingHimeStatus> list;
        if (isInit)
        {
            RankingSelfDataDto dto = DataManager.GetRankingSelfData();
            // Blocks frame by frame until DataManager has the data, so a slow request delays the
            // list rather than failing it.
            while (dto == null)
            {
                yield return 0;
                dto = DataManager.GetRankingSelfData();
            }
            list = new List<RankingHimeStatus>(dto.ranking);
        }
        else
        {
            RankingDataDto dto = DataManager.GetRankingData();
            while (dto == null)
            {
                yield return 0;
                dto = DataManager.GetRankingData();
            }
            list = new List<RankingHimeStatus>(dto.ranking);
        }

        if (list == null || list.Count <= 0)
        {
            ForceQuit();
            yield break;
        }

        Debug.LogWarning("RankingList Count : " + list.Count);

        // Sorts by ascending id; MinId and MaxId come from the unfiltered ids so the next page
        // request continues past entries hidden by the unlock filter.
        list.Sort((RankingHimeStatus a, RankingHimeStatus b) => { return a.id - b.id; });
        MinId = list[0].id;
        MaxId = list[list.Count - 1].id;

        int unlockPoint = DataManager.GetRankingUnlockPoint();
        // Filtering happens before the player search, so selfIndex counts positions in the visible
        // list, not ids.
        list.RemoveAll(obj => obj == null || obj.status == null || obj.point < unlockPoint);

        SetActive(true);

        ulong openId = DataManager.GetOpenId();

        // 自分の位置を調べる.
        int selfIndex = 0;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].openId == openId)
            {
                selfIndex = i;
                SelfStatus = list[i];
                break;
            }
        }

        // Puts the filtered entry object back into the self-ranking data in place of the player's
        // old entry there.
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

        // リストセルの生成
        _virtualCells = new List<RankingVirtualCell>();
        for (int i = 0; i < list.Count; i++)
        {

            bool isPlayer = openId == list[i].openId;

            // Each Index is the entry's position in the filtered list; loader cells use -1 and
            // list.Count so that sorting by Index places them at the two ends.
            RankingVirtualCell cell = new RankingVirtualCell(
                new HimeWork(list[i].status),
                list[i].openId,
                list[i].userName,
                list[i].rank,
                list[i].point,
                list[i].followState,
                isPlayer
            );
            cell.Index = i;

            _virtualCells.Add(cell);
        }

        // 上方向ロード可能かをチェック
        int min = 1;
        // Ids below MinId exist, so a top loader cell wired to OnMinUpdate is added.
        bool addmin = min < MinId;
        if (addmin)
        {
            RankingVirtualCell firstCell = new RankingVirtualCell();
            firstCell.Index = -1;
            firstCell.SetLoadListAction(OnMinUpdate);
            _virtualCells.Add(firstCell);
        }

        // 下方向ロード可能かをチェック
        rank_count = ((self != null)?self.count:int.MaxValue);
        // More entries exist beyond MaxId, so a bottom loader cell wired to OnMaxUpdate is added.
        // With no self data, rank_count is int.MaxValue and this cell is always added.
        bool addmax = rank_count > MaxId;
        if (addmax)
        {
            RankingVirtualCell lastCell = new RankingVirtualCell();
            lastCell.Index = list.Count;
            lastCell.SetLoadListAction(OnMaxUpdate);
            _virtualCells.Add(lastCell);
        }

        // ついでに表示用にソート
        _virtualCells.Sort((RankingVirtualCell a, RankingVirtualCell b) => { return a.Index - b.Index; });

        // ListDragAreaにセット
        _listDragArea.ScrollDirection = TalsaRa.ListDragObject.ScrollDirection.VERTICAL;

        List<ListVirtualCellBase> inputCells = new List<ListVirtualCellBase>();
        foreach (RankingVirtualCell cell in _virtualCells)
        {
            inputCells.Add(cell);
        }
        _listDragArea.SetVirtualCellList(inputCells);

        // リアルセルをセット
        _realCells = new List<RankingRealCell>();
        for (int i = 0; i < REAL_CELL_MAX; i++)
        {
            RankingRealCell realCell = Instantiate(cellPrefab) as RankingRealCell;
            // Both press handlers of each real cell open the hime information view.
            realCell.SetUp(OnIconLongPress, OnIconLongPress); // 長押しイベントをセット
            _realCells.Add(realCell);
            _listDragArea.CellAdd(realCell);
        }

        float selfScrollPos = 0f;

        if (isInit)
        {
            // When the player is deeper than the sixth row, the top counter starts at 1 so the
            // first OnMinUpdate call prompts. Otherwise the view starts at the top, and the first
            // call is absorbed.
            if (selfIndex > 5)
            {
                if(addmin)
                    _minLoadedCount = 1;
            }
            else {
                selfIndex = 0;
            }

            if (selfIndex < list.Count - 5)
            {
                if(addmax)
                    _maxLoadedCount = 1;
            }

            // 自分の場所にスクロールバーを設定
            if (list.Count < GameDefine.RANKING_LENGTH / 2)
            {
                selfScrollPos = 0;
            }
            else
            {
                // Places the player proportionally, e.g. selfIndex 49 of 100 entries gives 50 /
                // 100 = 0.5.
                selfScrollPos = Mathf.Clamp01((float)(selfIndex + 1) / (float)list.Count);
            }

            if(list.Count > _listDragArea.onePageRowCount)
            {
                if(selfIndex > _listDragArea.onePageRowCount * 0.5f)
                {
                    // Centres the player in the page, e.g. 100 entries, 6 rows per page and
                    // selfIndex 50 give (50 - 3) / (100 - 6) = 0.5.
                    selfScrollPos = 1f* (selfIndex - _listDragArea.onePageRowCount * 0.5f) / (list.Count - _listDragArea.onePageRowCount);
                }
            }
        }
        else
        {
            // After a downward load the view starts just below the top loader cell, and the bottom
            // counter is primed to 1. After an upward load the mirror case applies.
            if (_viewTop)
            {
                _minLoadedCount = 0;
                _maxLoadedCount = 1;
                selfScrollPos = Mathf.Clamp01(addmin ? 1f / GameDefine.RANKING_LENGTH : 0f);
            }
            else
            {
                _minLoadedCount = 1;
                _maxLoadedCount = 0;
                selfScrollPos = Mathf.Clamp01(addmax ? (GameDefine.RANKING_LENGTH - 1f) / GameDefine.RANKING_LENGTH : 1f);
            }
        }

        // Reserves 250 units for the header and 150 for the footer; the drag rectangle is the
        // screen band between them.
        float headerSize = 250f;
        float footerSize = 150f;
        float height = UIRootScreenAdjust.ScreenSize.y - headerSize - footerSize;
        
        _listDragArea.DragRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize ,
                                          UIRootScreenAdjust.ScreenSize.x, height);

        // The view rectangle starts one cell below the drag rectangle and is seven cells tall.
        _listDragArea.ViewRect = new Rect(-1f * UIRootScreenAdjust.ScreenSize.x / 2f, -1f * UIRootScreenAdjust.ScreenSize.y / 2f + footerSize - _listDragArea.CellHeight * 1.0f,
                                          UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * 7f);

        _listDragArea.ScrollBar.scrollBaseLength = (int)(height - 40f);
        _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0, -(headerSize + 20f) / UIRootScreenAdjust.ScreenSize.y);
        _listDragArea.ScrollBar.SetShow();

        float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - headerSize - 65f;
        // Rows are the cell count divided by MaxPerLine, rounded up with (n + per - 1) / per; with
        // one per line, 102 cells give 102 rows of 145 units.
        float edgeEnd = _listDragArea.CellHeight *
                        ((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) /
                         _listDragArea.MaxPerLine)
                        + footerSize - UIRootScreenAdjust.ScreenHalfSize.y;

        _listDragArea.DragObject.edgeStart = edgeStart;
        _listDragArea.DragObject.edgeEnd = edgeEnd;

        // Scroll position is applied only after the edges are set, then the real cells are
        // refreshed to show the rows at that position.
        _listDragArea.DragObject.Initialize(selfScrollPos);
        _listDragArea.DragObject.SetDragObjectPosition(selfScrollPos);
        _listDragArea.DragObject.ForceUpdateRealCell();

        _setting = false;
    }

    private void OnConfirmClose(ConfirmWindow w)
    {
        SoundManager.PlaySE("Common", "back");
        w.Close();
    }

    private void OnConfirmOk(ConfirmWindow w)
    {
        SoundManager.PlaySE("Common", "tap");
        QuestAreaInfo questInfo = DataManager.GetActiveRankingQuest();
        int rankingId = (questInfo == null || questInfo.ranking == null) ? 0 : questInfo.ranking.rankingId;
        // Errors are ignored and the window closes at once. On success the list is cleared and
        // rebuilt as a non-initial load, which reads DataManager's ranking data.
        UchihimeGameService.Instance.GetRanking(rankingId, _minIdNext, _maxIdNext, (RankingDataDto dto) =>
        {
            _listDragArea.ListClear();
            StartCoroutine(UpdateRanking(false));
        }, (SgApiErrorInfo error) => {
        });

        w.Close();
    }

    private void OnIconLongPress(PrincessIconController icon)
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
    }

    private void getFriends(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
    {
        // A missing cache or an empty friend list counts as a miss, so the follow list is fetched
        // from the server; otherwise the cached status is returned synchronously.
        FriendsStatus cacheData = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
        if (cacheData == null || cacheData.friends.Count == 0)
        {
            DebugManager.DrawDebugMessageBox("connecting server.....");
            UchihimeGameService.Instance.GetFollows((FriendsStatus dto) =>
            {
                onSuccess(dto);
            }, (SgApiErrorInfo errorInfo) =>
            {
                onError(errorInfo);
            });
        }
        else {
            onSuccess(cacheData);
        }
    }

    private void OnMinUpdate()
    {
        _minLoadedCount++;

        if (_minLoadedCount >= 2)
        {
            Debug.Log("min更新検知");

            if (_confirmWindow == null)
            {
                _viewTop = false;
                // Requests the page above, e.g. with RANKING_LENGTH 100: MinId 151 gives ids 51 to
                // 151. MinId 30 gives 1 to 30, and the end is then raised to 50.
                _minIdNext = Mathf.Max(MinId - GameDefine.RANKING_LENGTH, 1);
                _maxIdNext = Mathf.Min(MinId, rank_count);

                if (_maxIdNext < GameDefine.RANKING_LENGTH/2)
                {
                    _maxIdNext = GameDefine.RANKING_LENGTH/2;
                }
                _confirmWindow = CommonWindowBase.Create<ConfirmWindow>(gameObject);
                _confirmWindow.MainText = GameDefine.GetLocalString("quest_ranking_confirm_next");
                _confirmWindow.AddButtonData(
                        ConfirmWindow.ButtonData.ButtonType.NO,
                        OnConfirmClose);
                _confirmWindow.AddButtonData(
                        ConfirmWindow.ButtonData.ButtonType.YES,
                        OnConfirmOk);
                _confirmWindow.Open();
            }
        }
    }

    private void OnMaxUpdate()
    {
        _maxLoadedCount++;

        if (_maxLoadedCount >= 2)
        {
            Debug.Log("max更新検知");
            if (_confirmWindow == null)
            {
                _viewTop = true;
                // Requests the page below, starting at MaxId so the boundary id repeats. With
                // length 100, MaxId 200 and rank_count 230, the range is 200 to 230, and the start
                // is pulled back to 180 because fewer than 50 remain.
                _minIdNext = Mathf.Max(MaxId, 1);
                _maxIdNext = Mathf.Min(_minIdNext + GameDefine.RANKING_LENGTH, rank_count);

                if (rank_count - _minIdNext < GameDefine.RANKING_LENGTH/2)
                {
                    _minIdNext = _maxIdNext - GameDefine.RANKING_LENGTH/2;
                }
                

                _confirmWindow = CommonWindowBase.Create<ConfirmWindow>(gameObject);
                _confirmWindow.MainText = GameDefine.GetLocalString("quest_ranking_confirm_next");
                _confirmWindow.AddButtonData(
                        ConfirmWindow.ButtonData.ButtonType.NO,
                        OnConfirmClose);
                _confirmWindow.AddButtonData(
                        ConfirmWindow.ButtonData.ButtonType.YES,
                        OnConfirmOk);
                _confirmWindow.Open();
            }
        }
    }

    protected ConfirmWindow CreateSimpleConfirmWindowAndOpen(string mainText)
    {
        // Builds a centred, single-button dialog that closes itself and returns the opened window
        // so the caller can attach an endAction.
        ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(gameObject);
        window.MainText = mainText;
        window.MainTextAlign = ConfirmWindow.Align.CENTER;
        window.AddButtonData(
          ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (ConfirmWindow close ) => { close.Close(); });
        window.Open();
        return window;
    }
}
