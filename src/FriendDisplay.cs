/*
 * Builds a scrolling list for one of three relationship views: friend (follow), follower or mutual
 * (BEST). SetFriend fetches data through DataManager.GetFriends and filters the entries for the
 * current _state into virtual cells. A fixed set of nine real cells is added to the list drag
 * area, and the area's geometry, scroll bar and drag edges are set from the screen size. Each view
 * keeps its own sort type and scroll position, so returning to a view restores both. OnStart must
 * run first, because every later method dereferences _manager and _listDragArea without checking
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

/// <summary>
/// Overrides DisplayBase's lifecycle hooks: start, update, and the start and complete stages of
/// enabling and disabling.
/// </summary>
public class FriendDisplay : DisplayBase
{
    // プリセットセルの最大数
    private const int REAL_CELL_MAX = 9;
    // プリセットセル最低数
    private const int REAL_CELL_MIN = 4;

    /// <summary>ホームシーンのマネージャー</summary>
    private HomeSceneManager _manager = null;
    /// <summary>ドラッグエリアスクリプト</summary>
    private CommonDragArea _dragArea = null;

    /// <summary>ドラッグエリアスクリプト</summary>
    protected TalsaRa.ListDragArea _listDragArea = null;

    /// <summary>
    /// One entry per shown row, rebuilt on each fetch that returns data. It is null until then, and
    /// SetSort does nothing while it is null or empty. _SetSort sorts it in place.
    /// </summary>
    private List<FollowVirtualCell> _virtualCells = null;

    /// <summary>
    /// Replaced with a new list on each fetch; it holds the REAL_CELL_MAX cells cloned from
    /// cellPrefab.
    /// </summary>
    private List<FollowRealCell> _realCells = null;

    /// <summary>
    /// Cloned REAL_CELL_MAX times per fetch and wired to OnFollowCell and OnIconLongPress.
    /// </summary>
    [SerializeField]
    private FollowRealCell cellPrefab;

    /// <summary>フォロワーのリスト時の位置情報</summary>
    [SerializeField]
    private TalsaRa.ListDragPosInfo scrollPosInfo_follower;

    /// <summary>フレンドのリスト時の位置情報</summary>
    [SerializeField]
    private TalsaRa.ListDragPosInfo scrollPosInfo_friend;

    /// <summary>BESTのリスト時の位置情報</summary>
    [SerializeField]
    private TalsaRa.ListDragPosInfo scrollPosInfo_best;

    /// <summary>現在の状態</summary>
    private FriendState _state = FriendState.FRIEND;

    /// <summary>詳細ウィンドウ処理中か</summary>
    private bool _releaseExec = false;

    /// <summary>ソート方法</summary>
    public enum SortType
    {
        /// <summary>
        /// No case in _SetSort handles NONE or DEFAULT, so with either of them the list keeps its
        /// fetched, filtered order.
        /// </summary>
        NONE,
        DEFAULT,
        LV,
        HIME_LV,
        HP,
        STR,
        ATTR,
        PLAYTIME,
    }
    /// <summary>フレンドソート方法</summary>
    private SortType sortType_follower = SortType.DEFAULT;
    /// <summary>
    /// Each view keeps its own sort choice. SaveSortType writes the slot for _state and
    /// GetCurrentSortType reads it, so switching views restores each list's last order.
    /// </summary>
    private SortType sortType_friend = SortType.DEFAULT;
    private SortType sortType_best = SortType.DEFAULT;
    /// <summary>現在の表示しているリストのソート方法</summary>
    private SortType _sortType = SortType.DEFAULT;

    /// <summary>フレンドの状態</summary>
    public enum FriendState
    {
        /// <summary>
        /// With NONE, the header title is empty, SaveSortType stores nothing, GetCurrentSortType
        /// returns DEFAULT, GetCurrentScrollRate logs an error and returns 0, and SetFriend filters
        /// as FOLLOW.
        /// </summary>
        NONE,
        FRIEND,
        FOLLOWER,
        BEST,
    }

    /// <summary>
    /// フレンド表示の状態を設定
    /// </summary>
    public void SetFriendState(FriendState state)
    {
        // Only stores the state. Nothing is refetched or retitled until OnEnableStart, SetFriend
        // or SetHeaderTitle runs.
        _state = state;
    }

    /// <summary>
    /// 表示開始時の処理
    /// </summary>
    public override void OnStart()
    {
        // Later methods call _manager without null checks, so this display has to sit under a
        // HomeSceneManager.
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW, this);
        // Every list operation below goes through this drag area: clearing, adding cells, setting
        // rects, scrolling and forcing cell refreshes.
        _listDragArea = CommonListDragArea.Create(this.gameObject);
        
        // CellHeight feeds ViewRect, edgeEnd and the drag rect arithmetic in SetFriend.
        _listDragArea.CellHeight = 155.0f;//横に詰めるセル高さ

        _listDragArea.CellWidth  = 580.0f; //縦に詰めるセル幅

        // With one cell per line, the row count equals the cell count in the ceil division used
        // for edgeEnd.
        _listDragArea.MaxPerLine = 1; //横に詰める個数

        _listDragArea.ScrollBar.SetHide();

        // The display stays inactive until OnEnableStart activates it.
        this.SetActive(false);
    }

    /// <summary>
    /// 更新時の処理
    /// </summary>
    public override void OnUpdate()
    {
    }

    /// <summary>
    /// 表示開始時の処理
    /// </summary>
    public override void OnEnableStart()
    {
        // Coming back from the hime info screen, the list is still built because OnDisableComplete
        // kept it. Only dragging and the header are restored, with no refetch, so order and scroll
        // position survive.
        if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
        {
            // バー演出なし
            DragEnable(true);
            SetHeaderTitle();
            return;
        }

        // Unity cannot start a coroutine on an inactive GameObject, so the display must be
        // activated before StartCoroutine.
        SetActive(true);

        // APIからデータを持ってリスト作成
        StartCoroutine(SetFriend());

        // Header設定
        SetHeaderTitle();

        //スクロールの値を固定しないようにセットアクションを送る
        FriendTopDisplay.SetAction(() =>
        {
            // This action reloads this display with SetFriend; FriendTopDisplay holds it so the
            // reload can be started from there.
            StartCoroutine(SetFriend());
            });
    }

    /// <summary>
    /// Disabling UIButtonMessage stops the button from sending its message, and the gray tint marks
    /// it as inactive.
    /// </summary>
    private void EnabledButton(GameObject go, bool active)
    {
        go.GetComponent<UIButtonMessage>().enabled = active;
        if (active)
        {
            go.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            go.GetComponent<UISprite>().color = Color.gray;
        }
    }

    /// <summary>
    /// 表示完了時の処理
    /// </summary>
    public override void OnEnableComplete()
    {
        ShowScrollBar();
    }

    /// <summary>
    /// 表示終了時の処理
    /// </summary>
    public override void OnDisableStart()
    {
        // The scroll position is saved first, while _virtualCells and the scroll bar still belong
        // to the current _state; OnDisableComplete may clear the list afterwards.
        SaveLastScrollInfo();
        HideScrollBar();
    }
    /// <summary>
    /// 現在の状態のソート方法を保存
    /// </summary>
    private void SaveSortType(){
        // If _state is NONE, no slot is written.
        if (_state == FriendState.FRIEND)
        {
            sortType_friend = _sortType;
        }
        else if (_state == FriendState.FOLLOWER)
        {
            sortType_follower = _sortType;
        }
        else if (_state == FriendState.BEST)
        {
            sortType_best = _sortType;
        }
    }
    /// <summary>
    /// 現在の状態のソート方法を取得
    /// </summary>
    private SortType GetCurrentSortType(){
        if (_state == FriendState.FRIEND)
        {
            return sortType_friend;
        }
        else if (_state == FriendState.FOLLOWER)
        {
            return sortType_follower;
        }
        else if (_state == FriendState.BEST)
        {
            return sortType_best;
        }
        return SortType.DEFAULT;
    }
    /// <summary>
    /// 現在の表示リストのスクロールポジションを保存しておく
    /// </summary>
    private void SaveLastScrollInfo()
    {
        // Nothing has loaded yet, so the earlier saved info is left unchanged.
        if (_virtualCells == null ||
            _listDragArea == null ||
            _listDragArea.ScrollBar == null)
        {
            return;
        }
        if (_state == FriendState.FRIEND)
        {
            // Storing the count together with the rate lets GetCurrentScrollRate detect a changed
            // list size on the next load.
            scrollPosInfo_friend.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);
        }
        else if (_state == FriendState.FOLLOWER)
        {
            scrollPosInfo_follower.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);

        }
        else if (_state == FriendState.BEST)
        {
            scrollPosInfo_best.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);

        }
    }
    /// <summary>
    /// 現在の状態のリストのスクロールポジションを取得
    /// </summary>
    /// <param name="pCurrentDataCount">現在のデータ個数</param>
    /// <returns></returns>
    private float GetCurrentScrollRate(int pCurrentDataCount){
        TalsaRa.ListDragPosInfo info = null;
        if (_state == FriendState.FRIEND)
        {
            info = scrollPosInfo_friend;
        }
        else if (_state == FriendState.FOLLOWER)
        {
            info = scrollPosInfo_follower;
        }
        else if (_state == FriendState.BEST)
        {
            info = scrollPosInfo_best;
        }else{
            Debug.LogError("_state = " + _state.ToString());
            return 0;
        }
        // If the saved count differs from the current count by more than one, the saved rate is
        // replaced with 0 under the new count. Example: saved 10, now 12 gives a difference of 2,
        // so the rate resets; now 11 gives a difference of 1, so the saved rate is returned.
        if (Mathf.Abs(info.listCount - pCurrentDataCount) > 1)
        {
            //前回情報との差が大きいので後ろに固定
            if (Mathf.Abs(info.listCount - pCurrentDataCount) > 1)
            {
                info.SetLisPosInfo(pCurrentDataCount, 0);
            }
            else
            {
                info.SetLisPosInfo(pCurrentDataCount, info.lastScrollRate);
            }
        }
        
        // The caller passes this value to Initialize as is and clamps it to 0–1 only when
        // positioning.
        return info.lastScrollRate;
    }

    /// <summary>
    /// 表示終了時のオブジェクト処理
    /// </summary>
    public override void OnDisableComplete()
    {

        // Leaving for the hime info screen keeps the list and only freezes dragging; this pairs
        // with the early return in OnEnableStart.
        if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
        {
            // バー演出なし
            DragEnable(false);
            return;
        }
        if (_listDragArea != null)
        {
            // For any other destination, the cells are cleared so the next OnEnableStart rebuilds
            // the list from a fresh fetch.
            _listDragArea.ListClear();
        }
        this.SetActive(false);
    }

    /// <summary>
    /// スクロールバーを表示する
    /// </summary>
    public void ShowScrollBar()
    {
        // Only the scroll bar is null-checked; _listDragArea is assumed to have been set in
        // OnStart.
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetShow();
        }
    }

    /// <summary>
    /// スクロールバーを隠す
    /// </summary>
    public void HideScrollBar()
    {
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetHide();
        }
    }

    /// <summary>
    /// ドラッグを許可するかどうか
    /// </summary>
    /// <param name="enable">true:許可</param>
    public void DragEnable(bool enable)
    {
        _listDragArea.DragObject.scrollEnable = enable;
    }

    /// <summary>
    /// Headerコンポーネントを設定
    /// </summary>
    private void SetHeaderTitle()
    {
        // Stays empty when _state is NONE, because the default case sets no title.
        string title = string.Empty;

        switch (_state)
        {
            case FriendState.FRIEND:
                title = Localize.Get("friend_follow_title");
                break;

            case FriendState.FOLLOWER:
                title = Localize.Get("friend_follower_title");
                break;

            case FriendState.BEST:
                title = Localize.Get("friend_best_title");
                break;

            default:
                break;
        }

        // The left header button goes back to the friend top screen and the right one opens the
        // sort window, both through this display's handlers.
        _manager.GetHeaderComponent().SetTitleBar(title,
                                                  HomeHeaderButton.LeftType.BACK, OnBackButton,
                                                  HomeHeaderButton.RightType.SORT, ShowSortWindow);
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnBackButton()
    {
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, 1.0f);
    }

    /// <summary>
    /// ソートウィンドウを表示
    /// </summary>
    public void ShowSortWindow()
    {
        // The window is created under this GameObject with the FRIEND layout; a chosen order is
        // applied through the public SetSort.
        var sortWindow = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.FRIEND);
        sortWindow.Open();
    }

    /// <summary>
    /// フレンド情報の取得と、取得情報の整理
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator SetFriend()
    {
        // API取得
        bool isGet = false;

        // getFriends clears _releaseExec before calling DataManager.GetFriends. The success
        // callback rebuilds everything and sets isGet at its end, which ends the wait loop below.
        getFriends(
            (FriendsStatus himeList) =>
        {
            this.SetActive(true);
            if (_listDragArea != null)
            {
                //リストの空初期化
                _listDragArea.ListClear();
            }

            /// リストからコレクションコンポーネントを表示作成
            //フィルター作成
            GameDefine.FollowHimeState state = GameDefine.FollowHimeState.FOLLOW;
            // FRIEND maps to FOLLOW, FOLLOWER to FOLLOWER and BEST to FOLLOW_MUTUAL; NONE keeps
            // the FOLLOW default.
            switch (_state)
            {
            case FriendState.FRIEND:
                state = GameDefine.FollowHimeState.FOLLOW;
                break;
            case FriendState.FOLLOWER:
                state = GameDefine.FollowHimeState.FOLLOWER;
                break;
            case FriendState.BEST:
                state = GameDefine.FollowHimeState.FOLLOW_MUTUAL;
                break;
            }
            //フォロワーの最新更新日を取得
            if (himeList != null && himeList.GetList(GameDefine.FollowHimeState.FOLLOWER) != null)
            {
                // Whenever a follower list exists, the latest follower data is updated for every
                // view. Only the follower view also records the followers as read. The unread
                // count is set to 0 in the follower view, and also when no follower list came
                // back.
                DataManager.SetLatestFollower(himeList);
                if (state == GameDefine.FollowHimeState.FOLLOWER)
                {
                    List<GuestHimeStatus> followerList = himeList.GetList(GameDefine.FollowHimeState.FOLLOWER);
                    DataManager.GetLocalUserData().SetLastReadFollowerIdList(followerList);
                    DataManager.SetUnreadAndNewFollowerCt(0);//本読み込みが終わったらとりあえず未読数は0に
                }
            }
            else
            {
                DataManager.SetUnreadAndNewFollowerCt(0);//本読み込みが終わったらとりあえず未読数は0に
            }
            // If the filtered list is missing, nothing is rebuilt. The list stays cleared and
            // _virtualCells, the geometry and the sort keep their earlier values.
            if (himeList != null && himeList.GetList(state) != null)
            {
                List<GuestHimeStatus> list = himeList.GetList(state);

                _virtualCells = new List<FollowVirtualCell>();

                // A mutual entry is always kept. Any other entry is kept only while now <
                // limitFollowTime. Example: now 1000 with limit 1000 drops the entry, and a limit
                // of 0 drops it as well.
                ulong currentTime = DataManager.GetNowUnixTime();
                ulong limitTime   = 0;

                for (int n = 0; n < list.Count; ++n)
                {

                    limitTime = list[n].limitFollowTime;
                    

                    if (state == GameDefine.FollowHimeState.FOLLOW_MUTUAL ||
                        currentTime < limitTime)
                    {
                        // 期限切れ以外のデータはセルに
                        FollowVirtualCell cell = new FollowVirtualCell(list[n]);
                        // Index is the position in the server list, not in the filtered list, so
                        // indexes skip any dropped expired entries.
                        cell.Index = n;

                        _virtualCells.Add(cell);
                    }
                }
                _listDragArea.ScrollDirection = TalsaRa.ListDragObject.ScrollDirection.VERTICAL;
                // List<T> is invariant in C#, so the FollowVirtualCell items must be copied into a
                // List<ListVirtualCellBase> before being passed.
                List<ListVirtualCellBase> tmpList = new List<ListVirtualCellBase>();
                foreach (FollowVirtualCell val in _virtualCells)
                {
                    tmpList.Add(val);
                }
                //リストに仮想セルを設定
                _listDragArea.SetVirtualCellList(tmpList);

                // Only REAL_CELL_MAX cells are instantiated, however many entries there are; the
                // virtual cells carry the per-row data.
                _realCells = new List<FollowRealCell>();
                //プリセットセル生成
                for (int i = 0; i < REAL_CELL_MAX; i++)
                {
                    FollowRealCell cell = Instantiate(cellPrefab) as FollowRealCell;
                    cell.SetUp(OnFollowCell, OnIconLongPress);
                    _realCells.Add(cell);

                    _listDragArea.CellAdd(cell);
                }

                // Both margins are taken off the screen height. Example: a screen height of 1136
                // gives areaHeight = 1136 − 250 − 150 = 736.
                float topMargin = 250;
                float bottomMargin = 150;

                
                //height設定
                float areaHeight = UIRootScreenAdjust.ScreenSize.y - topMargin - bottomMargin;

                if (list.Count > REAL_CELL_MIN)
                {
                    //ドラッグエリアとViewエリアの設定
                    _listDragArea.DragRect = new Rect(
                        -1 * UIRootScreenAdjust.ScreenSize.x / 2.0f,
                        -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f + bottomMargin,
                        UIRootScreenAdjust.ScreenSize.x,
                        areaHeight
                    );
                    // The view rect starts two cell heights below the drag rect and is eight cells
                    // tall. Example for 640×1136: y = −418 − 310 = −728, height = 155 × 8 = 1240.
                    _listDragArea.ViewRect = new Rect(
                        -1 * UIRootScreenAdjust.ScreenSize.x / 2.0f,
                        -1 * UIRootScreenAdjust.ScreenSize.y / 2.0f + bottomMargin - _listDragArea.CellHeight * (2),
                        UIRootScreenAdjust.ScreenSize.x,
                        _listDragArea.CellHeight * (REAL_CELL_MAX / _listDragArea.MaxPerLine - 1)
                    );

                    // Example for 1136: length = 736 − 40 = 696, and the anchor offset is −270 /
                    // 1136 ≈ −0.238 of the screen height.
                    _listDragArea.ScrollBar.scrollBaseLength = (int)(areaHeight - 40);
                    _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0, -(topMargin + 20) / UIRootScreenAdjust.ScreenSize.y);

                    DragEnable(true);
                    _listDragArea.ScrollBar.SetShow();
                }
                else
                {
                    // With few entries, dragging is off and this branch does not show the scroll
                    // bar; OnEnableComplete may still show it.
                    DragEnable(false);
                }

                // Example: a half height of 568 gives edgeStart = 568 − 250 − 65 = 253.
                float dragEdgeStart = UIRootScreenAdjust.ScreenHalfSize.y - topMargin - 65.0f;
                // Rows are the cell count divided by MaxPerLine, rounded up. Example: if
                // GetCellList holds 9 cells at 155 each, edgeEnd = 1395 + (150 − 568) = 977.
                float dragEdgeEnd = (_listDragArea.CellHeight * ((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) / _listDragArea.MaxPerLine)) + (bottomMargin - UIRootScreenAdjust.ScreenHalfSize.y);

                _listDragArea.DragObject.edgeStart = dragEdgeStart;
                _listDragArea.DragObject.edgeEnd = dragEdgeEnd;

                // Restores this view's saved rate, or 0 when the list size changed by more than
                // one.
                float scrollRate = GetCurrentScrollRate(_virtualCells.Count);

                _listDragArea.DragObject.Initialize(scrollRate);
                _listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01(scrollRate));

                // The view's saved sort is applied again after every rebuild, so the chosen order
                // survives reloads.
                _SetSort();
            }

            // Set only on the success path, at the very end of the callback.
            isGet = true;
        },
            (SgApiErrorInfo errorInfo) =>
        {
                // The error path only shows a debug message box for 10 seconds.
                DebugManager.DrawDebugMessageBox("error : getGuestHimeLIst", 10.0f);
        });

        while (!isGet)
        {
            yield return 0;
        }
    }

    private void OnFollowCell(TalsaRa.ListRealCellBase cell)
    {
        // Taps are ignored while a detail window from an earlier tap is still open.
        if (_releaseExec)
        {
            Debug.LogWarning("Being processed release...");
            return;
        }

        // 通知
        SoundManager.PlaySE("Common", "tap");
		// The cast holds because SetFriend is the only place that wires cells to OnFollowCell, and
		// it wires only FollowRealCell instances.
		FollowRealCell friendCell = (FollowRealCell)cell;
        FollowVirtualCell vCell = friendCell.GetVirtualCellInfo();
        
        _releaseExec = true;

        // フレンド情報詳細ウィンドウ
        var cw = CommonWindowBase.Create<ConfirmWindowFriendDetail>(gameObject);
        cw.SetUp(vCell.Status, () =>
        {
        });

        // On an error the window closes and the display returns to the friend top screen.
        cw.SetErrorAction(() =>
        {
            cw.Close();
            OnBackButton();
        });

        // ウィンドウが閉じたら
        cw.endAction = () =>
        {
            // The scroll position is saved before the refetch, so the rebuilt list reopens where
            // it was. If the entry count then changes by more than one, the position resets to 0.
            if (cw.isDataChanged)
            {
                SaveLastScrollInfo();
                StartCoroutine(SetFriend());
            }
            _releaseExec = false;
        };

        cw.Open();
    }

    /// <summary>
    /// アイコンの長押し
    /// </summary>
    /// <param name="icon">長押ししたアイコン</param>
    private void OnIconLongPress(PrincessIconController icon)
    {
        // 通知
        SoundManager.PlaySE("Common", "tap");

        // ステータス画面
        _manager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
    }

    /// <summary>
    /// フレンドAPI取得
    /// </summary>
    /// <param name="onSuccess">成功時のコールバック</param>
    /// <param name="onError">失敗時のコールバック</param>
    public void getFriends(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
    {
        // Every fetch clears the window guard, including fetches started from the detail window's
        // endAction.
        _releaseExec = false;
        DataManager.GetFriends(onSuccess, onError);
    }

    /// <summary>
    /// ソートの方法
    /// </summary>
    public void SetSort(SortType st)
    {

        // Before the first load, or when the list is empty, the request is dropped and the choice
        // is not saved.
        if (_virtualCells == null)
        {
            return;
        }
        else if(_virtualCells.Count == 0){
            return;
        }
        // The order of these calls matters: _SetSort reloads _sortType from the view's slot, so
        // without SaveSortType the new choice would be overwritten. In the NONE state,
        // SaveSortType stores nothing and the list falls back to DEFAULT.
        _sortType = st;
        SaveSortType();
        _SetSort();
    }

    public void _SetSort()
    {
        _sortType = GetCurrentSortType();
        switch (_sortType)
        {
            case SortType.DEFAULT:
                break;

            case SortType.LV:
                // Sorts by userLevel, highest first, then by status.id, highest first, then by
                // openId, highest first. Example: levels 30 and 45 put the 45 entry first.
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                    GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                    GuestHimeStatus celly = (GuestHimeStatus)y.Status;

                    int retVal = 0;
                    if (celly.userLevel != cellx.userLevel)
                    {
                        retVal = celly.userLevel - cellx.userLevel;
                    }
                    else if (celly.status.id != cellx.status.id)
                    {
                        retVal = celly.status.id - cellx.status.id;
                    }
                    else
                    {
                        if (celly.openId > cellx.openId)
                        {
                            retVal = 1;
                        }
                        else if (celly.openId < cellx.openId)
                        {
                            retVal = -1;
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    return retVal;
                });
                break;

            case SortType.HIME_LV:
                // Same tie-breaks as LV, but the primary key is the hime's status.level, highest
                // first.
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                    GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                    GuestHimeStatus celly = (GuestHimeStatus)y.Status;

                    int retVal = 0;
                    if (celly.status.level != cellx.status.level)
                    {
                        retVal = celly.status.level - cellx.status.level;
                    }
                    else if (celly.status.id != cellx.status.id)
                    {
                        retVal = celly.status.id - cellx.status.id;
                    }
                    else
                    {
                        if (celly.openId > cellx.openId)
                        {
                            retVal = 1;
                        }
                        else if (celly.openId < cellx.openId)
                        {
                            retVal = -1;
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    return retVal;
                });
                break;

            case SortType.STR:
                // Sorts by totalStr, highest first, then by status.id and openId, both highest
                // first.
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                     GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                     GuestHimeStatus celly = (GuestHimeStatus)y.Status;
                     
                     int retVal = 0;
                     if (celly.totalStr != cellx.totalStr)
                     {
                         retVal = celly.totalStr - cellx.totalStr;
                     }
                     else if (celly.status.id != cellx.status.id)
                     {
                         retVal = celly.status.id - cellx.status.id;
                     }
                     else
                     {
                         if (celly.openId > cellx.openId)
                         {
                             retVal = 1;
                         }
                         else if (celly.openId < cellx.openId)
                         {
                             retVal = -1;
                         }
                         else
                         {
                             retVal = 0;
                         }
                     }
                     return retVal;
                });
                break;

            case SortType.HP:
                // Sorts by totalHp, highest first, then by status.id and openId, both highest
                // first.
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                    GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                    GuestHimeStatus celly = (GuestHimeStatus)y.Status;
                    
                    int retVal = 0;
                    if (celly.totalHp != cellx.totalHp)
                    {
                        retVal = celly.totalHp - cellx.totalHp;
                    }
                    else if (celly.status.id != cellx.status.id)
                    {
                        retVal = celly.status.id - cellx.status.id;
                    }
                    else
                    {
                        if (celly.openId > cellx.openId)
                        {
                            retVal = 1;
                        }
                        else if (celly.openId < cellx.openId)
                        {
                            retVal = -1;
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    return retVal;
                });
                break;

            case SortType.ATTR:
                // Sorts by the attribute's enum value, highest first, then by level, id and
                // openId, all highest first. A HimeWork is built for both entries on every
                // comparison.
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                     GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                     GuestHimeStatus celly = (GuestHimeStatus)y.Status;

                     // 属性
                     GameDefine.AttributeType atrX, atrY;
                     HimeWork workX = new HimeWork(cellx.status);
                     HimeWork workY = new HimeWork(celly.status);

                     atrX = workX.Attribute;
                     atrY = workY.Attribute;
                     int retVal = 0;
                     if (atrY != atrX)
                     {
                         retVal = (int)atrY - (int)atrX;
                     }
                     else if (celly.status.level != cellx.status.level)
                     {
                         retVal = celly.status.level - cellx.status.level;
                     }
                     else if (celly.status.id != cellx.status.id)
                     {
                         retVal = celly.status.id - cellx.status.id;
                     }
                     else
                     {
                         if (celly.openId > cellx.openId)
                         {
                             retVal = 1;
                         }
                         else if (celly.openId < cellx.openId)
                         {
                             retVal = -1;
                         }
                         else
                         {
                             retVal = 0;
                         }
                     }
                     return retVal;
                });
                break;

            case SortType.PLAYTIME:
                _virtualCells.Sort(delegate(FollowVirtualCell x, FollowVirtualCell y) {

                    GuestHimeStatus cellx = (GuestHimeStatus)x.Status;
                    GuestHimeStatus celly = (GuestHimeStatus)y.Status;

                    int retVal = 0;
                    // Unlike the other keys, this one is ascending: the smaller time since last
                    // login comes first. Example: 5 and 120 put the 5 entry first. Ties fall back
                    // to level, id and openId, all highest first.
                    if (cellx.GetTimeFromLastLogin() != celly.GetTimeFromLastLogin())
                    {
                        //最終ログイン戻りなので逆?
                        if (cellx.GetTimeFromLastLogin() > celly.GetTimeFromLastLogin())
                        {
                            retVal = 1;
                        }
                        else if (cellx.GetTimeFromLastLogin() < celly.GetTimeFromLastLogin())
                        {
                            retVal = -1;
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    else if (celly.status.level != cellx.status.level)
                    {
                        retVal = celly.status.level - cellx.status.level;
                    }
                    else if (celly.status.id != cellx.status.id)
                    {
                        retVal = celly.status.id - cellx.status.id;
                    }
                    else
                    {
                        if (celly.openId > cellx.openId)
                        {
                            retVal = 1;
                        }
                        else if (celly.openId < cellx.openId)
                        {
                            retVal = -1;
                        }
                        else
                        {
                            retVal = 0;
                        }
                    }
                    return retVal;
                });
                break;

            default:
                break;
        }

        //セルの再入力
        List<ListVirtualCellBase> tmpList = new List<ListVirtualCellBase>();
        foreach (FollowVirtualCell val in _virtualCells)
        {
            tmpList.Add(val);
        }
        _listDragArea.SetVirtualCellList(tmpList);
        _listDragArea.DragObject.ForceUpdateRealCell();
    }

 
}
