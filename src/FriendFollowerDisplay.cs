/*
 * Shows the follower list one page at a time, with page labels and previous and next buttons.
 * SetFriend loads friend data through getFriends, from the cache or else from the game service. It
 * orders the followers with FriendTopDisplay.SortList and adds cells for the slice of
 * FRIEND_ONE_PAGE_MAX entries at _page. _page and _count drive both the slice and the page header.
 * SetPage refetches and retitles the screen. When a detail window closes after a change, _count is
 * decremented and _page steps back if it now lies past the last page.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using TalsaRa;

/// <summary>
/// Uses the lifecycle hooks of DisplayBase, like the other home displays.
/// </summary>
public class FriendFollowerDisplay : DisplayBase
{
    #region SerializeField

    /// <summary>フォローセルのプレハブ</summary>
    [SerializeField]
    private GameObject _followCellPrefab;

    /// <summary>ページ最大数ラベル</summary>
    [SerializeField]
    private UILabel _pageMaxLabel;

    /// <summary>ページ現在のラベル</summary>
    [SerializeField]
    private UILabel _pageCurrentLabel;

    /// <summary>
    /// Previous-page button; it is disabled on page 1.
    /// </summary>
    [SerializeField]
    private GameObject _previewButton;

    /// <summary>
    /// Next-page button; it is disabled on the last page.
    /// </summary>
    [SerializeField]
    private GameObject _nextButton;
    #endregion

    /// <summary>ホームシーンのマネージャー</summary>
    private HomeSceneManager _manager = null;

    /// <summary>ドラッグエリアスクリプト</summary>
    private CommonDragArea _dragArea = null;

    /// <summary>フレンド詳細ウィンドウ処理中か</summary>
    private bool _followExec = false;

    /// <summary>現在のページ番号</summary>
    private int _page = 0;
    /// <summary>フォロワー数</summary>
    private int _count = 0;

    /// <summary>
    /// ページを設定
    /// </summary>
    public void SetPage(int page)
    {
        // There is no bounds check here; the page range is kept only by SetPageHeaderInfo
        // disabling the buttons at either end. This header update uses the old _count, and the
        // fetch callback refreshes it.
        _page = page;
        StartCoroutine(SetFriend());

        // Header設定
        SetHeaderButton();

        // ページヘッダー
        SetPageHeaderInfo();
    }

    /// <summary>
    /// 表示開始時の処理
    /// </summary>
    public override void OnStart()
    {
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOWER, this);
        _dragArea = CommonDragArea.Create(this.gameObject);

        // Fixed row height for this drag area.
        _dragArea.CellHeight = 145.0f;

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
        // Coming back from the hime info screen keeps the current page and only turns scrolling
        // back on.
        if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
        {
            // バー演出なし
            _dragArea.DragPanel.scrollEnable = true;
            SetHeaderButton();
            return;
        }

        // Must be active before StartCoroutine, because Unity cannot start a coroutine on an
        // inactive object.
        SetActive(true);

        // APIからデータを持ってリスト作成
        StartCoroutine(SetFriend());

        // ページヘッダー
        SetPageHeaderInfo();

        // Header設定
        SetHeaderButton();

        //スクロールの値を固定しないようにセットアクションを送る
        FriendTopDisplay.SetAction(() =>
        {
            StartCoroutine(SetFriend());
            });
    }

    public static IEnumerator test()
    {
        yield return 0;
    }

    private void SetPageHeaderInfo()
    {
        // ページ最大/現在
        int current = _page + 1;
        _pageCurrentLabel.text = current.ToString();

        // This is a ceil division, with a minimum of 1. Example with page size P: _count 0 gives
        // 0, forced to 1; P gives 1; P + 1 gives 2.
        int max = (_count + GameDefine.FRIEND_ONE_PAGE_MAX - 1) / GameDefine.FRIEND_ONE_PAGE_MAX;
        if (max == 0)
        {
            max = 1;
        }
        _pageMaxLabel.text = max.ToString();

        // Both buttons are enabled first and then disabled at the ends, so a single-page list
        // disables both.
        EnabledButton(_previewButton, true);
        EnabledButton(_nextButton, true);

        // 最初と最後ならボタンを止めておく
        if (current == 1)
        {
            EnabledButton(_previewButton, false);
        }

        if (current == max)
        {
            EnabledButton(_nextButton, false);
        }
    }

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
        if (_dragArea.DragPanel.scrollBar != null)
        {
            _dragArea.DragPanel.scrollBar.SetShow();
        }
    }

    /// <summary>
    /// 表示終了時の処理
    /// </summary>
    public override void OnDisableStart()
    {
        if (_dragArea.DragPanel.scrollBar != null)
        {
            _dragArea.DragPanel.scrollBar.SetHide();
        }
    }

    /// <summary>
    /// 表示終了時のオブジェクト処理
    /// </summary>
    public override void OnDisableComplete()
    {
        // Leaving for the hime info screen keeps the display active and only stops scrolling.
        if (_manager.currentState == HomeSceneManager.DisplayState.HIME_INFO)
        {
            // バー演出なし
            _dragArea.DragPanel.scrollEnable = false;
            return;
        }
        this.SetActive(false);
    }

    /// <summary>
    /// Headerコンポーネントを設定
    /// </summary>
    private void SetHeaderButton()
    {
        // The title shows the 1-based page number.
        _manager.GetHeaderComponent().SetTitleBar(
            string.Format(Localize.Get("friend_follower_title"), _page + 1),
            HomeHeaderButton.LeftType.BACK, OnBackButton,
            HomeHeaderButton.RightType.SORT, ShowSortWindow);
    }

    /// <summary>
    /// _count is left unchanged, and the next fetch sets it again when followers are found.
    /// </summary>
    public void OnBackButton()
    {
        // ページを元に戻す
        _page = 0;

        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, 1.0f);
    }

    /// <summary>
    /// ソートウィンドウを表示
    /// </summary>
    public void ShowSortWindow()
    {
        var sortWindow = SortWindow.CreateSortWindow(gameObject, SortWindowObject.WindowType.FRIEND);
        sortWindow.Open();
    }

    /// <summary>
    /// 次のページ
    /// </summary>
    public void OnNextButton()
    {
        SoundManager.PlaySE("Common", "tap");
        SetPage(_page + 1);
    }

    /// <summary>
    /// 前のページ
    /// </summary>
    public void OnPreviewButton()
    {
        SoundManager.PlaySE("Common", "tap");
        // Page 1 disables this button, so _page does not go below 0 through this path.
        SetPage(_page - 1);
    }

    /// <summary>
    /// フレンド情報の取得と、取得情報の整理
    /// </summary>
    /// <returns>コルーチン</returns>
    public IEnumerator SetFriend()
    {
        // API取得
        bool isGet = false;

        getFriends((FriendsStatus himeList) =>
        {
            this.SetActive(true);

            // The previous page's cells are removed before the new slice is added.
            _dragArea.ListClear();

            /// リストからコレクションコンポーネントを表示作成

            if (himeList != null)
            {
                // 現在表示するフォロワーリストを取得
                List<GuestHimeStatus> list = himeList.GetList(GameDefine.FollowHimeState.FOLLOWER);
                // Sorting happens before slicing, so pages follow the SortList order.
                FriendTopDisplay.SortList(list);

                // When the list is null or empty, no cells are added and _count keeps its previous
                // value.
                if (list != null && list.Count > 0)
                {
                    // 所持数
                    _count = list.Count;

                    // Example with page size P: _page 1 shows indexes P to 2P − 1, cut short at
                    // list.Count. Index holds the absolute position.
                    int start = _page * GameDefine.FRIEND_ONE_PAGE_MAX;
                    int end = start + GameDefine.FRIEND_ONE_PAGE_MAX;
                    for (int n = start; n < end && n < list.Count; ++n)
                    {

                        FollowCell cell = CreateFollowCell(list[n], (c) => OnFollowCell(c), (icon) => OnIconLongPress(icon));
                        cell.Index = n;

                        _dragArea.CellAdd(cell);
                    }
                }
            }
            // The drag panel is set up only after the cells are added.
            _dragArea.SetDefaultDragPanel();
            _dragArea.SetInitialize();

            // ページヘッダー
            SetPageHeaderInfo();
            isGet = true;
        },
        (SgApiErrorInfo errorInfo) =>
        {
            DebugManager.DrawDebugMessageBox("error : getGuestHimeLIst", 10.0f);
        });

        while (!isGet)
        {
            yield return 0;
        }
    }
    /// <summary>
    /// Returns true only when the cached friends contain this id and that entry reports IsFollow.
    /// </summary>
    private bool IsFollow(ulong followerId){
        FriendsStatus friends = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);
        GuestHimeStatus friend = friends.GetFriend(followerId);
        return (friend == null) ? false : friend.IsFollow();
    }
    /// <summary>
    /// フレンドセルを押したときのイベント
    /// </summary>
    /// <param name="cell">押したセル</param>
    private void OnFollowCell(CommonCellBase cell)
    {
        // Ignores taps while an earlier detail window is still open.
        if (_followExec)
        {
            Debug.LogWarning("Being processed release...");
            return;
        }

        // 通知
        SoundManager.PlaySE("Common", "tap");
        FollowCell follow = (FollowCell)cell;

        Debug.Log("OnFriend" + cell.Index + ", openId:" + follow.Status.openId);

        // フレンド情報詳細ウィンドウ
        _followExec = true;
		var cw = CommonWindowBase.Create<ConfirmWindowFriendDetail>(gameObject);

        // 初期設定
        cw.SetUp (follow.Status, () =>
        {
        });

        // ウィンドウが閉じたら
        cw.endAction = () =>
        {
            // フレンド申請していたら
            if (cw.isDataChanged && 
                follow.Status.followState != GameDefine.FollowHimeState.FOLLOWER &&
                _count > 0)
            {
                // 所持数を減らす
                _count--;

                // max is the last valid page index. Example with page size P: _count falling from
                // P + 1 to P gives max 0, so a view on page index 1 steps back to 0. _count 0
                // gives max 0.
                int max = (_count <= 0) ? 0 : (_count + GameDefine.FRIEND_ONE_PAGE_MAX - 1) / GameDefine.FRIEND_ONE_PAGE_MAX - 1;

                if (_page > max)
                {
                    _page--;
                }

                // SetPage refetches, so the slice and labels reflect the reduced count.
                SetPage(_page);
            }

            // Cleared whether or not the data changed.
            _followExec = false;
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

    private FollowCell CreateFollowCell(IGuestHimeStatus status, Action<CommonCellBase> c, Action<PrincessIconController> longIconPress)
    {
        // Each follower row is a new prefab instance; ListClear in SetFriend removes the previous
        // page's rows before new ones are added.
        GameObject go = Instantiate(_followCellPrefab) as GameObject;
        FollowCell cell = go.GetComponent<FollowCell>();
        cell.SetUp(status, c, longIconPress);

        return cell;
    }

    /// <summary>
    /// フレンドAPI取得
    /// </summary>
    /// <param name="onSuccess">成功時のコールバック</param>
    /// <param name="onError">失敗時のコールバック</param>
    private void getFriends(Action<FriendsStatus> onSuccess, Action<SgApiErrorInfo> onError)
    {
        // Every fetch clears the window guard.
        _followExec = false;
        // キャッシュから取ってくる
        FriendsStatus cache = (FriendsStatus)CacheManager.Instance.Get(CacheManager.CacheKey.FRIENDS);

        // The cache is used only when it holds at least one friend; otherwise data is requested
        // from the service. The service result goes to onSuccess and is not written to the cache
        // here.
        if (cache == null || cache.friends.Count == 0)
        {
            DebugManager.DrawDebugMessageBox("connecting server.....", 1.0f);
            UchihimeGameService.Instance.GetFollows((FriendsStatus dto) =>
            {
                // 最新データ取得 成功
                onSuccess(dto);
            },
            (SgApiErrorInfo errorInfo) =>
            {
                // 取得失敗
                onError(errorInfo);
            });
        }
        else
        {
            // キャッシュのフレンド情報を使用
            onSuccess(cache);
        }
    }
}
