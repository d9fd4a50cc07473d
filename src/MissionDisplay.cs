/*
 * Runs the home-scene missions screen. On each enable it fetches the user's mission history, then
 * LoadMissions rebuilds a vertical scrolling list from the three mission master lists. The list
 * shows either every opened or cleared mission or only those whose reward is still unreceived, and
 * the header's right button switches between the two views through ChangeMissionShow. Each view
 * keeps its own scroll position, saved by SaveLastScrollInfo and restored by GetCurrentScrollRate.
 * Tapping a cell opens a detail window whose callbacks jump to the screen the mission names, claim
 * its reward and reload the list, or refresh the cell's new icon.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

public class MissionDisplay : DisplayBase
{
    /// <summary>
    /// Number of MissionRealCell objects instantiated and added to the drag area on every
    /// LoadMissions call.
    /// </summary>
    private const int REAL_CELL_MAX = 9;
    private const int REAL_CELL_MIN = 4;

    [SerializeField]
    private UILabel missionClearedInfo = null;

    [SerializeField]
    private ListDragPosInfo scrollPosInfo = null;

    /// <summary>
    /// Scroll position for the unreceived-only view, kept apart from scrollPosInfo so switching
    /// views restores each view's own position.
    /// </summary>
    [SerializeField]
    private ListDragPosInfo scrollPosInfo_uncomplete = null;

    private HomeSceneManager _manager = null;

    protected ListDragArea _listDragArea = null;

    private List<MissionVirtualCell> _virtualCells = null;
    /// <summary>
    /// Subset of _virtualCells whose reward is not yet received, in the same special, daily, normal
    /// order.
    /// </summary>
    private List<MissionVirtualCell> _virtualCells_uncomplete = null;
    private List<MissionRealCell> _realCells = null;

    /// <summary>
    /// Filled from the service response in OnEnableStart and searched by id in
    /// DebugMissionCellData.
    /// </summary>
    private List<UserMissionHistory> missionHistory = null;

    /// <summary>
    /// True shows every opened or cleared mission; false shows only those with an unreceived
    /// reward. OnEnableStart resets it to false.
    /// </summary>
    private bool _ieShowAllMissions = false;
    /// <summary>
    /// Set while ChangeMissionShow is reloading, so a second tap during a reload is ignored instead
    /// of flipping the mode twice.
    /// </summary>
    private bool _isInChangShow = false;

    //debug
    public bool useDebugMissionMasterData = false;

    /// <summary>
    /// All master missions of the three types, whatever their status; LoadMissions uses its count,
    /// not the visible count, to decide whether scrolling is enabled.
    /// </summary>
    private List<MissionInfoDto> data = null;
    private List<MissionInfoDto> missions_normal = null;
    private List<MissionInfoDto> missions_daily = null;
    private List<MissionInfoDto> missions_special = null;

    ///////////////////////////////////////////////////////////////////
    public override void OnStart()
    {
        // Requires a HomeSceneManager among the parent objects; _manager is used without a null
        // check throughout the class.
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_MISSIONS, this);
        _listDragArea = CommonListDragArea.Create( gameObject );
        // One 150-high, 580-wide cell per row; LoadMissions reads CellHeight and MaxPerLine back
        // for the view rect and edge calculations.
        _listDragArea.CellHeight = 150.0f;
        _listDragArea.CellWidth = 580.0f;
        _listDragArea.MaxPerLine = 1;
        _listDragArea.ScrollBar.SetHide();
    }

    /// <summary>
    /// Tells the user the mission history is empty and sends them back to the my-page top when they
    /// close the window.
    /// </summary>
    private void OpenMissionEmptyWindow()
    {
        ConfirmWindow infoW = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
        infoW.MainText = Localize.Get("mission_hitory_empty");
        infoW.MainTextAlign = ConfirmWindow.Align.CENTER;
        //ボタン配置１
        infoW.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w) =>
        {
            _listDragArea.enabled = true;
            w.SetButtonColliderEnable(false);
            _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1.0f);
            w.Close();
        }, 0);
        infoW.Open();
        // The drag area is disabled after Open so the list cannot be dragged behind the window;
        // the close button turns it back on before switching screens.
        _listDragArea.enabled = false;
    }

    public override void OnUpdate()
    {

    }

    public override void OnDisableStart()
    {
        // Saves the scroll rate of the current view so the next LoadMissions can restore it.
        SaveLastScrollInfo();
    }
    public override void OnEnableStart()
    {
        SetActive(true);
        _listDragArea.enabled = true;

        // Every enable starts in the unreceived-only view with no toggle in progress.
        _ieShowAllMissions = false;
        _isInChangShow = false;

        // The right header button starts as MISSION_ON, which matches the unreceived-only mode;
        // ChangeMissionShow updates it after each toggle.
        _manager.GetHeaderComponent().SetTitleBar(Localize.Get("missions_title"),HomeHeaderButton.LeftType.BACK,()=>OnBackButton(),
            HomeHeaderButton.RightType.MISSION_ON,()=>OnChangeMissionShow());
        
        // LoadMissions runs whether the history request succeeds, returns nothing or fails, so the
        // list is always built; a missing history leaves the previous missionHistory in place.
        UchihimeGameService.Instance.GetMissionHistory((history) => {
            if (history != null && history.missionHistory != null)
            {
                missionHistory = history.missionHistory;
                Debug.Log("missionHistory" + missionHistory.Count);
            }
            else
            {
                Debug.LogError("No Mission history.");
            }
            StartCoroutine(LoadMissions(_ieShowAllMissions));
        }, (fail) => {
            Debug.LogError(fail.errorMsg);
            StartCoroutine(LoadMissions(_ieShowAllMissions));
        });
    }

    public override void OnEnableComplete()
    {
    }

    public override void OnDisableComplete()
    {
        if (_listDragArea != null)
        {
            // The drag area may already be gone when the screen is disabled, hence the null check.
            _listDragArea.ListClear();
        }
        SetActive(false);
    }
    public void ShowScrollBar()
    {
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetShow();
        }
    }
    public void HideScrollBar()
    {
        if (_listDragArea.ScrollBar != null)
        {
            _listDragArea.ScrollBar.SetHide();
        }
    }

    //戻る 
    public void OnBackButton()
    {
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1.0f);
    }

    /// <summary>
    /// Rebuilds the whole list. It clears the drag area, waits one frame, builds virtual cells for
    /// visible missions, binds either the full or the unreceived list, creates fresh real cells,
    /// then sets the drag geometry and restores the saved scroll rate.
    /// </summary>
    private IEnumerator LoadMissions(bool isShowAll)
    {
        if (_listDragArea != null)
        {
            _listDragArea.ListClear();
        }

        yield return null;

        //virtualデータ作成
        data = new List<MissionInfoDto>();

        // These three lists are kept in fields and iterated again below to build the cells.
        missions_normal = DataManager.GetMissionInfoList(GameDefine.MissionType.NORMAL);
        missions_daily = DataManager.GetMissionInfoList(GameDefine.MissionType.DAILY);
        missions_special = DataManager.GetMissionInfoList(GameDefine.MissionType.SPECIAL);

        if (missions_normal != null && missions_normal.Count > 0)
        {
            // Ascending displayOrder, with equal values comparing as 0; for example orders 3, 1, 2
            // become 1, 2, 3.
            missions_normal.Sort((A, B) => (A.displayOrder > B.displayOrder) ? 1 : ((A.displayOrder < B.displayOrder) ? -1 : 0));
            data.AddRange(missions_normal);
        }
        if (missions_daily != null && missions_daily.Count > 0)
        {
            missions_daily.Sort((A, B) => (A.displayOrder > B.displayOrder) ? 1 : ((A.displayOrder < B.displayOrder) ? -1 : 0));
            data.AddRange(missions_daily);
        }
        if (missions_special != null && missions_special.Count > 0)
        {
            missions_special.Sort((A, B) => (A.displayOrder > B.displayOrder) ? 1 : ((A.displayOrder < B.displayOrder) ? -1 : 0));
            data.AddRange(missions_special);
        }
        // An empty result is only logged; the method carries on and builds an empty list with a "0
        // / 0" counter.
        if (data == null || data.Count == 0)
        {
            Debug.LogError("Can't get mission data.");
        }

        _virtualCells = new List<MissionVirtualCell>();
        _virtualCells_uncomplete = new List<MissionVirtualCell>();

        // index runs across all three groups, so the first daily cell's index follows the last
        // special one.
        int clearedCount = 0, index = 0, uncompleteCount = 0;
        //1. プレゼントボックスで,試練2
        if (missions_special != null)
        {
            foreach (MissionInfoDto dto in missions_special)
            {
                GameDefine.MissionHistoryStatusType status = DataManager.GetMissionStatus(dto.id);
                // Only OPENED or CLEARED missions get a cell; any other status hides the mission
                // from both views.
                if (status == GameDefine.MissionHistoryStatusType.OPENED || status == GameDefine.MissionHistoryStatusType.CLEARED)
                {
                    MissionVirtualCell virtualCell = new MissionVirtualCell(dto, GameDefine.MissionType.SPECIAL, index);
                    _virtualCells.Add(virtualCell);
                    index++;
                    // Cleared missions are counted whether or not their reward has been received.
                    if (virtualCell.IsCleared)
                    {        clearedCount++;      }

                    //未受取はCellに入れる
                    if (virtualCell.IsGotReward == false)
                    {
                        // A mission stays in the unreceived view until its reward is received,
                        // even after it is cleared.
                        _virtualCells_uncomplete.Add(virtualCell);
                        uncompleteCount++;
                    }
                }
            }
        }
        //2. デイリー
        if (missions_daily != null)
        {
            // Same filtering and counting as the special group, placed after it in display order.
            foreach (MissionInfoDto dto in missions_daily)
            {
                GameDefine.MissionHistoryStatusType status = DataManager.GetMissionStatus(dto.id);
                if (status == GameDefine.MissionHistoryStatusType.OPENED || status == GameDefine.MissionHistoryStatusType.CLEARED)
                {
                    MissionVirtualCell virtualCell = new MissionVirtualCell(dto, GameDefine.MissionType.DAILY, index);
                    _virtualCells.Add(virtualCell);
                    index++;
                    if (virtualCell.IsCleared)
                    {        clearedCount++;      }
                    //未受取はCellに入れる
                    if (virtualCell.IsGotReward == false)
                    {
                        _virtualCells_uncomplete.Add(virtualCell);
                        uncompleteCount++;
                    }
                }
            }
        }
        //3. 普通
        if (missions_normal != null)
        {
            // Normal missions come last in both lists, although they come first in data.
            foreach (MissionInfoDto dto in missions_normal)
            {
                GameDefine.MissionHistoryStatusType status = DataManager.GetMissionStatus(dto.id);
                if (status == GameDefine.MissionHistoryStatusType.OPENED || status == GameDefine.MissionHistoryStatusType.CLEARED)
                {
                    MissionVirtualCell virtualCell = new MissionVirtualCell(dto, GameDefine.MissionType.NORMAL, index);
                    _virtualCells.Add(virtualCell);
                    index++;
                    if (virtualCell.IsCleared)
                    {        clearedCount++;      }
                    //未受取はCellに入れる
                    if (virtualCell.IsGotReward == false)
                    {
                        _virtualCells_uncomplete.Add(virtualCell);
                        uncompleteCount++;
                    }
                }
            }
        }

        // The counter's denominator is the number of visible missions, not the master total.
        int total = _virtualCells.Count;

        _listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;

        // The MissionVirtualCell lists are copied into List<ListVirtualCellBase> because
        // SetVirtualCellList takes that type and List<T> is not covariant.
        List<ListVirtualCellBase> allMissionVirtualCell = new List<ListVirtualCellBase>();
        foreach (MissionVirtualCell missionVirtualCell in _virtualCells)
        {
            allMissionVirtualCell.Add(missionVirtualCell);
        }

        List<ListVirtualCellBase> incompleteMissionVirtualCell = new List<ListVirtualCellBase>();
        foreach (MissionVirtualCell missionVirtualCell in _virtualCells_uncomplete)
        {
            incompleteMissionVirtualCell.Add(missionVirtualCell);
        }

        if (isShowAll)
        {
            _listDragArea.SetVirtualCellList(allMissionVirtualCell);
        }
        else
        {
            _listDragArea.SetVirtualCellList(incompleteMissionVirtualCell);
        }
        // Shows cleared over visible in both views; for example 3 cleared of 10 visible gives "3 /
        // 10".
        missionClearedInfo.text = string.Empty + clearedCount + " / " + total;

        //Create Graphic
        _realCells = new List<MissionRealCell>();
        // New real cells are instantiated from the MissionCell prefab on every load, each wired to
        // OnClickMissionCell.
        for (int i = 0; i < REAL_CELL_MAX; i++)
        {
            GameObject gameObj = Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "MissionCell")) as GameObject;
            MissionRealCell realCell = gameObj.GetComponent<MissionRealCell>();
            realCell.gameObject.name = "MissionRealCell" + i;
            realCell.SetUp(OnClickMissionCell);
            _realCells.Add(realCell);
            _listDragArea.CellAdd(realCell);
        }
        
        float HeaderHeight = 250.0f;
        //デイリーチャレンジ
        float onDailyY = 150.0f;
        // Height left below the 250 header and the 150 daily strip; for a screen height of 1136
        // this is 1136 - 250 - 150 = 736.
        float dragAreaHeight = UIRootScreenAdjust.ScreenSize.y  - HeaderHeight - onDailyY;

        // Scrolling is on only when the master data holds more than 4 missions; otherwise the list
        // is fixed.
        if (data.Count > 4)
        {
            _listDragArea.DragRect = new Rect(-1.0f * UIRootScreenAdjust.ScreenSize.x /2
                , -1.0f * UIRootScreenAdjust.ScreenSize.y / 2 + onDailyY
                , UIRootScreenAdjust.ScreenSize.x, dragAreaHeight);

            // The view rect starts two cell heights (300) below the drag rect and is 150 * (9 / 1
            // - 1) = 1200 high with one cell per row.
            _listDragArea.ViewRect = new Rect(-1.0f * UIRootScreenAdjust.ScreenSize.x / 2,
                                              -1.0f * UIRootScreenAdjust.ScreenSize.y / 2 + onDailyY - _listDragArea.CellHeight * 2,
                                              UIRootScreenAdjust.ScreenSize.x,
                                              _listDragArea.CellHeight * (9 / _listDragArea.MaxPerLine - 1));
            // With dragAreaHeight 736 the scrollbar track is 696 long, and its anchor is pushed
            // down by (250 + 20) divided by the screen height.
            _listDragArea.ScrollBar.scrollBaseLength = (int)(dragAreaHeight - 40.0f);
            _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0.0f, -(HeaderHeight + 20.0f) / UIRootScreenAdjust.ScreenSize.y);
            _listDragArea.DragObject.scrollEnable = true;
            _listDragArea.ScrollBar.SetShow();
        }
        else
        {
            // Dragging is turned off, and the scrollbar is not shown by this branch.
            _listDragArea.DragObject.scrollEnable = false;
        }

        // The first row's edge sits 65 below the header; for half-height 568 this is 568 - 250 -
        // 65 = 253.
        float _edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - HeaderHeight - 65.0f;
        // Rows are counted by ceiling division; for 9 cells at 1 per row, 150 * 9 + (150 - 568) =
        // 932.
        float _edgeEnd = _listDragArea.CellHeight * ((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) / _listDragArea.MaxPerLine)
                        + (onDailyY - UIRootScreenAdjust.ScreenHalfSize.y);

        _listDragArea.DragObject.edgeStart = _edgeStart;
        _listDragArea.DragObject.edgeEnd = _edgeEnd;

        // The saved rate goes to Initialize as it is, but is clamped to 0..1 before positioning
        // the drag object.
        float lastRate = GetCurrentScrollRate(_listDragArea.GetCellList().Count);
        _listDragArea.DragObject.Initialize(lastRate);
        _listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01(lastRate));
    }

    private void OnChangeMissionShow()
    {
        // Saves the position under the current mode before ChangeMissionShow flips it, so each
        // view keeps its own rate; this runs even when the toggle is then ignored.
        SaveLastScrollInfo();
        Debug.Log("OnChangeMissionShow");
        StartCoroutine(ChangeMissionShow());
    }

    private IEnumerator ChangeMissionShow()
    {
        Debug.Log("Start _ieShowAllMissions = " + _ieShowAllMissions);
        if (_isInChangShow == false)
        {
            _isInChangShow = true;
            _ieShowAllMissions = !_ieShowAllMissions;
            // Waits for the full reload before clearing the guard, so taps during the reload are
            // dropped.
            yield return StartCoroutine(LoadMissions(_ieShowAllMissions));
            _isInChangShow = false;
        }
        else 
        {
            yield break;
        }

        Debug.Log("End _ieShowAllMissions = " + _ieShowAllMissions);

        // In the all-missions view the button shows MISSION_OFF, otherwise MISSION_ON.
        HomeHeaderButton.RightType type =    (_ieShowAllMissions) ? HomeHeaderButton.RightType.MISSION_OFF : HomeHeaderButton.RightType.MISSION_ON;
        
        _manager.GetHeaderComponent().SetTitleRightButton(type);
    }

    /// <summary>
    /// Opens the mission detail window for a tapped cell and wires its go-to, receive and close
    /// callbacks.
    /// </summary>
    private void OnClickMissionCell(ListRealCellBase cell)
    {
        SaveLastScrollInfo();

        SoundManager.PlaySE("Common", "decision");

        MissionRealCell missionCell = cell as MissionRealCell;
        if (DataManager.GetLocalUserData() != null)
        {
            // Marks the mission as read before the window opens; the close callback then refreshes
            // the cell's new icon.
            DataManager.GetLocalUserData().SetReadMissionId(missionCell.Data().id);
        }

        ConfirmWindowMissionDetail cw = CommonWindowBase.Create<ConfirmWindowMissionDetail>(_manager.gameObject);

        // Every way of closing the detail window turns dragging back on.
        cw.endAction = () =>
        {
            _listDragArea.enabled = true;
        };

        cw.SetUp(missionCell.Data(), missionCell.MissionType(), missionCell.IsCleared(), missionCell.IsGotReward(), 
            ()=>
            {
                // Appended to endAction, so the jump runs after the drag area is re-enabled and
                // only once the window has finished closing.
                cw.endAction += () =>
                {
                    //ミッションによって対応する画面へ飛ぶ
                    int areaId = missionCell.Data().areaId;
                    string displayState = missionCell.Data().missionDisplayState;
                    if (!string.IsNullOrEmpty(displayState))
                    {
                        Debug.Log("switch display to : " + displayState);
                        // missionDisplayState is matched against DisplayState enum names; quest
                        // screens go through the quest manager with the mission's areaId.
                        if (displayState.Equals(HomeSceneManager.DisplayState.QUEST_AREA.ToString()))
                        {
                            _manager.GetQuestManager().SwitchToQuestArea(areaId, HomeSceneManager.DisplayState.QUEST_AREA);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.QUEST_AREA_EVENT.ToString()))
                        {
                            _manager.GetQuestManager().SwitchToQuestArea(areaId, HomeSceneManager.DisplayState.QUEST_AREA_EVENT);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.QUEST_RANKING_TOP.ToString()))
                        {
                            _manager.GetQuestManager().SwitchToQuestArea(areaId, HomeSceneManager.DisplayState.QUEST_RANKING_TOP);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.QUEST_TOWER_TOP.ToString()))
                        {
                            _manager.GetQuestManager().SwitchToQuestArea(areaId, HomeSceneManager.DisplayState.QUEST_TOWER_TOP);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE.ToString()))
                        {
                            _manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE.ToString()))
                        {
                            _manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA.ToString()))
                        {
                            // A PARTY_ENCYCLOPEDIA mission opens PARTY_PRE_ENCYCLOPEDIA instead of
                            // PARTY_ENCYCLOPEDIA.
                            _manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_PRE_ENCYCLOPEDIA);
                        }
                        else if (displayState.Equals(HomeSceneManager.DisplayState.FRIEND_INVITE.ToString()))
                        {
                            _manager.SwitchDisplay(HomeSceneManager.DisplayState.FRIEND_INVITE);
                        }
                        else if (displayState.Equals("APP_STORE"))
                        {
                            OpenAppStore();
                        }
                        else if (displayState.Equals("APP_REVIEW"))
                        {
                            ReviewPushExec();
                        }
                        else if(displayState.Equals(HomeSceneManager.DisplayState.NONE.ToString()))
                        {
                            // 何もしない
                        }
                        else
                        {
                            Debug.LogError("Can't swtich display to : " + displayState);
                        }
                    }
                    else
                    {
                        Debug.LogError("displyaState is null. ");
                    }
                };
                cw.Close();
            },
            //報酬受け取り
            () =>
            {
                // Claims the reward on the server; both outcomes show a result window that closes
                // the detail window when it ends.
                UchihimeGameService.Instance.MissionIncentiveReceive(missionCell.Data().id,
                (missonDto) =>
                {
                    // The list reload starts at once and runs alongside the result window, so the
                    // cell leaves the unreceived view.
                    StartCoroutine(LoadMissions(_ieShowAllMissions));

                    string itemName = string.Empty;
                    ItemData rewardItem = null;
                    // The reward name comes from the first itemData entry only; a missing entry or
                    // blank name falls back to the no-data text.
                    if (missionCell.Data()!=null && missionCell.Data().itemData!=null && missionCell.Data().itemData.Count > 0 && missionCell.Data().itemData[0] != null)
                    {
                        rewardItem = missionCell.Data().itemData[0];
                        itemName = GameDefine.GetItemName(rewardItem);
                    }

                    ConfirmWindow infoW = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);

                    if (rewardItem == null || string.IsNullOrEmpty(itemName))
                    {
                        infoW.MainText = Localize.Get("mission_receive_success_no_data");
                    }
                    else
                    {
                        infoW.MainText = string.Format(Localize.Get("mission_receive_success"), itemName);
                    }
                    infoW.MainTextAlign = ConfirmWindow.Align.CENTER;
                    //ボタン配置１
                    infoW.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w) =>
                    {
                        infoW.Close();
                    }, 0);
                    // Closing the result window by its button or by tapping outside also closes
                    // the detail window beneath it.
                    infoW.endAction = () =>
                    {
                        cw.Close();
                    };

                    infoW.IsOutAreaClosable = true;
                    // Moved to z -260 and given render queue 3600 after opening, to sit over the
                    // detail window.
                    infoW.transform.localPosition = new Vector3(0, 0, -260);

                    infoW.Open();
                    infoW.SetRenderQ(3600);

                },
                (fail) =>
                {
                    // The failure window is placed the same way, without the render queue change.
                    ConfirmWindow infoW = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
                    infoW.transform.localPosition = new Vector3(0, 0, -260);

                    infoW.MainText = Localize.Get("mission_receive_fail");
                    infoW.MainTextAlign = ConfirmWindow.Align.CENTER;
                    //ボタン配置１
                    infoW.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w) =>
                    {
                        infoW.Close();
                    }, 0);
                    infoW.endAction = () =>
                    {
                        cw.Close();
                    };

                    infoW.IsOutAreaClosable = true;
                    infoW.Open();

                });
            }
            ,
            () => 
            {
                //閉じた時
                _listDragArea.enabled = true;
                // Refreshes the icon after SetReadMissionId has marked the mission as read.
                if (missionCell != null)
                {
                    missionCell.UpdateNewIcon();
                }
            }
        );
        cw.IsOutAreaClosable = true;
        cw.Open();
        // Dragging stays off until endAction or the close callback turns it back on.
        _listDragArea.enabled = false;
    }

    #region debug

    /// <summary>
    /// Logs one block pairing a mission's master fields with its history entry, printing "null" for
    /// any missing part.
    /// </summary>
    private void DebugMissionCellData(MissionInfoDto dto)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        if (dto != null)
        {
            sb.Append("Dto:\tid=" + dto.id + "\tdisplay=" + dto.missionDisplayState + "\tprefId=" + dto.preId + "\titemID=" + ((dto.itemData==null || dto.itemData.Count == 0 || dto.itemData[0]==null) ? "null" :(string.Empty + dto.itemData[0].id))+ "\n");
        }
        else 
        {
            sb.Append("dto:\tnull" + "\n");
        }

        UserMissionHistory history = null;
        if (dto != null && missionHistory != null)
        {
            // Needs missionHistory from OnEnableStart; before that, or on a failed request, the
            // history line is "null".
            history = missionHistory.Find(obj => obj.id == dto.id);
        }
        if (history != null)
        {
            sb.Append("History:\tid=" + history.id + "\tstatus=" + history.status + "\tstateVal=" + history.stateValue + "\n");
        }
        else
        {
            sb.Append("History:\tnull" + "\n");
        }
        Debug.Log(sb.ToString());
    }
    #endregion

    /// <summary>
    /// ミッションのスクロール情報保存
    /// </summary>
    private void SaveLastScrollInfo()
    {
        // Does nothing until LoadMissions has built the cells and the drag area has a scrollbar.
        if (_virtualCells == null || _listDragArea == null || _listDragArea.ScrollBar == null)
        {
            return;
        }

        if (_ieShowAllMissions)
        {
            // Stores the count of the current view's list with the rate, which
            // GetCurrentScrollRate compares on the next load.
            scrollPosInfo.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);
        }
        else
        {
            if (_virtualCells_uncomplete != null)
            {
                scrollPosInfo_uncomplete.SetLisPosInfo(_virtualCells_uncomplete.Count, _listDragArea.ScrollBar.posRate);
            }
        }
    }

    /// <summary>
    /// Returns the saved rate for the current view. If the saved count differs from
    /// pCurrentDataCount by more than one, the rate is reset to 0 and the new count stored; for
    /// example saved 10 against 12 gives 0, against 11 keeps the saved rate.
    /// </summary>
    private float GetCurrentScrollRate(int pCurrentDataCount)
    {
        ListDragPosInfo posInfo = _ieShowAllMissions ? scrollPosInfo : scrollPosInfo_uncomplete;

        if (Mathf.Abs(posInfo.listCount - pCurrentDataCount) > 1)
        {
            if (posInfo.listCount != pCurrentDataCount)
            {
                posInfo.SetLisPosInfo(pCurrentDataCount, 0);
            }
            else
            {
                posInfo.SetLisPosInfo(pCurrentDataCount, posInfo.lastScrollRate);
            }
        }
        return posInfo.lastScrollRate;
    }

    private void ReviewPushExec()
    {
        StartCoroutine(_ReviewPushExec());
    }

    private IEnumerator _ReviewPushExec()
    {
        //シェアを押したか返答が無いのでココで送信はズレがあるが...
        Application.OpenURL(GameDefine.GOOGLE_PLAY_URL);
        // Short pause after leaving for the store page before the completion call.
        yield return new WaitForSeconds(0.3f);

        // Both callbacks are empty; the screen returns to the my-page top whatever the result.
        UchihimeGameService.Instance.AppReviewComp((postItemInfos) => {

        }
        , (errorInfo) => {

        });

        yield return new WaitForSeconds(0.3f);
        // The same switch runs after the store page in _OpenAppStore, but without the completion
        // call.
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, -1.0f);
    }

    private void OpenAppStore()
    {
        StartCoroutine(_OpenAppStore());
    }

    private IEnumerator _OpenAppStore()
    {
        Application.OpenURL(GameDefine.GOOGLE_PLAY_URL);
        yield return new WaitForSeconds(0.3f);

        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, -1.0f);
    }
}
