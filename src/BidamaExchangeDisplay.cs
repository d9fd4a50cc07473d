/*
 * Shows the exchange list for the active tower quest's item inside the home scene. On start the
 * screen registers with HomeSceneManager and builds a one-column drag list. Each time it is
 * enabled, LoadExchangeInfos keeps the entries that are inside their time window and whose
 * prerequisite exchange is complete, sorts them, and binds them to virtual cells that nine pooled
 * real cells display. Tapping a buyable cell saves the scroll position and opens a confirm window;
 * a successful exchange opens a result window whose close button reloads the list. scrollPosInfo
 * carries the scroll position across disable and enable, and _backDisplay picks the screen that
 * the back button returns to.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TalsaRa;
using UnityEngine;
using Random = UnityEngine.Random;

#endregion

public class BidamaExchangeDisplay : DisplayBase
{
	#region Constants
	
	/// <summary>
	/// Count of real cell objects created on each load. The view height also uses it: 150 * (9 / 1
	/// - 1) = 1200.
	/// </summary>
	const int REAL_CELL_MAX = 9;
	/// <summary>
	/// Scrolling is turned on only when more than this many entries pass the filter.
	/// </summary>
	const int REAL_CELL_MIN = 4;
	
	#endregion Constants
	
	#region SerializeField
	
	[SerializeField]
	private UILabel possessionInfo;
	
	/// <summary>
	/// Used only as the source of the bitmap font for the count label built in the confirm window.
	/// </summary>
	[SerializeField]
	private UILabel itemCountFontRef;
	
	/// <summary>
	/// Holds the list size and scroll rate that were saved last, so GetCurrentScrollRate can decide
	/// whether to restore the position.
	/// </summary>
	[SerializeField]
	private ListDragPosInfo scrollPosInfo;
	
	#endregion Serialize members
	
	#region Objects
	
	private HomeSceneManager _manager;
	
	private ListDragArea _listDragArea;
	
	/// <summary>
	/// Stays null until a load finds at least one entry; SaveLastScrollInfo does nothing while it
	/// is null.
	/// </summary>
	private List<BidamaExchangeVirtualCell> _virtualCells = null;
	private List<BidamaExchangeRealCell> _realCells;
	private List<UserExchangeHistory> exchangeHistory = null;
	
	#endregion Objects
	
	#region Variables

	/// <summary>
	/// Filtered and sorted entries, rebuilt on every load. The prerequisite check also searches it
	/// for entries accepted earlier in the same loop.
	/// </summary>
	private List<ExchangeInfoDto> data;
	
	/// <summary>
	/// Defaults to NONE. OnBackButton resets it to NONE after each switch.
	/// </summary>
	private HomeSceneManager.DisplayState _backDisplay;
	private List<ExchangeInfoDto> exchangeInfos;

    private Action<string> onEnd;

    #endregion Variables
	
	#region Methods

	public override void OnStart()
	{
		// HomeSceneManagerをセット
		_manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		// Registering under SHOP_EXCHANGE_BIDAMA lets SwitchDisplay bring this screen up.
		_manager.RegistDisplay(HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA, this);
		
		_listDragArea = CommonListDragArea.Create(gameObject);
		// The edge and view-rect sums in LoadExchangeInfos read CellHeight and MaxPerLine back
		// from the drag area.
		_listDragArea.CellHeight = 150;
		_listDragArea.CellWidth = 580;
		_listDragArea.MaxPerLine = 1;
		_listDragArea.ScrollBar.SetHide();
	}

    /// <summary>
    /// Opened when the tower has no exchange entries. Dragging stays off while it is open; its
    /// close button turns dragging back on, disables its own collider, goes back through
    /// OnBackButton, then closes.
    /// </summary>
    private void OpenExchangeInfoEmptyWindow()
    {
        var ok = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
		ok.MainText = Localize.Get("exchange_hitory_empty");
		ok.MainTextAlign = ConfirmWindow.Align.CENTER;
        ok.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, obj2 => {
            _listDragArea.enabled = true;
            obj2.SetButtonColliderEnable(false);
            OnBackButton();
            obj2.Close();
        }, 0.0f);
		ok.Open();
		_listDragArea.enabled = false;
    }

	public override void OnUpdate()
	{
		
	}

	public override void OnDisableStart()
	{
        // The position is stored on the way out, so the next load can restore it if the list size
        // barely changed.
        SaveLastScrollInfo();
    }

	public override void OnEnableStart()
	{
		SetActive(true);
		_listDragArea.enabled = true;
		_manager.GetHeaderComponent().SetTitleBar(
			Localize.Get("exchange_bidama_title"),
			HomeHeaderButton.LeftType.BACK,
			OnBackButton,
			HomeHeaderButton.RightType.NONE);
        // LoadExchangeInfos fetches the history again at its start, so the list always uses the
        // latest copy.
        exchangeHistory = DataManager.GetUserExchangeHistory(); 
        StartCoroutine(LoadExchangeInfos());
	}

	public override void OnEnableComplete()
	{
		_manager.GetFooterComponent().SetBlack(HomeFooterTab.TabType.NONE);
	}
		
	public override void OnDisableComplete()
	{
		if (_listDragArea != null)
		{
			// Removes the cells of this visit; the next enable rebuilds them from scratch.
			_listDragArea.ListClear();
		}
		// HomeFooterTabを白色に戻す
		_manager.GetFooterComponent().SetWhite();
		SetActive(false);
	}

	public void ShowScrollBar()
	{
		if(_listDragArea.ScrollBar != null)
		{
			_listDragArea.ScrollBar.SetShow();
		}
	}

	public void HideScrollBar()
	{
		if(_listDragArea.ScrollBar != null)
		{
			_listDragArea.ScrollBar.SetHide();
		}
	}


	/// <summary>
	/// ◇◇_REQ/UI/023_交換所_メダル_交換システム.png バックボタン
	/// </summary>
	public void OnBackButton()
	{
		// If the target is RESULT and that display exists, it is told this screen was the source;
		// otherwise the target falls back to MYPAGE_TOP. NONE goes to the tower top while the
		// tower area view is active, else to my page. Any other target is kept only during the
		// tower area view.
		if (_backDisplay == HomeSceneManager.DisplayState.RESULT)
		{
			DisplayBase display = _manager.GetDisplay(HomeSceneManager.DisplayState.RESULT);
			if (display != null)
			{
				ResultDisplay resultDisplay = display as ResultDisplay;
				resultDisplay.SetFromDisplay(HomeSceneManager.DisplayState.SHOP_EXCHANGE_BIDAMA);
			}
			else// 無かったら強制的にmypageへ
			{
				_backDisplay = HomeSceneManager.DisplayState.MYPAGE_TOP;
			}
		}
		else if (_backDisplay == HomeSceneManager.DisplayState.NONE)
		{
			// タワー中であればタワーのトップに
			if (_manager.GetQuestManager().IsTowerAreaView())
			{
				_backDisplay = HomeSceneManager.DisplayState.QUEST_TOWER_TOP;
			}
			// 無かったら強制的にmypageへ
			else
			{
				_backDisplay = HomeSceneManager.DisplayState.MYPAGE_TOP;
			}
		}
		else
		{
			if (!_manager.GetQuestManager().IsTowerAreaView())
			{
				_backDisplay = HomeSceneManager.DisplayState.MYPAGE_TOP;
			}
		}
		_manager.SwitchDisplay(_backDisplay);
		// Resetting to NONE means a later entry without SetBackDisplay uses the default routing.
		_backDisplay = HomeSceneManager.DisplayState.NONE;
	}

	public void SetBackDisplay(HomeSceneManager.DisplayState backDisplay)
	{
		_backDisplay = backDisplay;
	}
	
	private GameDefine.ExchangeStatusType GetExchangeStatusType(ExchangeInfoDto dto)
	{
		// The dto is ignored and SHOW is returned for every entry.
		return GameDefine.ExchangeStatusType.SHOW;
	}

    #region Network

	/// <summary>
	/// 교환 정보 취득
	/// </summary>
	private IEnumerator LoadExchangeInfos()
	{
        // Clears the old list and shows the item count owned for the active tower, then waits one
        // frame before building the new list.
        exchangeHistory = DataManager.GetUserExchangeHistory(); 
        // The tower id of the active tower quest selects both the owned item count and the
        // exchange list.
        QuestAreaInfo qInfo = DataManager.GetActiveTowerQuest();
        int towerItemNum = DataManager.GetTowerItemNum(qInfo.tower.towerId);
        possessionInfo.text = string.Empty + towerItemNum;
        if (_listDragArea != null)
        {
            _listDragArea.ListClear();
        }
        yield return null;

        data = new List<ExchangeInfoDto>();
        exchangeInfos = DataManager.GetExchangeInfo(qInfo.tower.towerId, GameDefine.EventType.TOWER);

        if(exchangeInfos == null || exchangeInfos.Count == 0)//교환대상리스트 없음
        {
            OpenExchangeInfoEmptyWindow();
        }
        else
        {
            /*교환*/
            for (int i = 0; i < exchangeInfos.Count; i++)
            {
                ExchangeInfoDto e = exchangeInfos[i];
                ulong startDate = e.startDate;
                // An endDate of 0 means the entry never ends. Example: with start 1000, end 0 and
                // now 5000, the check 5000 >= 1000 && 5000 <= ulong.MaxValue passes.
                ulong endDate = e.endDate == 0 ? ulong.MaxValue : e.endDate;
                ulong nowDate = DataManager.GetNowUnixTime();
                bool isPeriodValid = nowDate >= startDate && nowDate <= endDate;
                //prev from exchange. If No Required
                bool isValidPrevExchange = false;
                if (e.releaseExchangeId == 0)
                {
                    isValidPrevExchange = true;
                }
                else
                {
                    // The prerequisite must already be in data, so it must have passed the filter
                    // earlier in this loop, and its history count must reach its limit. Example:
                    // if B needs A, A's limit is 3 and the history count is 2, B is hidden; at 3,
                    // B shows.
                    ExchangeInfoDto prevDto = data.Find(obj => obj.exchangeId == e.releaseExchangeId);
                    UserExchangeHistory historyDto = exchangeHistory.Find(obj => obj.exchangeId == e.releaseExchangeId);
                    if (prevDto == null)
                    {
                        isValidPrevExchange = false;
                    }
                    else if (historyDto == null)
                    {
                        isValidPrevExchange = false;
                    }
                    else if (historyDto.count < prevDto.exchangeLimitCount)
                    {
                        isValidPrevExchange = false;
                    }
                    else
                    {
                        isValidPrevExchange = true;
                    }
                }
                if (isPeriodValid && isValidPrevExchange)
                {
                    data.Add(e);
                }
            }

            // Sorts in ascending displayOrder. List.Sort is unstable, so entries with equal order
            // may swap places.
            data.Sort((A, B) =>
            {
                if (A.displayOrder > B.displayOrder)
                    return 1;
                if (A.displayOrder < B.displayOrder)
                    return -1;
                return 0;
            });

            _virtualCells = new List<BidamaExchangeVirtualCell>();
            int index = 0;
            for (int i = 0; i < data.Count; i++)
            {
                // The index equals the entry's position in the sorted data.
                BidamaExchangeVirtualCell virtualCell = new BidamaExchangeVirtualCell(data[i], index);
                _virtualCells.Add(virtualCell);
                index++;
            }

            _listDragArea.ScrollDirection = ListDragObject.ScrollDirection.VERTICAL;

            // List<T> is invariant, so the cells are copied one by one into a list of the base
            // type.
            List<ListVirtualCellBase> virtualCells = new List<ListVirtualCellBase>();
            foreach (BidamaExchangeVirtualCell cell in _virtualCells)
            {
                virtualCells.Add(cell);
            }

            _listDragArea.SetVirtualCellList(virtualCells);

            _realCells = new List<BidamaExchangeRealCell>();

            // A fresh pool of REAL_CELL_MAX cells is instantiated on each load; the earlier
            // ListClear removes the previous pool from the list.
            for (int i = 0; i < REAL_CELL_MAX; i++)
            {
                GameObject cellObj = Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "BidamaExchangeCell")) as GameObject;
                BidamaExchangeRealCell realCell = cellObj.GetComponent<BidamaExchangeRealCell>();
                realCell.gameObject.name = "BidamaExchangeCell" + i;
                realCell.SetUp(OnClickCell);
                _realCells.Add(realCell);
                _listDragArea.CellAdd(realCell);
            }


            // Together with headerY and footerY, this offset sets the area between the header and
            // footer in which the list scrolls.
            float yOfs = -90.0f; 

            float headerY = 250;
            float footerY = 150;

            const float MAGNIFICATION = 0.5f;
            // Example: 5 entries turn scrolling on and show the bar; 4 or fewer leave the list
            // fixed.
            if (data.Count > REAL_CELL_MIN)
            {
                // The drag area starts just above the footer. Its height is the screen height
                // minus 250, 150 and 90; for a screen height of 1136 that gives 646.
                _listDragArea.DragRect = new Rect((-1) * UIRootScreenAdjust.ScreenSize.x / 2, (-1) * UIRootScreenAdjust.ScreenSize.y / 2 + footerY,
                    UIRootScreenAdjust.ScreenSize.x, UIRootScreenAdjust.ScreenSize.y - (headerY) - footerY + yOfs);
                // The view rect starts two cell heights (300) below the bottom of the drag area
                // and is 1200 high.
                _listDragArea.ViewRect = new Rect((-1) * UIRootScreenAdjust.ScreenSize.x / 2, (-1) * UIRootScreenAdjust.ScreenSize.y / 2 + footerY - _listDragArea.CellHeight * 2,
                    UIRootScreenAdjust.ScreenSize.x, _listDragArea.CellHeight * (REAL_CELL_MAX / _listDragArea.MaxPerLine - 1));

                _listDragArea.ScrollBar.scrollBaseLength = (int)(UIRootScreenAdjust.ScreenSize.y - (headerY) - footerY + yOfs);
                // The offset is a fraction of the screen height: (-250 + -45) / height, so -295 /
                // 1136 ≈ -0.26.
                _listDragArea.ScrollBar.Anchor.relativeOffset = new Vector2(0, ((-1) * headerY + yOfs * MAGNIFICATION) / UIRootScreenAdjust.ScreenSize.y);

                _listDragArea.DragObject.scrollEnable = true;
                _listDragArea.ScrollBar.SetShow();
            }
            else
            {
                _listDragArea.DragObject.scrollEnable = false;
            }

            // Top edge: half the screen height minus 250, 65 and 45.
            float edgeStart = UIRootScreenAdjust.ScreenHalfSize.y - (headerY) - 65 + yOfs * MAGNIFICATION;
            // The bottom edge grows with the rows of cells, using rounded-up division by
            // MaxPerLine. With one cell per line, it is the cell count times 150, plus the footer
            // and offset terms.
            float edgeEnd = _listDragArea.CellHeight * ((_listDragArea.GetCellList().Count + _listDragArea.MaxPerLine - 1) / _listDragArea.MaxPerLine)
                + (footerY - UIRootScreenAdjust.ScreenHalfSize.y) + yOfs * MAGNIFICATION;
            _listDragArea.DragObject.edgeStart = edgeStart;
            _listDragArea.DragObject.edgeEnd = edgeEnd;

            float lastScrollRate = GetCurrentScrollRate(_virtualCells.Count);
            _listDragArea.DragObject.Initialize(lastScrollRate);
            // Clamped, so a stored rate outside 0..1 still places the list inside its range.
            _listDragArea.DragObject.SetDragObjectPosition((Mathf.Clamp01(lastScrollRate)));

            yield return null;
        }
    }
    #endregion Network

    #region ItemExchange

    /// <summary>
    /// 交換するアイテムの名前を取得
    /// </summary>
    /// <param name="item">Item.</param>
    private string GetExchangeName(ItemData item)
	{
		// Returned for a null item or a missing princess record, after an error is logged.
		string exchangeName = "not defined!!";
		if (item == null)
		{
			Debug.LogError("Post Data Nothing!");
			return exchangeName;
		}
		if (item.type == GameDefine.ItemType.HIME)
		{
			HimeInfo himeInfo = DataManager.GetHimeInformation(item.id);
			if (himeInfo == null)
			{
				Debug.LogError("Post Data HimeInfo Nothing!");
				return exchangeName;
			}
			// Princess items are named with their degree word and full name in the localized
			// post_princess format; all other items use GameDefine.GetItemName.
			return string.Format(Localize.Get("post_princess"), himeInfo.GetWord(GameDefine.HimeWordType.DEGREE), himeInfo.GetWord(GameDefine.HimeWordType.FULL_NAME));
		}
		return GameDefine.GetItemName(item, false);
	}

	private void ShowExchangeResultWindow(ItemData item)
	{
        // A null item shows no window, and the list is not reloaded.
        if (item != null)
        {
            ConfirmWindow result = CommonWindowBase.Create<ConfirmWindow>(gameObject);
            result.MainText = string.Format(Localize.Get("mypage_post_success"), GetExchangeName(item));
            result.AddButtonData
            (
                ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                cw =>
                {
                    // Reloading rebuilds the list from fresh history, so entries whose
                    // prerequisites have just been met appear.
                    StartCoroutine(LoadExchangeInfos());
                    result.Close();
                }
            );
            // Turns dragging back on when the result window finishes.
            result.endAction = () =>
            {
                _listDragArea.enabled = true;
            };
            result.Open();
        }
	}

    private IEnumerator ShowConfirmWindow(BidamaExchangeRealCell cell)
    {
        ConfirmWindowIconTop w = CommonWindowBase.Create<ConfirmWindowIconTop>(gameObject);

        // Only the first element of itemData is shown, so a missing list or a null first item
        // stops the coroutine before the window opens.
        if (cell.Data() == null || cell.Data().itemData == null || cell.Data().itemData[0] == null)
        {
            Debug.LogError("Item is null.");
            yield break;
        }

        //获取物品ui
        ItemData firstItem = cell.Data().itemData[0];
        if (firstItem.type == GameDefine.ItemType.HIME)
        {
            // Princess items get a full icon at a fixed offset; other items use the window's own
            // item icon.
            HimeWork work = new HimeWork(firstItem.id, HimeWork.IdType.HIME, firstItem.abilities);    
            PrincessIconController icon = PrincessIconController.CreateFull(w.gameObject, work, PrincessIconController.IconMode.ABILITY, true);
        
            icon.transform.localPosition = new Vector3(0, 96, -1);
            icon.SetDepth(5);
        }
        else
        {
            w.SetItemIcon(firstItem);
        }
        // The count label is created at runtime under the window and borrows its font from
        // itemCountFontRef.
        GameObject countNumObj = new GameObject();
        countNumObj.transform.parent = w.gameObject.transform;
        UILabel countNumLabel = countNumObj.AddComponent<UILabel>();
        countNumLabel.bitmapFont = itemCountFontRef.bitmapFont;
        countNumLabel.color = Color.white;
        countNumLabel.effectColor = Color.black;
        countNumLabel.effectStyle = UILabel.Effect.Shadow;
        countNumLabel.effectDistance = new Vector2(2, 2);
        countNumLabel.pivot = UIWidget.Pivot.Left;
        countNumLabel.fontSize = 40;
        countNumLabel.text = string.Format(Localize.Get("exchange_item_count"), firstItem.num);
        countNumLabel.transform.localPosition = new Vector3(75, 54, 1);

        // The message shows sourceItemCount, the number of items this exchange costs.
        w.MainText = string.Format(GameDefine.GetLocalString("exchange_confirm_msg"), cell.Data().sourceItemCount);
        w.MainTextAlign = ConfirmWindow.Align.CENTER;
        w.endAction = () =>
        {
        };

        w.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, obj2 => { w.Close(); }, 0.0f);
        w.AddButtonData
        (
            ConfirmWindow.ButtonData.ButtonType.EXCHANGE,
            cw =>
            {
                // On success the result window shows firstItem. The error callback here does
                // nothing, and the confirm window closes either way.
                UchihimeGameService.Instance.ExchangeIncentiveReceive(cell.Data().exchangeId,
                    data => { ShowExchangeResultWindow(firstItem); }, errorInfo => { });
                cw.Close();
            }, 0.0f);
        w.IsOutAreaClosable = true;
        w.Open();

        yield return 0;
    }

    #endregion ItemExchange

    #region Cell tap

    /// <summary>
    /// A tap on a cell that fails IsBuyValid does nothing. Otherwise the scroll position is saved
    /// first, so the reload after an exchange returns to it; then a sound plays and the confirm
    /// window opens.
    /// </summary>
    private void OnClickCell(ListRealCellBase clickedCell)
	{
		BidamaExchangeRealCell cell = clickedCell as BidamaExchangeRealCell;
		if (cell.IsBuyValid() == false)
			return;
		SaveLastScrollInfo();

		SoundManager.PlaySE("Common", "decision");

        StartCoroutine(ShowConfirmWindow(cell));
	}
	#endregion Cell Tap

	#region DebugMethods

	/// <summary>
	/// Logs the entry's key fields and its history record (or "null") in one message; it is used
	/// for debugging only.
	/// </summary>
	private void DebugExchangeCellData(ExchangeInfoDto dto)
	{
		StringBuilder builder = new StringBuilder();
		if(dto != null)
		{
			builder.Append("Dto:\t"
			+ "id="+ dto.exchangeId
			+ "\tdisplay="+ dto.displayOrder
			+ "\tLimity="+ dto.exchangeLimitCount
			+ "\tprefId="+ dto.releaseExchangeId
			+ "\titemID="+ (dto.itemData == null || dto.itemData[0] == null ? "null" : (string.Empty + dto.itemData[0].id)
			) + "\n");
		}
		else
		{
			builder.Append("dto:\tnull" + "\n");
		}

		UserExchangeHistory history = null;
		if(dto != null && exchangeHistory != null)
		{
			history = exchangeHistory.Find(obj => obj.exchangeId == dto.exchangeId);
		}
		if(history != null)
		{
			builder.Append("History:"
			+ "\tid="+ history.exchangeId
			+ "\tstatus="+ history.count
			+ "\n");
		}
		else
		{
			builder.Append("History:\t"
			+ "null" + "\n");
		}
		Debug.Log(builder.ToString());
	}
	#endregion DebugMethods

        /// <summary>
        /// 현재 스크롤 위치를 저장
        /// </summary>
        private void SaveLastScrollInfo()
    {
        // Nothing is saved before the first successful load or when the list has no scroll bar.
        if ( _virtualCells == null || _listDragArea == null || _listDragArea.ScrollBar == null )
            return;

        // Stores the current entry count with the scroll bar's position rate.
        scrollPosInfo.SetLisPosInfo(_virtualCells.Count, _listDragArea.ScrollBar.posRate);
    }
    /// <summary>
    /// 저장된 스크롤 위치를 취득
    /// </summary>
    private float GetCurrentScrollRate(int pCurrentDataCount)
    {
        ListDragPosInfo dragPosInfo = scrollPosInfo;
        // If the entry count changed by more than one, the saved rate is reset to 0; otherwise it
        // is kept. Example: saved count 10 and a new count of 11 keeps the rate, while a new count
        // of 13 starts from the top.
        if(Mathf.Abs(dragPosInfo.listCount - pCurrentDataCount) > 1)
        {
            if (dragPosInfo.listCount != pCurrentDataCount)
            {
                dragPosInfo.SetLisPosInfo(pCurrentDataCount, 0);
            }
            else
            {
                dragPosInfo.SetLisPosInfo(pCurrentDataCount, dragPosInfo.lastScrollRate);
            }
        }
        return dragPosInfo.lastScrollRate;
    }

    #endregion Methods
}
