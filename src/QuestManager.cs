/*
 * Drives the quest flow on the home screen: choosing an area, then a stage, then a friend, then
 * confirming and starting the battle or story scene. Start looks up each quest, ranking, tower and
 * league display among this object's children and registers it with the parent HomeSceneManager
 * under its DisplayState. Tap handlers store the chosen area, stage and friend in AreaStatus,
 * StageStatus and FriendStatus, and those values must all be set before OnConfirmOKButton or
 * LeagueStart sends the start request. The flags _isSwitchFriend and _isRequesting block repeated
 * taps while a transition or a server request is in progress. Area lists come from a
 * QuestManagerData that UpdateQuestStatus creates and refreshes; until then every list getter
 * returns null.
 */
using System;
using System.Collections;
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Prefabs for the area, stage and friend list cells, assigned in the inspector.
    /// </summary>
    public GameObject areaCellPrefab;
    public GameObject stageCellPrefab;
    public GameObject friendCellPrefab;

    /// <summary>
    /// Set on the first GetHomeSceneManager call and reused after that; later code reads this field
    /// directly and relies on that call having run first.
    /// </summary>
    private HomeSceneManager _homeManager;
    private QuestAreaDisplay _areaDisplay;
    private QuestAreaEventDisplay _areaEventDisplay;
    private QuestStageDisplay _stageDisplay;
    private QuestFriendDisplay _friendDisplay;
    private QuestConfirmDisplay _confirmDisplay;
    private QuestRankingTopDisplay _questRankingTopDisplay;
    private QuestAreaRankingEventDisplay _areaRankingEventDisplay;
    private QuestRankingDisplay _questRankingDisplay;
    private QuestRankingSelfDisplay _questRankingSelfDisplay;
    private QuestTowerTopDisplay _questTowerDisplay;
    private QuestFriendScoreDisplay _questFriendScoreDisplay;

    //League
    private LeagueTopDisplay _questLeagueTopDisplay;
    private LeagueEventTopDisplay _questLeagueEventTopDisplay;
    private LeagueEventRankingDisplay _questLeagueEventRankingDisplay;
    private LeagueEventRankingSelfDisplay _questLeagueEventRankingSelfDisplay;
    private LeagueEventRankingSelfYesterdayDisplay _questLeagueEventRankingSelfYesterdayDisplay;

    /// <summary>
    /// The area the player chose. It is set by OnAreaCell, SwitchToQuestArea or SetAreaData, and
    /// its AreaId is sent with the quest start request.
    /// </summary>
    public QuestManagerData.AreaData AreaStatus { get; set; }
    /// <summary>
    /// The stage the player chose, set by OnStageCell; its AreaId and quest cost are read again in
    /// SwitchFriend.
    /// </summary>
    public QuestManagerData.StageData StageStatus { get; set; }
    /// <summary>
    /// The helper picked in OnFriendCell, sent as the guest when the quest starts.
    /// </summary>
    public IGuestHimeStatus FriendStatus { get; private set; }

    /// <summary>
    /// Created lazily by UpdateQuestStatus; every Get...AreaList method logs an error and returns
    /// null while this is null.
    /// </summary>
    private QuestManagerData _data;

    /// <summary>
    /// Party index passed unchanged to QuestStart for both normal and league starts.
    /// </summary>
    public int activeParty;

    /// <summary>
    /// True from a stage tap until SwitchFriend has finished its cost checks, so a second tap
    /// cannot start a second coroutine.
    /// </summary>
    private bool _isSwitchFriend;
    /// <summary>
    /// True while a quest start is pending. A NO answer or a failed request clears it; on success
    /// it stays set because the scene changes.
    /// </summary>
    private bool _isRequesting;

    /// <summary>
    /// Collects the display components and registers each one with HomeSceneManager so that
    /// SwitchDisplay can show it by state. The default GetComponentInChildren overload skips
    /// inactive objects, so a display that is inactive at this point gets registered as null.
    /// </summary>
    private void Start()
    {
        _areaDisplay = GetComponentInChildren<QuestAreaDisplay>();
        _areaEventDisplay = GetComponentInChildren<QuestAreaEventDisplay>();
        _stageDisplay = GetComponentInChildren<QuestStageDisplay>();
        _friendDisplay = GetComponentInChildren<QuestFriendDisplay>();
        _confirmDisplay = GetComponentInChildren<QuestConfirmDisplay>();
        _questTowerDisplay = GetComponentInChildren<QuestTowerTopDisplay>();
        _questFriendScoreDisplay = GetComponentInChildren<QuestFriendScoreDisplay>();
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_AREA, _areaDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_AREA_EVENT, _areaEventDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_STAGE, _stageDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND, _friendDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_CONFIRM, _confirmDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_TOWER_TOP, _questTowerDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND_SCORE, _questFriendScoreDisplay);

        //League
        _questLeagueTopDisplay = GetComponentInChildren<LeagueTopDisplay>();
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP, _questLeagueTopDisplay);
        _questLeagueEventTopDisplay = GetComponentInChildren<LeagueEventTopDisplay>();
        _questLeagueEventRankingDisplay = GetComponentInChildren<LeagueEventRankingDisplay>();
        _questLeagueEventRankingSelfDisplay = GetComponentInChildren<LeagueEventRankingSelfDisplay>();
        _questLeagueEventRankingSelfYesterdayDisplay = GetComponentInChildren<LeagueEventRankingSelfYesterdayDisplay>();
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP, _questLeagueEventTopDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING, _questLeagueEventRankingDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF, _questLeagueEventRankingSelfDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF_YESTERDAY, _questLeagueEventRankingSelfYesterdayDisplay);

        RegistRankingEventDisplay();
    }

    /// <summary>
    /// Registers the ranking-event displays the same way Start does for the others; Start calls it
    /// last.
    /// </summary>
    private void RegistRankingEventDisplay()
    {
        _questRankingTopDisplay = GetComponentInChildren<QuestRankingTopDisplay>();
        _areaRankingEventDisplay = GetComponentInChildren<QuestAreaRankingEventDisplay>();
        _questRankingSelfDisplay = GetComponentInChildren<QuestRankingSelfDisplay>();
        _questRankingDisplay = GetComponentInChildren<QuestRankingDisplay>();
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_RANKING_TOP, _questRankingTopDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_AREA_RANKING_EVENT, _areaRankingEventDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_RANKING, _questRankingDisplay);
        GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.QUEST_RANKING_SELF, _questRankingSelfDisplay);
    }

    private void Update()
    {
    }

    /// <summary>
    /// Returns false for an area the user has no status record for; otherwise asks the area whether
    /// any stage was cleared today.
    /// </summary>
    public static bool IsClearedOneStageToday(int areaid)
    {
        UserQuestAreaStatus area = DataManager.GetUserStatus().GetUserQuestAreaByID(areaid);
        if (area == null)
        {
            return false;
        }
        return area.IsClearOneStageToday();
    }

    /// <summary>
    /// Returns false when the user has no record for the area; otherwise true only if the area
    /// reports everything cleared.
    /// </summary>
    public static bool IsAreaCleared(int areaid)
    {
        UserQuestAreaStatus area = DataManager.GetUserStatus().GetUserQuestAreaByID(areaid);
        if (area == null)
        {
            return false;
        }
        return area.IsAllClear();
    }

    /// <summary>
    /// An area counts as open when a user record exists and not all of its content is locked. A
    /// missing record counts as closed.
    /// </summary>
    public static bool isAreaOpen(int areaid)
    {
        UserQuestAreaStatus area = DataManager.GetUserStatus().GetUserQuestAreaByID(areaid);
        if (area == null)
        {
            return false;
        }
        return !area.IsAllLock();
    }

    /// <summary>
    /// Handles a tap on an area list cell. AreaStatus is set even when the area is closed, but the
    /// tap sound and the switch to the stage list happen only for an open area.
    /// </summary>
    public void OnAreaCell(CommonCellBase c)
    {
        var cell = (AreaSelectCell)c;
        if (cell == null)
        {
            Debug.LogError("OnAreaCell Area Null");
            return;
        }

        Debug.Log("OnArea : " + cell.Status.AreaId);
        AreaStatus = cell.Status;
        if (isAreaOpen(cell.Status.AreaId))
        {
            SoundManager.PlaySE("Common", "tap");
            GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
        }
    }

    /// <summary>
    /// Same as the cell overload, for callers that already hold the area data; it still records a
    /// closed area without switching.
    /// </summary>
    public void OnAreaCell(QuestManagerData.AreaData areaData)
    {
        AreaStatus = areaData;
        if (isAreaOpen(AreaStatus.AreaId))
        {
            SoundManager.PlaySE("Common", "tap");
            GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
        }
    }

    /// <summary>
    /// Opens a quest screen for a given area from outside the quest list. For story and event
    /// targets, an open area found in the matching list goes straight to its stage list; otherwise
    /// the matching area list is shown. Ranking and tower targets switch to their top screens with
    /// MENU_MISSIONS as the return state. Any other targetDisplay does nothing.
    /// </summary>
    public void SwitchToQuestArea(int areaID, HomeSceneManager.DisplayState targetDisplay)
    {
        if (targetDisplay == HomeSceneManager.DisplayState.QUEST_AREA)
        {
            //クエスト一覧からのストーリー表示切り替え
            var targetArea = ((System.Collections.Generic.List<QuestManagerData.AreaData>)GetNormalAreaList()).Find(c =>
            {
                // The isAreaOpen check does not depend on c, so a closed area never matches any
                // element and the else branch shows the area list.
                return isAreaOpen(areaID) && c.AreaId == areaID;
            });
            if (targetArea != null)
            {
                AreaStatus = targetArea;
                GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
            }
            else
            {
                GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
            }
        }
        else if (targetDisplay == HomeSceneManager.DisplayState.QUEST_AREA_EVENT)
        {
            //クエスト一覧からのイベント表示切り替え
            var targetArea = ((System.Collections.Generic.List<QuestManagerData.AreaData>)GetEventAreaList()).Find(c =>
            {
                return isAreaOpen(areaID) && c.AreaId == areaID;
            });
            if (targetArea != null)
            {
                AreaStatus = targetArea;
                GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
            }
            else
            {
                GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_AREA_EVENT);
            }
        }
        else if (targetDisplay == HomeSceneManager.DisplayState.QUEST_RANKING_TOP)
        {
            // NOTE:クエスト一覧からの本戦ランキングイベント表示切り替え
            GetHomeSceneManager().SwitchRankingTop(-1f, HomeSceneManager.DisplayState.MENU_MISSIONS, false);
        }
        else if (targetDisplay == HomeSceneManager.DisplayState.QUEST_TOWER_TOP)
        {
            // The -1f argument is passed exactly as in the ranking branch above.
            GetHomeSceneManager().SwitchTowerTop(-1f, HomeSceneManager.DisplayState.MENU_MISSIONS);
        }
    }

    /// <summary>
    /// Handles a stage tap: it ignores taps while a previous one is still being processed, stores
    /// the stage and starts the cost check and friend-screen transition.
    /// </summary>
    public void OnStageCell(CommonCellBase c)
    {
        if (_isSwitchFriend)
        {
            return;
        }
        _isSwitchFriend = true;
        SoundManager.PlaySE("Common", "tap");
        var cell = (StageSelectCell)c;
        Debug.Log("OnStage : " + cell.Status.StageId);
        StageStatus = cell.Status;
        StartCoroutine(SwitchFriend());
    }

    // フレンド選択画面へ遷移
    private IEnumerator SwitchFriend()
    {
        // クエストスタミナのチェック
        if (!GetHomeSceneManager().CheckCost())
        {
            // The guard must be released on this early exit as well, otherwise every later stage
            // tap would be ignored.
            _isSwitchFriend = false;
            yield break;
        }

        // Plain locals captured by the window callbacks below; the callbacks set them and the code
        // after the wait loops reads them.
        var switchFriend = true;
        var switchShop = false;
        var cost = DataManager.GetCost(StageStatus.AreaId, StageStatus.Quest.cost);
        var nowCost = DataManager.GetUserBaseStatus().GetCostData().nowCost;
        var maxCost = DataManager.GetUserBaseStatus().GetCostData().maxCost;
        // Example: nowCost 120 and maxCost 100 give 120, so a stage costing 110 passes both checks
        // below. With nowCost 30, a cost of 110 exceeds 100 and gets the over-max message, while a
        // cost of 50 gets the recovery offer.
        var comparisonCost = nowCost > maxCost ? nowCost : maxCost;    // STAMINA_OVER_CUT_PLANを使用していると現在のコストが最大値を超えるのでその時はそれを見るように変更

        // クエストクリア後でクエストスタミナの最大値以上あるとき
        if (cost > comparisonCost)
        {
            switchFriend = false;
            // _homeManager is safe to use here because the CheckCost call above went through
            // GetHomeSceneManager, which caches it.
            var cw = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
            cw.MainText = GameDefine.GetLocalString("quest_confirm_cost_over");
            cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ok =>
            {
                ok.Close();
            });
            var open = true;
            cw.endAction = () =>
            {
                open = false;
            };
            cw.Open();
            // Yields one frame at a time until the window's endAction clears open, which keeps the
            // coroutine paused while the message is shown.
            while (open)
            {
                yield return 0;
            }
        }
        // クエストスタミナが足りないとき
        else if (cost > nowCost)
        {
            switchFriend = false;
            var open = true;
            var cw = CommonWindowBase.Create<ConfirmWindowQuestCostRecovery>(_homeManager.gameObject);
            // Runs when the recovery window reports that its share incentive completed: it shows a
            // success dialog whose OK button allows the friend switch and closes both windows, and
            // that dialog's end releases the wait.
            cw.ShareIncentiveReceivedOnComplete = () =>
            {
                var confirmWindow = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
                confirmWindow.MainText = Localize.Get("shop_home_cure_confirm_ok");
                confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ok =>
                {
                    switchFriend = true;
                    cw.Close();
                    ok.Close();
                });
                confirmWindow.endAction = () =>
                {
                    open = false;
                };
                confirmWindow.Open();
            };
            // Moon pieces take priority over the paid currency, so the message shows the
            // moon-piece price whenever the user has enough of them.
            if (DataManager.GetMoonPiece() >= GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE)
            {
                cw.MainText = GameDefine.GetLocalString("quest_confirm_cost_error_moon_piece", GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE);
            }
            else
            {
                cw.MainText = GameDefine.GetLocalString("quest_confirm_cost_error", GameDefine.QUEST_COST_RECOVERY_COST);
            }
            // Cancel leaves switchFriend false, so after the wait nothing is shown.
            cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, cancel =>
            {
                cancel.Close();
                cancel.endAction = () =>
                {
                    open = false;
                };
            });
            // YES repeats the moon-piece check at tap time and picks one of three paths: a
            // moon-piece recovery, a shop prompt when the paid currency is short, or a paid
            // recovery. Each path finishes by clearing open, and on a success path the OK button
            // sets switchFriend.
            cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, confirm =>
            {
                confirm.Close();
                if (DataManager.GetMoonPiece() >= GameDefine.QUEST_COST_RECOVERY_COST_MOON_PIECE)
                {
                    UchihimeGameService.Instance.MoonPieceQuestCostRecovery(() =>
                    {
                        var confirmDialog = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
                        confirmDialog.MainText = Localize.Get("shop_home_cure_confirm_ok");
                        confirmDialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ok =>
                        {
                            switchFriend = true;
                            ok.Close();
                        });
                        confirmDialog.endAction = () =>
                        {
                            open = false;
                        };
                        confirmDialog.Open();
                    }, errorInfo =>
                    {
                        // On failure the wait ends with switchFriend still false, so the player
                        // stays on the stage list.
                        Debug.LogError("PaymentQuestCostRecovery Fail!");
                        open = false;
                    });
                }
                else if (GameDefine.QUEST_COST_RECOVERY_COST > DataManager.GetRealMoney())
                {
                    // Shows the current paid currency balance next to a choice between canceling
                    // and going to the shop. Picking the shop only sets switchShop; the actual
                    // switch happens after the wait.
                    var shopSwitcher = CommonWindowBase.Create<ConfirmWindowItemCount>(_homeManager.gameObject);
                    shopSwitcher.MainText = Localize.Get("gacha_star_fail_window_confirm");
                    shopSwitcher.Count = DataManager.GetRealMoney();
                    shopSwitcher.Item = ConfirmWindowItemCount.ItemType.STAR;
                    shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, close =>
                    {
                        close.Close();
                    });
                    shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, toShop =>
                    {
                        switchShop = true;
                        toShop.Close();
                    });
                    shopSwitcher.endAction = () =>
                    {
                        open = false;
                    };
                    shopSwitcher.Open();
                }
                else
                {
                    UchihimeGameService.Instance.PaymentQuestCostRecovery(() =>
                    {
                        var confirmDialog = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
                        confirmDialog.MainText = Localize.Get("shop_home_cure_confirm_ok");
                        confirmDialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ok =>
                        {
                            switchFriend = true;
                            ok.Close();
                        });
                        confirmDialog.endAction = () =>
                        {
                            open = false;
                        };
                        confirmDialog.Open();
                    }, errorInfo =>
                    {
                        Debug.LogError("PaymentQuestCostRecovery Fail!");
                        open = false;
                    });
                }
            });
            cw.Open();
            while (open)
            {
                yield return 0;
            }
        }

        // Waits one more frame after the windows close, then releases the stage-tap guard before
        // the screen changes.
        yield return 0;
        _isSwitchFriend = false;

        // ショップへの切り替え処理
        if (switchShop)
        {
            _homeManager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1f);
        }
        // フレンド選択への切り替え処理
        else if (switchFriend)
        {
            // Waits until the friend display has loaded its friend data before the screen switches
            // to it.
            yield return StartCoroutine(_friendDisplay.SetFriend());

            // NOTE:チュートリアル終了までは画像が差し替わらない仕様だが、新規フレンド追加で
            // 新しい画像が表示される場合があるので見直しした。
            if (!TutorialManager.IsTutorialEnd)
            {
                // Before the tutorial ends, each guest icon that is not downloaded yet is queued
                // for download, and this coroutine polls every frame until each one is present,
                // behind a loading screen. An empty guest list requests nothing and hides the
                // loading screen straight away.
                ScreenManager.ShowLoading();
                var guestHimeListDto = (GuestHimeListDto)CacheManager.Instance.Get(CacheManager.CacheKey.GUEST);
                var guestList = guestHimeListDto.guests;
                var assetNames = new System.Collections.Generic.List<string>();
                foreach (var icon in guestList)
                {
                    var iconAsset = ResourceManager.FILE_PRINCESS_ICON + icon.status.id;
                    if (!AssetDataBaseManager.Instance.IsDownloaded(iconAsset))
                    {
                        assetNames.Add(iconAsset);
                    }
                }
                AssetDownloadManager.Instance.RequestDownloadList(assetNames);
                foreach (var assetName in assetNames)
                {
                    while (!AssetDataBaseManager.Instance.IsDownloaded(assetName))
                    {
                        yield return null;
                    }
                }
                ScreenManager.HideLoading();
            }

            // The sort is reset to DEFAULT on every entry, so a sort chosen earlier does not carry
            // over.
            _friendDisplay.SetSort(QuestFriendDisplay.SortType.DEFAULT);
            _homeManager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND, -1f);
        }
        yield return 0;
    }

    /// <summary>
    /// Records the tapped helper and moves on to the confirm screen; it does not prevent repeated
    /// taps.
    /// </summary>
    public void OnFriendCell(CommonCellBase c)
    {
        var cell = (FriendInfoCell)c;
        FriendStatus = cell.Status;
        SoundManager.PlaySE("Common", "tap");
        _homeManager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_CONFIRM);
    }

    /// <summary>
    /// Long press on an owned princess icon opens her detail view; an icon with no Work attached
    /// does nothing.
    /// </summary>
    public void OnIconLongPress(PrincessIconController icon)
    {
        if (icon.Work == null)
        {
            return;
        }
        SoundManager.PlaySE("Common", "tap");
        _homeManager.SwitchHimeInformation(icon.Work);
    }

    /// <summary>
    /// Like OnIconLongPress, but opens the detail view in its FRIEND mode for a helper's icon.
    /// </summary>
    public void OnIconLongPressFriend(PrincessIconController icon)
    {
        if (icon.Work == null)
        {
            return;
        }
        SoundManager.PlaySE("Common", "tap");
        _homeManager.SwitchHimeInformation(icon.Work, HomeHimeInformationDisplay.ViewType.FRIEND);
    }

    /// <summary>
    /// Leaves the home scene after a successful quest start. A non-empty novel script goes to the
    /// Novel scene, with party slot 0's character set as leader, and the stored start novel is
    /// removed only when the novel ends. Null or empty removes it at once and loads the Game scene,
    /// which unloads all BGM and clears ranking data during the change.
    /// </summary>
    public void ChangeQuest(string novel)
    {
        if (!string.IsNullOrEmpty(novel))
        {
            NovelSystem.MainSystem.SetNovelScript(novel);
            var item = DataManager.GetUserStatus().GetPartyHime(0).GetId();
            NovelSystem.MainSystem.SetLeaderID(item);
            NovelSystem.MainSystem.OnEnd(() =>
            {
                DataManager.RemoveStartNovel();
            });
            GameManager.ChangeScene(GameManager.Scenes.Novel, DataManager.RemoveRankingData);
        }
        else
        {
            DataManager.RemoveStartNovel();
            GameManager.ChangeScene(GameManager.Scenes.Game, () =>
            {
                SoundManager.UnLoadAllBGMFile();

                //ランキング情報をきれいする
                DataManager.RemoveRankingData();
            }, true, true, GameBattleObjectContainer.Load, GameScene.InitProgress);
        }
    }

    /// <summary>
    /// Confirm button for a normal quest. _isRequesting drops repeated taps until the request fails
    /// or the player answers NO. If the ranking item toggle is on and the user owns at least one
    /// ranking-point-up item, the player is asked before one item is spent; otherwise the quest
    /// starts at once with no item.
    /// </summary>
    public void OnConfirmOKButton()
    {
        if (_isRequesting)
        {
            return;
        }
        SoundManager.PlaySE("Common", "decision");
        _isRequesting = true;
        Debug.Log("DataManager.QuestStart( AreaID : " + AreaStatus.AreaId + ", stageCount : " + StageStatus.StageId +", Friend : " + FriendStatus.userName);

        var useUseItem = false;
        // Stays null unless every item check below passes, and a null list means no item is sent
        // with the request.
        System.Collections.Generic.List<UseItemDataDto> useItem = null;

        //  ランキング用アイテムチェック
        if (_confirmDisplay.UseFlag)
        {
            //  ランキング用アイテムの所持数を取得
            if (DataManager.GetRankigPointUpNum() > 0)
            {
                //  ランキング用アイテムを取得
                MasterItemData rankingMasterItemData = DataManager.GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
                if (rankingMasterItemData != null)
                {
                    // Exactly one ranking-point-up item is requested per quest start.
                    useItem = new System.Collections.Generic.List<UseItemDataDto>();
                    UseItemDataDto useItemData = new UseItemDataDto();
                    useItemData.id = rankingMasterItemData.id;
                    useItemData.num = 1;
                    useItem.Add(useItemData);
                    useUseItem = true;
                }
            }
            else
            {
                // With the toggle on but no item owned, the quest still starts without an item;
                // the only trace is this log entry.
                Debug.LogError("Ranking Point Up Have Num less than 1!!");
            }
        }

        if (useUseItem)
        {
            //ランキング用アイテムを使用するか確認
            ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
            confirmWindow.MainText = Localize.Get("quest_ranking_item_use_confirm");
            // The window is created under the top UI root and placed on the MenuEventFront layer,
            // so it draws above the confirm screen.
            confirmWindow.gameObject.layer = (int)Layer.MenuEventFront;

            confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO,
                cw =>
                {
                    // Declining the item cancels the whole start, not only the item use, so the
                    // guard is released for the next tap.
                    _isRequesting = false;
                    cw.Close();
                });
            confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, cw =>
            {
                // Records an item-use action event before the start request is sent.
                SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly(SimbaConstants.ITEM_USE, string.Empty);
                CommonQuestStart(useItem);
                cw.Close();
            });

            confirmWindow.Open();
        }
        else
        {
            CommonQuestStart(useItem);
        }
    }

    /// <summary>
    /// Sends the quest start request with the chosen area, stage, helper, party and optional items.
    /// On success it moves the tutorial state forward if needed, fades out the BGM over one second
    /// and hands over to ChangeQuest, directly or after the start-novel check. On failure it only
    /// releases _isRequesting.
    /// </summary>
    private void CommonQuestStart(System.Collections.Generic.List<UseItemDataDto> useItem)
    {
        UchihimeGameService.Instance.QuestStart(AreaStatus.AreaId, StageStatus.StageId, FriendStatus, activeParty, useItem,
            () =>
            {
                // NOTE:バトル開始したらクエスト開始する
                if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1)
                {
                    TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_2);
                }
                // (BUG29088) 2回目の戦闘開始前にクエスト開始していると2000ダメージなのにインセンティブ出る不具合に対応
                else if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2)
                {
                    // NOTE:3回目の戦闘開始したらチュートリアル終了するように変更したのに伴い、遷移先変更
                    TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_STAGE_3);
                }

                Debug.Log("onSuccess!! - DataManager.QuestStart");
                SoundManager.StopBGMFadeOut(1f);
                // When a start novel is pending, QuestNovelTextCheck decides which script string
                // ChangeQuest receives; a null or empty result goes to the battle without a story
                // scene.
                if (DataManager.Instance.IsStartNovel())
                {
                    // クエスト開始許可成功
                    DataManager.Instance.QuestNovelTextCheck(DataManager.GetStartNovel(),
                        ChangeQuest);
                }
                else
                {
                    ChangeQuest(null);
                }
            },
            errorInfo =>
            {
                Debug.Log("onFail!! - DataManager.QuestStart");
                _isRequesting = false;
            });
    }

    /// <summary>
    /// Enables or disables the button's UIButtonMessage and tints the first UISprite and UILabel
    /// under it white when active or gray when inactive. It expects all three components to be
    /// present.
    /// </summary>
    public void SetConfirmButtonSprite(GameObject go, bool active)
    {
        go.GetComponent<UIButtonMessage>().enabled = active;
        var widget = go.transform.GetComponentInChildren<UISprite>();
        var label = go.transform.GetComponentInChildren<UILabel>();
        if (active)
        {
            widget.color = Color.white;
            label.color = Color.white;
        }
        else
        {
            widget.color = Color.gray;
            label.color = Color.gray;
        }
    }

    /// <summary>
    /// Closes the given window, then either offers the shop when the paid currency is below the
    /// recovery price, or buys a stamina recovery. After the success dialog has closed,
    /// SwitchFriend runs again to redo the cost check with the new stamina.
    /// </summary>
    private void CostCharge(ConfirmWindow confirm)
    {
        confirm.Close();
        if (GameDefine.QUEST_COST_RECOVERY_COST > DataManager.GetRealMoney())
        {
            var shopSwitcher = CommonWindowBase.Create<ConfirmWindowItemCount>(_homeManager.gameObject);
            shopSwitcher.MainText = Localize.Get("gacha_star_fail_window_confirm");
            shopSwitcher.Count = DataManager.GetRealMoney();
            shopSwitcher.Item = ConfirmWindowItemCount.ItemType.STAR;
            shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, close =>
            {
                close.Close();
            });
            shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, toShop =>
            {
                // The shop switch is attached to endAction so it runs after the window has
                // finished closing.
                toShop.endAction = () =>
                {
                    _homeManager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1f);
                };
                toShop.Close();
            });
            shopSwitcher.Open();
        }
        else
        {
            UchihimeGameService.Instance.PaymentQuestCostRecovery(() =>
            {
                var confirmDialog = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
                confirmDialog.MainText = Localize.Get("shop_home_cure_confirm_ok");
                confirmDialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, ok =>
                {
                    ok.Close();
                    ok.endAction = () =>
                    {
                        StartCoroutine(SwitchFriend());
                    };
                });
                confirmDialog.Open();
            }, errorInfo =>
            {
                Debug.LogError("PaymentQuestCostRecovery Fail!");
            });
        }
    }

    /// <summary>
    /// Creates the quest data on first use, then refreshes it on every call. This must run before
    /// any Get...AreaList call returns a list.
    /// </summary>
    public void UpdateQuestStatus()
    {
        if (_data == null)
        {
            _data = new QuestManagerData();
        }
        _data.UpdateData();
    }

    /// <summary>
    /// Sorted story areas, or null with a logged error if UpdateQuestStatus has not run yet. The
    /// five getters below follow the same pattern for their own categories.
    /// </summary>
    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetNormalAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedNormalList();
    }

    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetEventAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedEventList();
    }

    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetRankingEventAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedRankingEventList();
    }

    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetTowerEventAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedTowerEventList();
    }
    
    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetLeagueAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedLeagueList();
    }
    
    public System.Collections.Generic.IList<QuestManagerData.AreaData> GetLeagueEventAreaList()
    {
        if (_data == null)
        {
            Debug.LogError("Not initialized questdata");
            return null;
        }
        return _data.GetSortedLeagueEventList();
    }

    //  イベントクエストが開催中かどうか
    public bool IsEventAreaOpen()
    {
        bool answer = false;
        System.Collections.Generic.IList<QuestManagerData.AreaData> questAreaList = GetEventAreaList();
        foreach (QuestManagerData.AreaData questArea in questAreaList)
        {
            if (questArea.Quest.IsOpen())
            {
                answer = true;
                break;
            }
        }
        return answer;
    }

    //  争奪戦クエストが開催中かどうか
    public bool IsRankingAreaOpen()
    {
        QuestAreaInfo questArea = DataManager.GetActiveRankingQuest();
        if (questArea != null)
        {
            return questArea.IsOpen();
        }
        return false;
    }

    // 覇王トップへ切り替えるかどうか
    public bool IsRankingAreaView()
    {
        var questArea = DataManager.GetActiveRankingQuest();
        if (questArea != null)
        {
            return questArea.IsViewRanking();
        }
        return false;
    }

    // 塔クエストのトップへ切り替えるかどうか
    public bool IsTowerAreaView()
    {
        var questArea = DataManager.GetActiveTowerQuest();
        if (questArea != null)
        {
            return questArea.IsViewTower();
        }
        return false;
    }
    
    // 武闘大会が開催中かどうか
    public bool IsLeagueEventAreaOpen()
    {
        var questArea = DataManager.Instance.GetActiveLeagueEventQuest();
        if (questArea != null)
        {
            return questArea.IsOpen();
        }
        return false;
    }

    /// <summary>
    /// Whether the league event screens should be shown, which can differ from
    /// IsLeagueEventAreaOpen; false with no active league event quest.
    /// </summary>
    public bool IsLeagueEventAreaView()
    {
        var questArea = DataManager.Instance.GetActiveLeagueEventQuest();
        if (questArea != null)
        {
            return questArea.IsViewLeagueEvent();
        }
        return false;
    }

    /// <summary>
    /// Sets the chosen area directly, without the open check and screen switch that OnAreaCell
    /// performs.
    /// </summary>
    public void SetAreaData(QuestManagerData.AreaData data)
    {
        AreaStatus = data;
    }

    /// <summary>
    /// Looks up an area by id across the normal, event, ranking, tower, league and league event
    /// lists, in that order, stopping at the first list with a match. Inside one list the loop does
    /// not break, so if two entries share the id the later one is returned. With no match at all
    /// the result is null.
    /// </summary>
    public QuestManagerData.AreaData GetQuestAreaByAreaId(int areaId)
    {
        QuestManagerData.AreaData target = null;

        System.Collections.Generic.IList<QuestManagerData.AreaData> questAreaList = GetNormalAreaList();
        foreach (QuestManagerData.AreaData questArea in questAreaList)
        {
            if (questArea.AreaId == areaId)
            {
                target = questArea;
            }
        }

        if (target == null)
        {
            questAreaList = GetEventAreaList();
            foreach (QuestManagerData.AreaData questArea in questAreaList)
            {
                if (questArea.AreaId == areaId)
                {
                    target = questArea;
                }
            }
        }

        if (target == null)
        {
            questAreaList = GetRankingEventAreaList();
            foreach (QuestManagerData.AreaData questArea in questAreaList)
            {
                if (questArea.AreaId == areaId)
                {
                    target = questArea;
                }
            }
        }

        if (target == null)
        {
            questAreaList = GetTowerEventAreaList();
            foreach (QuestManagerData.AreaData questArea in questAreaList)
            {
                if (questArea.AreaId == areaId)
                {
                    target = questArea;
                }
            }
        }

        if (target == null)
        {
            questAreaList = GetLeagueAreaList();
            foreach (QuestManagerData.AreaData questArea in questAreaList)
            {
                if (questArea.AreaId == areaId)
                {
                    target = questArea;
                }
            }
        }

        if (target == null)
        {
            questAreaList = GetLeagueEventAreaList();
            foreach (QuestManagerData.AreaData questArea in questAreaList)
            {
                if (questArea.AreaId == areaId)
                {
                    target = questArea;
                }
            }
        }
        
        return target;
    }

    /// <summary>
    /// Finds the nearest HomeSceneManager among this object's parents on first use and caches it in
    /// _homeManager.
    /// </summary>
    public HomeSceneManager GetHomeSceneManager()
    {
        if (_homeManager == null)
        {
            _homeManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        }
        return _homeManager;
    }
    
    /// <summary>
    /// 武闘大会に出撃できるかどうか
    /// </summary>
    /// <param name="onResult"></param>
    /// <param name="onLifeRecover"></param>
    public void CheckLeagueLife(Action<bool> onResult, Action onLifeRecover)
    {
        // Some league life left lets the caller go ahead at once with true. At zero or below, a
        // recovery offer is shown and onResult gets false immediately, without waiting for the
        // player's answer; onLifeRecover runs only after a successful recovery.
        if (0 < DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow())
        {
            onResult.Invoke(true);
            return;
        }

        var cw = CommonWindowBase.Create<ConfirmWindow>(GetHomeSceneManager().gameObject);
        // Moon pieces take priority: the prompt shows the moon-piece price when the user has
        // enough, and the paid price otherwise.
        if (DataManager.GetMoonPiece() >= GameDefine.LIFE_RECOVERY_COST_MOON_PIECE)
        {
            cw.MainText = string.Format(Localize.Get("league_no_life_moon_piece"),GameDefine.LIFE_RECOVERY_COST_MOON_PIECE);    
        }else
        {
            cw.MainText = string.Format(Localize.Get("league_no_life"), GameDefine.LIFE_RECOVERY_COST);
        }
        cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, _window => { _window.Close(); });
        cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, _window =>
        {
            _window.Close();
            // The currency is checked again when YES is tapped, in the same order: moon pieces,
            // then enough paid currency, then a shop prompt.
            if (DataManager.GetMoonPiece() >= GameDefine.LIFE_RECOVERY_COST_MOON_PIECE)
            {
                UchihimeGameService.Instance.MoonPieceLeagueLifeRecovery(() =>
                    {
                        var confirmDialog = CommonWindowBase.Create<ConfirmWindow>(GetHomeSceneManager().gameObject);
                        confirmDialog.MainText = Localize.Get("league_life_recoverd");
                        confirmDialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, _window2 => { _window2.Close();});
                        confirmDialog.Open();
                        // Runs right after the success dialog opens, without waiting for the
                        // player to close it.
                        onLifeRecover.Invoke();
                    }, errorInfo =>
                    {
                        // A failed recovery is only logged; onLifeRecover is not called.
                        Debug.LogWarning("LeagueLifeRecovery Fail!");
                    });   
            }else 
            if (DataManager.GetRealMoney() >= GameDefine.LIFE_RECOVERY_COST)
            {
                UchihimeGameService.Instance.PaymentLeagueLifeRecovery(() =>
                    {
                        var confirmDialog = CommonWindowBase.Create<ConfirmWindow>(_homeManager.gameObject);
                        confirmDialog.MainText = Localize.Get("league_life_recoverd");
                        confirmDialog.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, _window3 => { _window3.Close();});
                        confirmDialog.Open();
                        onLifeRecover.Invoke();
                    }, errorInfo =>
                    {
                        Debug.LogWarning("PaymentQuestLeagueLifeRecovery Fail!");
                    });
            }
            else
            {
                // Not enough of either currency: the prompt shows the paid balance and can switch
                // to the shop as soon as it closes.
                var shopSwitcher = CommonWindowBase.Create<ConfirmWindowItemCount>(_homeManager.gameObject);
                shopSwitcher.MainText = Localize.Get("gacha_star_fail_window_confirm");
                shopSwitcher.Count = DataManager.GetRealMoney();
                shopSwitcher.Item = ConfirmWindowItemCount.ItemType.STAR;
                shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, _window4 => { _window4.Close(); });
                shopSwitcher.AddButtonData(ConfirmWindow.ButtonData.ButtonType.TO_SHOP, _window4 =>
                {
                    _window4.Close();
                    _homeManager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1f);
                });
                shopSwitcher.Open();
            }
        });
        cw.Open();
        onResult.Invoke(false);
    }

    /// <summary>
    /// 武闘大会クエストスタート処理
    /// ランキング用アイテム利用確認
    /// </summary>
    public void LeagueStart()
    {
        if (_isRequesting)
        {
            return;
        }
        _isRequesting = true;
        System.Collections.Generic.List<UseItemDataDto> useItems = null;

        // ランキング用アイテムチェック
        if (_confirmDisplay.UseFlag)
        {
            // ランキング用アイテムの所持数を取得
            if (DataManager.GetRankigPointUpNum() > 0)
            {
                // ランキング用アイテムを取得
                MasterItemData rankingMasterItemData = DataManager.GetMasterItemData(GameDefine.ItemType.RANKING_POINT_UP);
                if (rankingMasterItemData != null)
                {
                    useItems = new System.Collections.Generic.List<UseItemDataDto>();
                    useItems.Add(new UseItemDataDto() { id = rankingMasterItemData.id,num = 1});
                }
            }
            else
            {
                Debug.Log("Ranking Point Up Have Num less than 1!!");
            }
        }

        // A null list covers both a toggle that is off and the case where no item could be found,
        // so the start goes ahead without asking.
        if (useItems == null)
        {
            _LeagueStart();
            return;
        }
        //ランキング用アイテムを使用するか確認
        ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
        confirmWindow.MainText = Localization.Get("league_event_deck_item_use_confirm");
        confirmWindow.gameObject.layer = (int)Layer.MenuEventFront;

        confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cw) =>
        {
            // Declining cancels the start and releases the request guard.
            _isRequesting = false;
            cw.Close();
        });
        confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (cw) =>
        {
            cw.Close();
            _LeagueStart(useItems);
            // The item-use event is sent after the start request has been issued.
            SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly(SimbaConstants.ITEM_USE,string.Empty);
            
        });
        
        confirmWindow.Open();
    }

    /// <summary>
    /// Sends the league quest start. For a league event area, the stored league event ranking data
    /// is cleared before the request. On success it goes either to the battle, through the
    /// league-specific scene change, or to a pending start novel; on failure it only releases
    /// _isRequesting so the player can try again.
    /// </summary>
    private void _LeagueStart(System.Collections.Generic.List<UseItemDataDto> useItems = null)
    {
        if (AreaStatus.Quest.IsLeagueEvent)
        {
            DataManager.Instance.RemoveLeagueEventRankingData();
        }
        UchihimeGameService.Instance.QuestStart(AreaStatus.AreaId, StageStatus.StageId, FriendStatus, activeParty,
            useItems,
            () =>
            {
                if (!DataManager.Instance.IsStartNovel())
                {
                    GameManager.Instance.ChangeSceneToGameFromLeague();
                }
                else
                {
                    DataManager.Instance.QuestNovelTextCheck(DataManager.GetStartNovel(),
                        (string novel) =>
                        {
                            // Unlike ChangeQuest, only null skips the novel here, so an empty
                            // string would still go to the Novel scene.
                            if (novel != null)
                            {
                                NovelSystem.MainSystem.SetNovelScript(novel);
                                int item = DataManager.GetUserStatus().GetPartyHime(0).GetId();
                                NovelSystem.MainSystem.SetLeaderID(item);

                                NovelSystem.MainSystem.OnEnd(() =>
                                {
                                    DataManager.RemoveStartNovel();
                                });

                                // The novel's OnEnd callback removes the stored start novel, the
                                // same cleanup that ChangeQuest sets up.
                                GameManager.ChangeScene(GameManager.Scenes.Novel);
                            }
                            else
                            {
                                GameManager.Instance.ChangeSceneToGameFromLeague();
                            }
                        }
                    );
                }
            },
            errorInfo =>
            {
                _isRequesting = false;
            });
    }
}
