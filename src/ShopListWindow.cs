/*
 * Builds and runs the shop's product list window. SetData filters the given items by sale period
 * and exchange limit, reads the current in-app bonus campaign, and splits the items into Beginner,
 * TimeSale and remaining groups, each ordered by its order value. OnStart then lays these out in a
 * scrollable drag area: beginner and time-sale cells are stacked vertically above a three-column
 * grid of the rest, and each cell gets bonus data while a campaign runs. Tapping a cell goes
 * through OnCell, which checks the money limit and payment availability before BuyItem starts the
 * purchase. A completed or failed purchase closes the window, whose close handler runs the
 * caller's callback and then destroys the window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopListWindow : CommonWindowBase
{
	/// <summary>
	/// Items that pass SetData's sale-period and exchange-count filters.
	/// </summary>
	private List<IShopItem> _items = null;
	/// <summary>
	/// Bonus campaign data from SetData; ShopManager.IsCampaignTime on it decides the campaign
	/// layout and whether cells get bonus items.
	/// </summary>
	private InAppBonusDto _items_bonus = null;
	/// <summary>
	/// Caller's callback, run by closeEnd just before the window destroys itself.
	/// </summary>
	private Action _closeAction = null;
	private HomeSceneManager _homeManager = null;
	private CommonDragArea _dragArea = null;

	/// <summary>
	/// Nudges for the grid's first cell, added to the offset computed in OnStart.
	/// </summary>
	public float adjustOffsetX = 2; 
	public float adjustOffsetY = -2; 
	/// <summary>
	/// Extra vertical space added above the grid and to the scroll height only while a campaign
	/// runs.
	/// </summary>
	public float camgaignTimeOffsetHeight = 90;
	/// <summary>
	/// These back WindowSize; OnStart sets both to zero.
	/// </summary>
	protected float yoffset;
	protected Vector2 size;

	/// <summary>
	/// Groups filled by SetData, each sorted ascending by order and read by OnStart, so SetData has
	/// to run first or OnStart dereferences null lists.
	/// </summary>
	private List<IShopItem> shopItemList_Beginner;
	private List<IShopItem> shopItemList_TimeSale;
	private List<IShopItem> shopItemList_None; 

	protected override Vector4 WindowSize{ get{ return new Vector4 (0, yoffset, size.x, size.y); } }

	/// <summary>
	/// Reserved height subtracted from the clip, hit and scroll-bar areas; half of it shifts their
	/// centre down.
	/// </summary>
	private int rewordSize = 0;
	/// <summary>
	/// Running height of the laid-out content: each stacked cell is placed at its negative and then
	/// adds its own height.
	/// </summary>
	private float scrollHeigth = 0;
	public float adjustOffsetHeight;
	
	/// <summary>
	/// Rank for ordering by type string: Beginner 0, TimeSale 1, None 2, and null, empty or unknown
	/// strings 3.
	/// </summary>
	private int GetTypeSortOrder(string inAppTypeStr)
	{
		if(string.IsNullOrEmpty(inAppTypeStr))
			return 3;
		
		if(inAppTypeStr.Equals(GameDefine.InAppType.Beginner.ToString()))
			return 0;
		
		if(inAppTypeStr.Equals(GameDefine.InAppType.TimeSale.ToString()))
			return 1;
		
		if(inAppTypeStr.Equals(GameDefine.InAppType.None.ToString()))
			return 2;
		
		return 3;
	}
	
	/// <summary>
	/// Maps a type string to the enum; null, empty and unknown strings all fall back to None.
	/// </summary>
	private GameDefine.InAppType GetInAppType(string inAppTypeStr)
	{
		if(string.IsNullOrEmpty(inAppTypeStr))
			return GameDefine.InAppType.None;
		
		if(inAppTypeStr.Equals(GameDefine.InAppType.Beginner.ToString()))
			return GameDefine.InAppType.Beginner;
		
		if(inAppTypeStr.Equals(GameDefine.InAppType.TimeSale.ToString()))
			return GameDefine.InAppType.TimeSale;
		
		return GameDefine.InAppType.None;
	}

	protected override void OnStart()
	{
		windowSprite.gameObject.SetActive(false);
		//ダイナミック生成
		GameObject temp = (GameObject)GameObject.Instantiate(Resources.Load ("Shared/Prefabs/ShopListWindow"));
		GameUtility.InitializeLocalTransform(_mainObject, temp);
		_homeManager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
		
		ShopListWindowObject obj = temp.GetComponent<ShopListWindowObject>();

		//ここにドラッグエリア生成
		Vector2 cellInterval = obj._common_Interval;
		// Campaign state picks the bonus cell spacing here and is used again below for the grid
		// offset and the common area's height.
		bool isCampaignTime = MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime(_items_bonus);
		if( isCampaignTime )
			cellInterval = obj._bonus_Interval;
		
		InitDragArea(cellInterval, isCampaignTime);
		
		size = new Vector2(0,0);
		yoffset = 0;

		// Bonus items keyed by id so each cell can look up its bonus; a duplicate id in the bonus
		// list makes Dictionary.Add throw.
		Dictionary<int, InAppBonusItemDto> dicBonusItem = new Dictionary<int, InAppBonusItemDto>();
		if(_items_bonus != null && _items_bonus.items != null)
		{
			for(int i = 0; i < _items_bonus.items.Count; i++)
			{
				dicBonusItem.Add(_items_bonus.items[i].id, _items_bonus.items[i]);
			}
		}

		GameObject ShopListCell2 = (GameObject)Resources.Load ("Shared/Prefabs/ShopListCell2");
		GameObject ShopListSpecialCell = (GameObject)Resources.Load ("Shared/Prefabs/ShopListSpecialCell");

		// Orders by type rank, then by order within the same type string; e.g. a TimeSale item
		// with order 1 sorts after a Beginner item with order 9.
		_items.Sort((IShopItem a, IShopItem b) =>
		{
			if(a.type == b.type)
				return a.order - b.order;

			return GetTypeSortOrder(a.type) - GetTypeSortOrder(b.type);
		});

		scrollHeigth = 0;

		_dragArea.DragPanel.panel.renderQueue = UIPanel.RenderQueue.StartAt;
		_dragArea.SetRenderQueue( 3480 );

		// Beginner cells stack down from the top of the drag panel; with heights 120 and 95 they
		// sit at y 0 and -120, and scrollHeigth ends at 215.
		for(int i = 0; i < shopItemList_Beginner.Count; i++)
		{
			IShopItem item = shopItemList_Beginner[i];
			GameObject obj2 = (GameObject)GameObject.Instantiate(ShopListSpecialCell);

			obj2.name = item.type + i.ToString();
			UIButtonMessage message = obj2.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
			// Clicks are sent by name to OnCell on this window, which receives the clicked cell's
			// GameObject.
			message.functionName = "OnCell";
			InAppBonusItemDto bonusItem = null;
			//キャンペーン時間中ならボーナスアイテムを作る
			if (MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime(_items_bonus))
			{
				// Bonus matching goes through the product record's id; a missing product or
				// missing bonus entry leaves bonusItem null.
				IInAppProducts ix = DataManager.Instance.GetShopItem(item.itemId);
				if(ix != null && dicBonusItem.ContainsKey(ix.id))
					bonusItem = dicBonusItem[ix.id];
			}
			else {
				bonusItem = null;
			}
			ShopListWindowCellSpecial cell = obj2.GetComponent<ShopListWindowCellSpecial>();
			cell.SetShopData(item, bonusItem);
			
			cell.transform.parent = _dragArea.DragPanel.transform;
			cell.transform.localScale = Vector3.one;
			
			cell.transform.localPosition = new Vector3(0, -scrollHeigth, 0);
			Debug.Log ("specialCell scrollHeigth = " + scrollHeigth + " + " + cell.areaHeight);
			scrollHeigth += cell.areaHeight;

		}

		// Time-sale cells continue the same stack directly below the beginner cells.
		for(int i = 0; i < shopItemList_TimeSale.Count; i++)
		{
			IShopItem item = shopItemList_TimeSale[i];
			GameObject obj2 = (GameObject)GameObject.Instantiate(ShopListSpecialCell);
			
			obj2.name = item.type + i.ToString();
			UIButtonMessage message = obj2.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
			message.functionName = "OnCell";
			InAppBonusItemDto bonusItem = null;
			//キャンペーン時間中ならボーナスアイテムを作る
			if (MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime(_items_bonus))
			{
				IInAppProducts ix = DataManager.Instance.GetShopItem(item.itemId);
				if(ix != null && dicBonusItem.ContainsKey(ix.id))
					bonusItem = dicBonusItem[ix.id];
			}
			else {
				bonusItem = null;
			}
			ShopListWindowCellSpecial cell = obj2.GetComponent<ShopListWindowCellSpecial>();
			cell.SetShopData(item, bonusItem);
			
			cell.transform.parent = _dragArea.DragPanel.transform;
			cell.transform.localScale = Vector3.one;
			
			cell.transform.localPosition = new Vector3(0, -scrollHeigth, 0);
			Debug.Log ("specialCell scrollHeigth = " + scrollHeigth + " + " + cell.areaHeight);
			scrollHeigth += cell.areaHeight;
		}

		// The common area holds the grid and sits right below the last special cell, at
		// -scrollHeigth.
		GameObject _commonCellArea = (GameObject)GameObject.Instantiate (Resources.Load ("Shared/Prefabs/ShopListWindowCommonCellArea"));

		ShopListWindowCommonCellArea ccw = _commonCellArea.GetComponent<ShopListWindowCommonCellArea>();
		ccw.UpdateByBonusInfo (_items_bonus);
		ccw.transform.parent = _dragArea.DragPanel.transform;
		ccw.transform.localScale = Vector3.one;
		ccw.transform.localPosition = new Vector3(0, -scrollHeigth, 0);

		//common
		float myExtraHeight = isCampaignTime ? camgaignTimeOffsetHeight : 0;
		// The x part reduces to -cellInterval.x + adjustOffsetX, so the three columns centre on
		// the area; e.g. interval (200,150) with default offsets gives columns at x -198, 2 and
		// 202, and the first row at y -75 - adjustOffsetHeight - myExtraHeight - 2.
		Vector3 additionalHeightOffset = new Vector3(-cellInterval.x *2 / 2f + adjustOffsetX, -cellInterval.y * 1 / 2f - adjustOffsetHeight - myExtraHeight + adjustOffsetY, 0); 
		for(int i = 0; i < shopItemList_None.Count; i++)
		{
			IShopItem item = shopItemList_None[i];
			GameObject obj2 = (GameObject)GameObject.Instantiate(ShopListCell2);
			
			obj2.name = item.type + i.ToString();
			UIButtonMessage message = obj2.GetComponent<UIButtonMessage>();
			message.target = this.gameObject;
			message.functionName = "OnCell";
			InAppBonusItemDto bonusItem = null;
			//キャンペーン時間中ならボーナスアイテムを作る
			if (MonoBehaviourSingleton<ShopManager>.Instance.IsCampaignTime(_items_bonus))
			{
				IInAppProducts ix = DataManager.Instance.GetShopItem(item.itemId);
				if(ix != null && dicBonusItem.ContainsKey(ix.id))
					bonusItem = dicBonusItem[ix.id];
			}
			else {
				bonusItem = null;
			}
			ShopListWindowCell cell = obj2.GetComponent<ShopListWindowCell>();
			cell.SetShopData(item, bonusItem);
			
			cell.transform.parent = ccw.transform;
			cell.transform.localScale = Vector3.one;
			
			// Three cells per row, filled left to right: i = 4 gives column 1, row 1.
			int xPos = i % 3;
			int yPos = i / 3;
			cell.transform.localPosition = new Vector3(cellInterval.x * xPos, -cellInterval.y * yPos, 0) + additionalHeightOffset;
		}
		
		Debug.Log ("specialCell scrollHeigth = " + scrollHeigth + " + " + adjustOffsetHeight + " + " + myExtraHeight + " + " + (shopItemList_None.Count+2)/3 + " * " + cellInterval.y);
		// Row count rounds up via (Count + 2) / 3 in integer division, so 7 items give 3 rows;
		// with interval height 150, adjustOffsetHeight 0 and no campaign that adds 450.
		float commonHeight = adjustOffsetHeight + myExtraHeight + (shopItemList_None.Count+2)/3 * cellInterval.y;
		scrollHeigth += commonHeight;

		if(isCampaignTime)
		{
			ccw.UpdateCampaignRainbowSize(commonHeight);
		}
		
		// Drag area is initialised again now that all cells are children of its panel.
		_dragArea.SetDefaultDragPanel();
		_dragArea.SetInitialize();

		UIRoot _uiroot = NGUITools.FindInParents<UIRoot>(this.gameObject);
		// Visible list height is the root height minus 370; e.g. manualHeight 960 gives 590.
		float clipsize =_uiroot.manualHeight - 170 - 200;
		
		_dragArea.DragPanel.scrollHitArea = new Vector4(0, 20 + rewordSize/2 , 640, clipsize - rewordSize);
		
		// Scroll starts at half the root height less 170, and edgeEnd adds the content height
		// beyond the visible height; e.g. root 960 with scrollHeigth 800 gives 310 and 520.
		_dragArea.DragPanel.edgeStart = (float)_uiroot.manualHeight * 0.5f - 170;
		_dragArea.DragPanel.edgeEnd = scrollHeigth + _dragArea.DragPanel.edgeStart - clipsize + adjustOffsetHeight + rewordSize;
		_dragArea.DragPanel.InitByStartEdge();
		
		//scrollBar を使うとき
		_dragArea.DragPanel.scrollBar.GetComponent<UIAnchor>().enabled = false;
		_dragArea.DragPanel.scrollBar.GetComponent<UIPanel>().alpha = 1;
		_dragArea.DragPanel.scrollBar.transform.localPosition = new Vector3(-8, _dragArea.DragPanel.edgeStart, -60);
		// Scroll bar length matches the visible height less the reserved area.
		_dragArea.DragPanel.scrollBar.scrollBaseLength = (int)clipsize - rewordSize;

		// ダイアログ表示を行う場合の指定
		windowAtlasName = "common_option_bg";

		// Runs when closing finishes: the caller's callback first, then the window object is
		// destroyed.
		closeEnd = delegate
		{
			if(_closeAction != null)
			{
				_closeAction();
			}
			Destroy(gameObject);
		};
	}

	/// <summary>
	/// Sale-period check against the current Unix time, inclusive at both ends; an end of 0 means
	/// no expiry and becomes ulong.MaxValue, so start 100 with end 0 passes for any time at or
	/// after 100.
	/// </summary>
	public bool isTimeValid(ulong pStatTime,ulong pEndTime)
	{
		ulong start = pStatTime;
		ulong end = (pEndTime == 0) ? ulong.MaxValue : pEndTime;
		ulong now = DataManager.GetNowUnixTime();

		// end == 0 の場合は期限をつけない
		bool isValid = false;
		isValid = (end != 0) && (now >= start && now <= end) ? true : false;
		Debug.Log ("isTimeValid >> " + DataManager.GetNowTime().ToLocalTime().ToString ("yyyy-MM-dd HH:mm:ss,fff") + " | EndTime :" +  CalcComponent.ChangeDateTimeJST(pEndTime).ToLocalTime().ToString ("yyyy-MM-dd HH:mm:ss,fff") );
		return isValid;
	}

	/// <summary>
	/// A zero or negative max means no limit; otherwise the item stays available only while count
	/// is below max, so max 3 passes counts 0 to 2 and fails at 3.
	/// </summary>
	public bool isExchangeCountValid(int pEexchangeCount, int pExchangeMaxCount)
	{
		//pEexchangeCount 交換回数
		//pExchangeMaxCount 交換可能回数	
		if(pExchangeMaxCount <= 0) // 0 = 回数指定なし
		{
			return true;
		}
		else if(pExchangeMaxCount > pEexchangeCount) // 交換可能回数が交換回数より大きい場合のみOK
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Entry point before the window starts: keeps only items in period and within exchange limits,
	/// stores the close callback, reads the current bonus and fills the three grouped lists.
	/// </summary>
	public void SetData(List<IShopItem> items, Action closeAction = null)
	{
		_items = items.FindAll(delegate(IShopItem obj) {
			return isTimeValid(obj.start,obj.end) && isExchangeCountValid(obj.exchangeCount,obj.exchangeMaxCount);
		});
		Debug.Log ("items.count:" + items.Count + " | _items.count:" + _items.Count );//debug
		_closeAction = closeAction;

		_items_bonus = DataManager.GetNowInAppBonus ();

		shopItemList_Beginner = new List<IShopItem>();
		shopItemList_TimeSale = new List<IShopItem>();
		shopItemList_None = new List<IShopItem>();

		for(int i = 0; i < _items.Count; i++)
		{
			IShopItem item = _items[i];
			// A null or empty type goes to the common grid, as does any type other than Beginner
			// or TimeSale.
			if( string.IsNullOrEmpty(item.type) )
			{
				shopItemList_None.Add(item);
				continue;
			}

			if(item.type.Equals(GameDefine.InAppType.Beginner.ToString()))
			{
				shopItemList_Beginner.Add(item);
				continue;
			}

			if(item.type.Equals(GameDefine.InAppType.TimeSale.ToString()))
			{
				shopItemList_TimeSale.Add(item);
				continue;
			}

			shopItemList_None.Add(item);
		}

		shopItemList_Beginner.Sort((IShopItem a, IShopItem b) =>
		{
			return a.order - b.order;
		});
		shopItemList_TimeSale.Sort((IShopItem a, IShopItem b) =>
		{
			return a.order - b.order;
		});

		shopItemList_None.Sort((IShopItem a, IShopItem b) =>
		{
				return a.order - b.order;
		});
	}

	/// <summary>
	/// Click handler named in every cell's UIButtonMessage; it plays the sound and logs before the
	/// _buyFlg check, so taps during a purchase are logged but ignored.
	/// </summary>
	private void OnCell(GameObject cell)
	{
		SoundManager.PlaySE("Common", "decision", false);
		
		ShopListWindowCell windowCell = cell.GetComponent<ShopListWindowCell>();
		IShopItem shopItem = windowCell._shopItem;

		Debug.Log ("*** OnClickShopItem - " + shopItem.itemId);
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("Shop\tOnClickShopItem\tPRODUCT_ID:{0}\tbuyFlg:{1}", shopItem.itemId, _buyFlg);
		
		if(_buyFlg) return;

		// A purchase that would push the user's money over GameDefine.REAL_MONEY_LIMIT only gets a
		// warning dialog and never reaches the store.
		if(DataManager.GetRealMoney() + shopItem.price > GameDefine.REAL_MONEY_LIMIT)
		{
			// 無償、有償合計が多すぎました。
			var text = GameDefine.GetLocalString("warning_purchase_limit_over");
			
			var window = Create<ConfirmWindow>(this.gameObject);
			window.MainText = text;
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, cw =>
			                     {
				window.Close();
				return;
			}, 0.0f);
			window.Open();
			return;
		}
		// CanMakePayments takes a success then a failure callback; only success proceeds to
		// BuyItem, while failure shows the purchase-off dialog.
		MonoBehaviourSingleton<ShopManager>.Instance.CanMakePayments( 
		                                              () =>
		                                              {
			BuyItem(shopItem);
			return;
		}, 
		                                              () =>
		                                              {
			//ネットワーク状態が最初から悪ければ即失敗
			var window = Create<ConfirmWindow>(this.gameObject);
			window.MainText = GameDefine.GetLocalString("shop_in_app_purchase_off_dialog");
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, cw =>
			                     {
				window.Close();
				return;
			}, 0.0f);
			window.Open();
			return;
		}
		);
	}


	/// <summary>
	/// True from the start of BuyItem until one of its three callbacks runs; OnCell returns early
	/// while it is set, so a second purchase does not start.
	/// </summary>
	private bool _buyFlg;
	
	/// <summary>
	/// Starts the store purchase with the item's master id, price and item id. Success and failure
	/// both save user data, refresh the gacha display and close the window, while cancel only
	/// refreshes the display and leaves the window open.
	/// </summary>
	private void BuyItem(IShopItem shopItem)
	{
		_buyFlg = true;

		MonoBehaviourSingleton<ShopManager>.Instance.BuyItem(shopItem.masterId, shopItem.price, shopItem.itemId, paymentPointDto =>
		                                     {
			DataManager.Instance.SaveUserData();
			HomeSceneManager home = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
			if(home != null) home.GetGachaDisplay().UpdateStatus();
			 
			_buyFlg = false;
			UpdateShopListWindow();

			return;
		}, ()=>{
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("Shop\tBuyItem:OnCancel");
			_buyFlg = false;
			HomeSceneManager home = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
			if(home != null) home.GetGachaDisplay().UpdateStatus();
			return;
		}, close => {
			
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("Shop\tBuyItem:OnFail");
			_buyFlg = false;
			DataManager.Instance.SaveUserData();
			
			HomeSceneManager home = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
			if(home != null) home.GetGachaDisplay().UpdateStatus();
			UpdateShopListWindow();

			return;
		});
	}
	
	/// <summary>
	/// Refreshing is done by closing; the close handler then runs the caller's callback and
	/// destroys the window.
	/// </summary>
	private void UpdateShopListWindow()
	{
		Close();
	}
	
	/// <summary>
	/// Creates the drag area and rebuilds its clipping: the drag panel's Rigidbody and UIPanel are
	/// removed, and a new clipping UIPanel on the drag area's object becomes the drag panel's
	/// panel.
	/// </summary>
	private void InitDragArea(Vector2 cellInterval, bool isCampaignTime)
	{
		_dragArea = CommonDragArea.Create(this.gameObject);

		Rigidbody _rigidbody = _dragArea.DragPanel.GetComponent<Rigidbody>();
		if(_rigidbody != null) GameObject.Destroy(_rigidbody);
		
		// Three per row with the chosen cell spacing, matching the grid layout in OnStart.
		_dragArea.MaxPerLine = 3;
		_dragArea.CellWidth = cellInterval.x;
		_dragArea.CellHeight = cellInterval.y;
		_dragArea.DragPanel.enabled = true;
		
		UIPanel _panel = _dragArea.DragPanel.GetComponent<UIPanel>();
		_panel.enabled = false;
		GameObject.Destroy(_panel);
		
		UIPanel _clip = _dragArea.gameObject.AddComponent<UIPanel>();
		
		_clip.widgetsAreStatic = false;
		int minusYoffset = 370;
		// Local value, separate from the field of the same name; clip height is screen height less
		// 370 and the reserved area, e.g. 590 for a 960-high screen.
		float yoffset = 20 + rewordSize/2 ;
		_clip.clipRange = new Vector4(0, yoffset, 600, (int)UIRootScreenAdjust.ScreenSize.y - minusYoffset - rewordSize);
		
		_dragArea.DragPanel.panel = _clip;
		
		_dragArea.SetDefaultDragPanel();
		_dragArea.SetInitialize();
	}
}
