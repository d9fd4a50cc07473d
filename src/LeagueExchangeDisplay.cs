/*
 * Shows the league exchange list in the home scene and runs the exchange flow from its cells. On
 * enable, InitList builds a ticket status panel from the user's league items. It then keeps the
 * daily exchange offers of league event types that are open now and unlocked, sorts them and binds
 * them to virtual cells drawn by nine pooled real cells. Scroll position is stored in
 * scrollPosInfo on disable and on a cell tap, and restored by the next build. A confirmed exchange
 * opens a result window whose close button rebuilds the list, and the back button switches to the
 * display picked from _backDisplay.
 */
using System.Collections;
using System.Collections.Generic;
using TalsaRa;
using UnityEngine;

public class LeagueExchangeDisplay : DisplayBase
{
    /// <summary>
    /// Serialized, so the saved list count and scroll rate persist while the display is disabled;
    /// it is read by GetCurrentScrollRate and written by SaveLastScrollInfo.
    /// </summary>
    [SerializeField]
    private TalsaRa.ListDragPosInfo scrollPosInfo;

    private HomeSceneManager _manager;

    private TalsaRa.ListDragArea _listDragArea;

    /// <summary>
    /// One virtual cell per open exchange, in displayOrder, each given its index in the list.
    /// </summary>
    private List<ListVirtualCellBase> _virtualCells;

    /// <summary>
    /// Fixed pool of nine real cells, created on each InitList that has offers and cleared by
    /// ListClear.
    /// </summary>
    private List<LeagueExchangeRealCell> _realCells;

    /// <summary>
    /// Rebuilt from scratch on each InitList, so it only reflects offers open at that moment.
    /// </summary>
    private List<ExchangeInfoDto> _validExchangeInfos;

    private List<UserExchangeHistory> _exchangeHistory;

    /// <summary>
    /// Set by SetBackDisplay and reset to NONE after each back navigation, so a caller has to set
    /// it again before every visit.
    /// </summary>
    private HomeSceneManager.DisplayState _backDisplay;

    private const int REAL_CELL_MAX = 9;

    private const int REAL_CELL_MIN = 4;

    /// <summary>
    /// The list area is one column of 150 by 580 cells scrolling vertically, and its scroll bar
    /// stays hidden until InitList finds more than four offers.
    /// </summary>
    public override void OnStart()
    {
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.LEAGUE_EXCHANGE, this);
        _listDragArea = CommonListDragArea.Create(base.gameObject);
        _listDragArea.CellHeight = 150f;
        _listDragArea.CellWidth = 580f;
        _listDragArea.MaxPerLine = 1;
        _listDragArea.ScrollDirection = TalsaRa.ListDragObject.ScrollDirection.VERTICAL;
        _listDragArea.ScrollBar.SetHide();
    }

    public override void OnEnableStart()
    {
        SetActive(true);
        _listDragArea.enabled = true;
        _manager.GetHeaderComponent().SetTitleBar(Localize.Get("league_exchange_title"), HomeHeaderButton.LeftType.BACK, OnBackButton);
        // Runs as a coroutine because InitList has to wait a frame for the old status panel to be
        // destroyed.
        StartCoroutine(InitList());
    }

    public override void OnEnableComplete()
    {
        _manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
    }

    public override void OnDisableStart()
    {
        // Saved here, before OnDisableComplete clears the list, so the scroll bar still holds the
        // current position.
        SaveLastScrollInfo();
    }

    public override void OnDisableComplete()
    {
        if (_listDragArea != null)
        {
            // Removes the "Status" panel clone that InitList put inside the drag object.
            Object.Destroy(_listDragArea.DragObject.transform.Find("Status").gameObject);
            _listDragArea.ListClear();
        }
        _manager.GetFooterComponent().SetWhite(new HomeFooterTab.TabType[0]);
        SetActive(false);
    }

    private IEnumerator InitList()
    {
        // Fetched again on every build, so a rebuild after an exchange sees the new counts toward
        // unlock limits.
        this._exchangeHistory = DataManager.GetUserExchangeHistory();
        if (_listDragArea != null)
        {
            Transform oldStatus = _listDragArea.DragObject.transform.Find("Status");
            if (oldStatus != null)
            {
                Object.Destroy(oldStatus.gameObject);
            }
            _listDragArea.ListClear();
        }
        // Object.Destroy only takes effect at the end of the frame, so waiting one frame keeps the
        // old "Status" from living beside the new clone of the same name.
        yield return null;
        // The template under Header stays hidden; a clone is parented to the drag object so the
        // panel scrolls with the cells.
        GameObject standardStatus = transform.Find("Header/Status").gameObject;
        standardStatus.SetActive(false);
        GameObject statusObject = Object.Instantiate(standardStatus) as GameObject;
        GameUtility.InitializeLocalTransform(_listDragArea.DragObject.gameObject, statusObject);
        statusObject.transform.localPosition = new Vector3(0f, 130f, 0f);
        statusObject.name = "Status";
        statusObject.SetActive(true);
        GameObject ticketsObject = statusObject.transform.Find("Tickets").gameObject;
        MasterItemData leagueItemData = DataManager.GetMasterItemData(GameDefine.ItemType.LEAGUE_ITEM);
        GameObject leagueItemObject = ticketsObject.transform.Find("Ticket").gameObject;
        leagueItemObject.transform.Find("Name").GetComponent<UILabel>().text = leagueItemData.name;
        UserItemData userLeagueItemData = DataManager.GetUserStatus().GetItemData(GameDefine.ItemType.LEAGUE_ITEM, 0);
        // Stays zero when the user holds no league item.
        int ticketCount = 0;
        if (userLeagueItemData != null)
        {
            ticketCount = userLeagueItemData.num;
        }
        leagueItemObject.transform.Find("Count").GetComponent<UILabel>().text = ticketCount.ToString();
        int printCount = 0;
        List<UserItemData> specialList = DataManager.GetUserStatus().GetItemList(GameDefine.ItemType.LEAGUE_ITEM_SPECIAL);
        // Ascending id order sets the row order. Each extra row sits 56 units under the previous
        // one: with two special tickets the rows are at -56 and -112, the background grows by 112
        // and the panel moves up from 130 to 242.
        specialList.Sort((x, y) => x.id - y.id);
        foreach (UserItemData userData in specialList)
        {
            printCount++;
            GameObject specialObject = Object.Instantiate(leagueItemObject) as GameObject;
            specialObject.name = "SpecialTicket_" + printCount;
            GameUtility.InitializeLocalTransform(ticketsObject, specialObject);
            specialObject.transform.localPosition = new Vector3(0f, (float)(-56 * printCount), 0f);
            MasterItemData itemMaster = DataManager.GetMasterItemData(userData.id);
            specialObject.transform.Find("Name").GetComponent<UILabel>().text = itemMaster.name;
            specialObject.transform.Find("Count").GetComponent<UILabel>().text = userData.num.ToString();
            specialObject.transform.Find("Icon").GetComponent<UISprite>().spriteName = GameDefine.GetItemDataSpriteName(new ItemData(itemMaster.GetItemType(), userData.id, userData.num, 0));
        }
        GameObject backObject = statusObject.transform.Find("Background").gameObject;
        backObject.GetComponent<UISprite>().height += 56 * printCount;
        statusObject.transform.localPosition += new Vector3(0f, (float)(56 * printCount), 0f);
        List<ExchangeInfoDto> exchangeInfos = DataManager.GetDailyData().itemExchange.FindAll((ExchangeInfoDto obj) => GameDefine.EventTypeWithString(obj.eventType) == GameDefine.EventType.LEAGUE || GameDefine.EventTypeWithString(obj.eventType) == GameDefine.EventType.LEAGUE_EVENT);
        // FindAll returns an empty list rather than null, so an empty result opens the empty
        // window and no cells are built.
        if (exchangeInfos == null || exchangeInfos.Count == 0)
        {
            OpenExchangeInfoEmptyWindow();
        }
        else
        {
            _validExchangeInfos = new List<ExchangeInfoDto>();
            foreach (ExchangeInfoDto exchangeInfoDto in exchangeInfos)
            {
                ulong startTime = exchangeInfoDto.startDate;
                // An endDate of 0 means the offer has no end.
                ulong endTime = ((exchangeInfoDto.endDate != 0) ? exchangeInfoDto.endDate : ulong.MaxValue);
                ulong now = DataManager.GetNowUnixTime();
                // Both bounds are inclusive.
                if (now >= startTime && now <= endTime)
                {
                    if (exchangeInfoDto.releaseExchangeId == 0)
                    {
                        _validExchangeInfos.Add(exchangeInfoDto);
                    }
                    else
                    {
                        // A chained offer is only shown if its prerequisite is already in the
                        // valid list. So the prerequisite must come earlier in itemExchange and be
                        // open now, and the user's history must have reached the prerequisite's
                        // exchangeLimitCount.
                        ExchangeInfoDto blockExchange = _validExchangeInfos.Find((ExchangeInfoDto obj) => obj.exchangeId == exchangeInfoDto.releaseExchangeId);
                        if (blockExchange == null)
                        {
                            continue;
                        }
                        UserExchangeHistory history = _exchangeHistory.Find((UserExchangeHistory obj) => obj.exchangeId == exchangeInfoDto.releaseExchangeId);
                        if (history != null && history.count >= blockExchange.exchangeLimitCount)
                        {
                            _validExchangeInfos.Add(exchangeInfoDto);
                        }
                    }
                }
            }
            // Ascending displayOrder; List.Sort is not stable, so offers with equal displayOrder
            // may come out in any order.
            _validExchangeInfos.Sort((ExchangeInfoDto x, ExchangeInfoDto y) => (x.displayOrder > y.displayOrder) ? 1 : ((x.displayOrder < y.displayOrder) ? (-1) : 0));
            int currentCelNum = 0;
            _virtualCells = new List<ListVirtualCellBase>();
            foreach (ExchangeInfoDto data in _validExchangeInfos)
            {
                LeagueExchangeVirtualCell virtualCell = new LeagueExchangeVirtualCell(data, currentCelNum);
                _virtualCells.Add(virtualCell);
                currentCelNum++;
            }
            _listDragArea.SetVirtualCellList(_virtualCells);
            _realCells = new List<LeagueExchangeRealCell>();
            // Nine real cells are made whatever the offer count, and the list area reuses them for
            // the visible rows.
            for (int j = 0; j < 9; j++)
            {
                GameObject cellObject = Object.Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "LeagueExchangeCell")) as GameObject;
                LeagueExchangeRealCell realCell = cellObject.GetComponent<LeagueExchangeRealCell>();
                realCell.name = "LeagueExchangeCell_" + j;
                realCell.ClickAction = OnClickCell;
                _realCells.Add(realCell);
                _listDragArea.CellAdd(realCell);
            }
            float topPadding = -90f;
            float dragSizeHeight = 250f;
            float dragSizeWidth = 150f;
            // With a screen height of 1136, bottomPadding is 1136 - 250 - 150 - 90 = 646, the
            // height of the draggable band.
            float bottomPadding = UIRootScreenAdjust.ScreenSize.y - dragSizeHeight - dragSizeWidth + topPadding;
            // Scrolling is only turned on for more than four offers; with four or fewer the cells
            // fit and the scroll bar stays hidden.
            if (_validExchangeInfos.Count > 4)
            {
                _listDragArea.DragRect = new Rect((float)(-1) * UIRootScreenAdjust.ScreenSize.x / 2f, (float)(-1) * UIRootScreenAdjust.ScreenSize.y / 2f + dragSizeWidth, UIRootScreenAdjust.ScreenSize.x, bottomPadding);
                // The view rect starts two cell heights (300) under the drag rect. Its height is
                // 150 × (9 / 1 - 1) = 1200, room for eight rows.
                _listDragArea.ViewRect = new Rect((float)(-1) * UIRootScreenAdjust.ScreenSize.x / 2f, (float)(-1) * UIRootScreenAdjust.ScreenSize.y / 2f + dragSizeWidth - _listDragArea.CellHeight * 2f, UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * (9 / _listDragArea.MaxPerLine - 1));
                _listDragArea.ScrollBar.scrollBaseLength = (int)bottomPadding;
                // Moves the scroll bar down by 250 units, given as a fraction of the screen
                // height.
                _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0f, (0f - dragSizeHeight) / UIRootScreenAdjust.ScreenSize.y);
                _listDragArea.DragObject.scrollEnable = true;
                _listDragArea.ScrollBar.SetShow();
            }
            else
            {
                _listDragArea.DragObject.scrollEnable = false;
            }
            Vector3 screenHalfSize = UIRootScreenAdjust.ScreenHalfSize;
            // Top scroll limit: with a half height of 568 and no special tickets it is 568 - 250 -
            // 150 = 168, and each special ticket row lowers it by 56.
            float topHalfSizeHeight = screenHalfSize.y - dragSizeHeight - 150f - (float)(56 * printCount);
            // Bottom limit: row count rounded up from cells per line, times the cell height, plus
            // 150 minus the half height, minus 45. With nine cells and a half height of 568 that
            // is 1350 - 418 - 45 = 887.
            float bottomHalfSizeHeight = (float)_listDragArea.CellHeight * (float)((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) / _listDragArea.MaxPerLine) + (dragSizeWidth - screenHalfSize.y) + topPadding * 0.5f;
            _listDragArea.DragObject.edgeStart = topHalfSizeHeight;
            _listDragArea.DragObject.edgeEnd = bottomHalfSizeHeight;
            float currentScrollRate = GetCurrentScrollRate(_virtualCells.Count);
            _listDragArea.DragObject.Initialize(currentScrollRate);
            // The stored rate is clamped to 0..1 for positioning, while Initialize gets it
            // unclamped.
            _listDragArea.DragObject.SetDragObjectPosition(Mathf.Clamp01(currentScrollRate));
            yield return null;
        }
    }

    /// <summary>
    /// If the list size changed by more than one since the rate was stored, the new count is
    /// recorded with rate 0 before lastScrollRate is read. For a change of at most one, the stored
    /// rate is returned as it is.
    /// </summary>
    private float GetCurrentScrollRate(int pCurrentDataCount)
    {
        TalsaRa.ListDragPosInfo listDragPosInfo = scrollPosInfo;
        if (Mathf.Abs(listDragPosInfo.listCount - pCurrentDataCount) > 1)
        {
            if (listDragPosInfo.listCount != pCurrentDataCount)
            {
                listDragPosInfo.SetLisPosInfo(pCurrentDataCount, 0f);
            }
            else
            {
                listDragPosInfo.SetLisPosInfo(pCurrentDataCount, listDragPosInfo.lastScrollRate);
            }
        }
        return listDragPosInfo.lastScrollRate;
    }

    private void SaveLastScrollInfo()
    {
        // The ScrollBar check uses Unity's overloaded comparison, so a destroyed scroll bar counts
        // as null.
        if (_virtualCells != null && _listDragArea != null && !(_listDragArea.ScrollBar == null))
        {
            scrollPosInfo.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);
        }
    }

    public void SetBackDisplay(HomeSceneManager.DisplayState backDisplay)
    {
        _backDisplay = backDisplay;
    }

    /// <summary>
    /// Taps on cells that fail either exchange check are ignored without sound or window.
    /// </summary>
    private void OnClickCell(TalsaRa.ListRealCellBase clickedCell)
    {
        LeagueExchangeRealCell cell = clickedCell as LeagueExchangeRealCell;
        if (!cell.CanExchange() || !cell.CanExchangeByRankLimit())
        {
            return;
        }
        // Saved before the window opens so the rebuild after an exchange brings the list back to
        // this position.
        SaveLastScrollInfo();
        SoundManager.PlaySE("Common", "decision");
        StartCoroutine(ShowConfirmWindow(cell));
    }

    private IEnumerator ShowConfirmWindow(LeagueExchangeRealCell cell)
    {
        // The window exists before the data check, so a cell without items leaves it created but
        // never opened.
        ConfirmWindow window = CommonWindowBase.Create<ConfirmWindowIconTop>(base.gameObject);
        if (cell.Data == null || cell.Data.itemData == null || cell.Data.itemData[0] == null)
        {
            Debug.LogError("Item is null.");
            yield break;
        }
        ItemData firstItem = cell.Data.itemData[0];
        Debug.Log("firstItem ::" + firstItem.IconSpriteName);
        // Princess items get a full icon with abilities drawn at y 96; other items go through the
        // window's icon sprite.
        if (firstItem.type == GameDefine.ItemType.HIME)
        {
            HimeWork work = new HimeWork(firstItem.id, HimeWork.IdType.HIME, firstItem.abilities);
            PrincessIconController icon = PrincessIconController.CreateFull(window.gameObject, work, PrincessIconController.IconMode.ABILITY);
            icon.transform.localPosition = new Vector3(0f, 96f, -1f);
            icon.SetDepth(5);
        }
        else
        {
            window.IconName = GameDefine.GetItemDataSpriteName(firstItem);
        }
        // Built by hand as a child of the window so it shows the item count beside the icon.
        GameObject countLabelObj = new GameObject
        {
            transform = 
            {
                parent = window.gameObject.transform
            }
        };
        UILabel countLabel = countLabelObj.AddComponent<UILabel>();
        countLabel.pivot = UIWidget.Pivot.Left;
        countLabel.transform.localPosition = new Vector3(75f, 54f, 1f);
        countLabel.bitmapFont = Resources.Load("Shared/Font/Font", typeof(UIFont)) as UIFont;
        countLabel.fontSize = 40;
        countLabel.text = string.Format(Localize.Get("exchange_item_count"), firstItem.num);
        countLabel.color = Color.white;
        countLabel.effectColor = Color.black;
        countLabel.effectStyle = UILabel.Effect.Shadow;
        countLabel.effectDistance = new Vector2(2f, 2f);
        // The message names the item paid and how many, looked up by the cell's sourceItemId.
        window.MainText = string.Format(GameDefine.GetLocalString("league_exchange_confirm_message"), DataManager.GetMasterItemData(cell.Data.sourceItemId).name, cell.Data.sourceItemCount);
        window.MainTextAlign = ConfirmWindow.Align.CENTER;
        window.endAction = delegate
        {
        };
        window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, delegate
        {
            window.Close();
        });
        // The window closes as soon as the request is sent. Only a success callback opens the
        // result window; a failure is only logged and the list is not rebuilt.
        window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.EXCHANGE, delegate (ConfirmWindow cw)
        {
            UchihimeGameService.Instance.ExchangeIncentiveReceive(cell.Data.exchangeId, delegate (ExchangeIncentiveReceiveDto data)
            {
                ShowExchangeResultWindow(firstItem);
            }, delegate
            {
                Debug.LogError("Error: ExchangeIncentive");
            });
            cw.Close();
        });
        window.IsOutAreaClosable = true;
        window.Open();
        yield return 0;
    }

    /// <summary>
    /// Does nothing for a null item.
    /// </summary>
    private void ShowExchangeResultWindow(ItemData item)
    {
        if (item != null)
        {
            ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(base.gameObject);
            window.MainText = string.Format(Localize.Get("mypage_post_success"), GetExchangeItemName(item));
            window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate
            {
                // Rebuilding refetches history and item counts, so spent tickets and newly
                // unlocked chained offers show up.
                StartCoroutine(InitList());
                window.Close();
            });
            window.endAction = delegate
            {
                _listDragArea.enabled = true;
            };
            window.Open();
        }
    }

    /// <summary>
    /// Falls back to the placeholder text for a null item or an unknown princess id.
    /// </summary>
    private string GetExchangeItemName(ItemData item)
    {
        string retString = "not defined!!";
        if (item == null)
        {
            return retString;
        }
        if (item.type == GameDefine.ItemType.HIME)
        {
            HimeInfo himeInfo = DataManager.GetHimeInformation(item.id);
            if (himeInfo == null)
            {
                return retString;
            }
            // Princess names are built from the degree and full-name words instead of the generic
            // item name.
            return string.Format(Localize.Get("post_princess"), himeInfo.GetWord(GameDefine.HimeWordType.DEGREE), himeInfo.GetWord(GameDefine.HimeWordType.FULL_NAME));
        }
        return GameDefine.GetItemName(item);
    }

    public void OnBackButton()
    {
        // Coming back to RESULT tells the result display where it came from. If no result display
        // is registered, the target falls back to MYPAGE_TOP.
        if (_backDisplay == HomeSceneManager.DisplayState.RESULT)
        {
            DisplayBase display = _manager.GetDisplay(HomeSceneManager.DisplayState.RESULT);
            if (display != null)
            {
                ResultDisplay resultDisplay = display as ResultDisplay;
                resultDisplay.SetFromDisplay(HomeSceneManager.DisplayState.LEAGUE_EXCHANGE);
            }
            else
            {
                _backDisplay = HomeSceneManager.DisplayState.MYPAGE_TOP;
            }
        }
        else if (_backDisplay == HomeSceneManager.DisplayState.NONE)
        {
            // With no return target set, a league quest returns to the league quest top and
            // anything else returns to my page.
            if (_manager.GetQuestManager().AreaStatus.Quest.IsLeague)
            {
                _backDisplay = HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP;
            }
            else
            {
                _backDisplay = HomeSceneManager.DisplayState.MYPAGE_TOP;
            }
        }
        _manager.SwitchDisplay(_backDisplay);
        _backDisplay = HomeSceneManager.DisplayState.NONE;
    }

    /// <summary>
    /// Opened when no league offers exist. Dragging is off while it shows, and its close button
    /// navigates back instead of leaving an empty list.
    /// </summary>
    private void OpenExchangeInfoEmptyWindow()
    {
        ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
        window.MainText = Localize.Get("exchange_hitory_empty");
        window.MainTextAlign = ConfirmWindow.Align.CENTER;
        window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate (ConfirmWindow _window)
        {
            _listDragArea.enabled = true;
            // Button colliders go off before closing, so a second tap during the close cannot call
            // OnBackButton twice.
            _window.SetButtonColliderEnable(false);
            OnBackButton();
            _window.Close();
        });
        window.Open();
        _listDragArea.enabled = false;
    }
}
