/*
 * Runs the in-app purchase flow. GetItemList merges the native store's product list with the game
 * server's store master into ShopItem entries, which it caches in _shopItems. BuyItem saves a
 * pending transaction locally, buys natively, reports the sale to analytics and asks the server to
 * grant the points. RecoverBuyItem resends pending transactions left in the saved pay data. The
 * _buyFlg field blocks a second purchase while one is in progress. GetItemList must run before
 * buying, because BuyCoroutine and BuyComplete look items up in _shopItems.
 */
using TalsaRa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value holder for one purchasable product, filled in by GetItemList; ToString lists every
/// property for logging.
/// </summary>
public class ShopItem : IShopItem
{
	public int masterId { get; set; }

	public string itemId { get; set; }

	public string title { get; set; }

	public double price { get; set; }

	public int point { get; set; }

	public string formattedPrice { get; set; }

	public int grant { get; set; }

	public int order { get; set; }

	public string type { get; set; }

	public string img { get; set; }

	public int exchangeCount { get; set; }

	public int exchangeMaxCount { get; set; }

	public ulong start { get; set; }

	public ulong end { get; set; }

	public override string ToString()
	{
		return string.Format("[ShopItem: masterId={0}, itemId={1}, title={2}, price={3}, point={4}, formattedPrice={5}, grant={6}, order={7}, type={8}, img={9}, exchangeCount={10}, exchangeMaxCount={11}, start={12}, end={13}]", masterId, itemId, title, price, point, formattedPrice, grant, order, type, img, exchangeCount, exchangeMaxCount, start, end);
	}
}
public class ShopManager : MonoBehaviourSingleton<ShopManager>
{
	public static int[] SHOP_ITEM_PRICE_COUNT_ARRAY = new int[5]
	{
		300,
		600,
		1200,
		2000,
		4000
	};

	/// <summary>
	/// Holds the items built by the latest successful GetItemList. It is null until then, which
	/// makes GetShopItem return null and BuyComplete skip its dialog.
	/// </summary>
	private List<IShopItem> _shopItems;

	/// <summary>
	/// True from the start of BuyCoroutine until the purchase is cancelled or fails or the server
	/// grant ends. While it is set, BuyItem calls onCancel instead of starting another purchase.
	/// </summary>
	private bool _buyFlg;

	private ConfirmWindow _popupWindow;

	protected override void SingletonAwake()
	{
		base.SingletonAwake();
	}

	/// <summary>
	/// Both callbacks are required: if either is null, it logs and returns without calling
	/// anything. A native error is reported through onFail, the same as a negative answer.
	/// </summary>
	public void CanMakePayments(Action onSuccess, Action onFail)
	{
		if (onSuccess == null || onFail == null)
		{
			Debug.LogError("Action is null.");
			return;
		}
		NativePlatformApi.CanMakePayments(delegate(global::NativePlatform.CanMakePaymentsResponse.Dto success)
		{
			if (success.canMakePayments)
			{
				onSuccess();
			}
			else
			{
				onFail();
			}
		}, delegate
		{
			onFail();
		});
	}

	/// <summary>
	/// Each call creates a new confirm window under the top UI root and overwrites _popupWindow.
	/// </summary>
	protected void CreatePopup()
	{
		_popupWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
		_popupWindow.gameObject.layer = 15;
	}

	/// <summary>
	/// Restores unfinished purchases by chaining a payment capability check, the native product
	/// list, then Recovery and RecoverPaymentAdd. If the product list cannot be fetched, it ends
	/// with onComplete. If payments are not possible or the check errors, it ends with
	/// onSystemError.
	/// </summary>
	public void RecoverBuyItem(Action onComplete, Action onSystemError = null)
	{
		NativePlatformApi.CanMakePayments(delegate(global::NativePlatform.CanMakePaymentsResponse.Dto dto)
		{
			Debug.Log("Canmakepay:" + dto.canMakePayments);
			if (dto.canMakePayments)
			{
				NativePlatformApi.ProductsList(delegate
				{
					Recovery(onComplete, onSystemError);
				}, delegate
				{
					if (onComplete != null)
					{
						onComplete();
					}
				});
			}
			else if (onSystemError != null)
			{
				onSystemError();
			}
		}, delegate
		{
			if (onSystemError != null)
			{
				onSystemError();
			}
		});
	}

	private void Recovery(Action onComplete, Action onSystemError)
	{
		NativePlatformApi.Recovery(delegate(global::NativePlatform.Recovery recovery)
		{
			bool isRecovered = false;
			// Reads the static recoveredList on the Recovery type rather than the callback
			// argument; a null or empty list means nothing was restored natively.
			List<global::NativePlatform.PaymentRecoveryResponse.Recovery> recoveredList = global::NativePlatform.Recovery.recoveredList;
			if (recoveredList != null && recoveredList.Count > 0)
			{
				isRecovered = true;
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tRecoverItemCount\t{0}", recoveredList.Count);
			}
			RecoverPaymentAdd(onComplete, onSystemError, isRecovered);
		}, delegate
		{
			if (onSystemError != null)
			{
				onSystemError();
			}
		});
	}

	/// <summary>
	/// With no pending transactions saved, it clears _buyFlg and calls onComplete, first refreshing
	/// payment user data if the native recovery restored something. Otherwise each saved
	/// transaction is sent to the server separately, so onComplete or onSystemError can run once
	/// per transaction. For example, two pending entries that both succeed give two refreshes and
	/// two onComplete calls.
	/// </summary>
	private void RecoverPaymentAdd(Action onComplete, Action onSystemError = null, bool isRecovered = false)
	{
		PayDataDto payData = DataManager.GetPayData();
		if (payData == null || payData.trans == null || payData.trans.Count == 0)
		{
			_buyFlg = false;
			if (isRecovered)
			{
				UchihimeGameService.Instance.PaymentUserDataGet(delegate
				{
					if (onComplete != null)
					{
						onComplete();
					}
				}, delegate
				{
					if (onSystemError != null)
					{
						onSystemError();
					}
				});
			}
			else if (onComplete != null)
			{
				onComplete();
			}
			return;
		}
		for (int i = 0; i < payData.trans.Count; i++)
		{
			// Declared inside the loop so each callback captures its own transaction. The entry is
			// removed from the saved pay data only after both the server grant and the refresh
			// succeed.
			ShopTransactionData payOne = payData.trans[i];
			PaymentBonusAdd(payOne, delegate(PaymentPointDto paymentPointDto)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tRecoverPaymentBonusAdd\tSUCCESS\tID:{0}\tPRODUCT_ID:{1}", payOne.masterId, payOne.productId);
				ScreenManager.HideShopConnecting();
				_buyFlg = false;
				UchihimeGameService.Instance.PaymentUserDataGet(delegate
				{
					DataManager.RemovePayOneData(payOne);
					if (onComplete != null)
					{
						onComplete();
					}
				}, delegate
				{
					if (onSystemError != null)
					{
						onSystemError();
					}
				});
			}, delegate
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tRecoverPaymentBonusAdd\tFAIL\tID:{0}\tPRODUCT_ID:{1}", payOne.masterId, payOne.productId);
				ScreenManager.HideShopConnecting();
				_buyFlg = false;
				if (onSystemError != null)
				{
					onSystemError();
				}
			});
		}
	}

	/// <summary>
	/// Shows the connecting indicator, fetches the native products, then the server store master,
	/// and keeps only master entries whose productId is in the native list. If StoreItemListGet
	/// fails, the indicator is hidden and neither onSuccess nor onFail runs.
	/// </summary>
	public void GetItemList(Action<List<IShopItem>> onSuccess, Action<string> onFail)
	{
		ScreenManager.ShowShopConnecting();
		NativePlatformApi.ProductsList(delegate(global::NativePlatform.ProductsList dto)
		{
			Debug.Log("ProductList");
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("NativePlatformApi.ProductsList\tSUCCESS");
			List<IShopItem> items = new List<IShopItem>();
			List<string> products = dto.GetProductIdList();
			UchihimeGameService.Instance.StoreItemListGet(delegate(StoreItemListDto shopItemMasterList)
			{
				foreach (InAppProductsDto storeItem in shopItemMasterList.storeList)
				{
					InAppProductsDto shopItemMst = storeItem;
					Debug.Log("ShopMst:" + shopItemMst.productId);
					if (!products.Exists((string obj) => obj == shopItemMst.productId))
					{
						continue;
					}
					ShopItem shopItem = new ShopItem();
					global::NativePlatform.ProductsListResponse.Product product;
					global::NativePlatform.ProductsResponse.Product iosProduct;
					dto.GetProduct(shopItemMst.productId, out product, out iosProduct);
					shopItem.itemId = shopItemMst.productId;
					// Point and price come from the native amounts, and the grant adds the
					// master's grant. For example, paidAmount 100, earnedAmount 10 and master
					// grant 5 give point 115, price 110 and grant 15.
					shopItem.point = product.paidAmount + product.earnedAmount + shopItemMst.grant;
					shopItem.price = product.paidAmount + product.earnedAmount;
					shopItem.grant = product.earnedAmount + shopItemMst.grant;
					shopItem.masterId = shopItemMst.id;
					shopItem.order = shopItemMst.order;
					shopItem.type = shopItemMst.type;
					shopItem.exchangeCount = shopItemMst.exchangeCount;
					shopItem.exchangeMaxCount = shopItemMst.exchangeMaxCount;
					shopItem.img = shopItemMst.img;
					shopItem.start = shopItemMst.start;
					shopItem.end = shopItemMst.end;
					shopItem.title = GameDefine.GetLocalString("shop_buy_count_name", shopItem.point);
					shopItem.formattedPrice = GameDefine.GetLocalString("shop_buy_price_name", shopItem.price);
					items.Add(shopItem);
					Debug.Log(shopItem.ToString());
					Debug.Log(shopItem.title);
					Debug.Log(shopItem.price);
				}
				// Replaces the cache with the new list, so later lookups see only these items.
				_shopItems = items;
				ScreenManager.HideShopConnecting();
				if (onSuccess != null)
				{
					onSuccess(_shopItems);
				}
			}, delegate
			{
				ScreenManager.HideShopConnecting();
			});
		}, delegate(ErrorDto err)
		{
			Debug.Log("ShopList err " + err.code);
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("NativePlatformApi.ProductsList\tERROR: " + err.code);
			ScreenManager.HideShopConnecting();
			ScreenManager.SetUIDammyHitArea(false);
			// Birthday error: both actions are declared null first so each lambda can call the
			// other, letting the user move between the entry and confirmation windows.
			if (err.code.Equals("purchase.userDataBirthday"))
			{
				Action<string, string> showEnterBirthdayWindowAction = null;
				Action<string, string> showEnterBirthdayConfirmWindowAction = null;
				showEnterBirthdayWindowAction = delegate(string year, string month)
				{
					ConfirmWindowEnterBirthday enterBirthdayWindow = CommonWindowBase.Create<ConfirmWindowEnterBirthday>(GameUtility.GetTopUIRootObject());
					enterBirthdayWindow.DefaultYear = ((!string.IsNullOrEmpty(year)) ? year : GameDefine.BIRTHDAY_DAFAULT_YEAR);
					enterBirthdayWindow.DefaultMonth = ((!string.IsNullOrEmpty(month)) ? month : GameDefine.BIRTHDAY_DEFAULT_MONTH);
					// Year and month must both be non-empty; otherwise an error dialog opens and
					// the entry window stays open.
					enterBirthdayWindow.OnClickAcceptButton += delegate(string _year, string _month)
					{
						if (!string.IsNullOrEmpty(_year) && !string.IsNullOrEmpty(_month))
						{
							// endAction is set before Close so the confirmation window opens after
							// this one has closed.
							enterBirthdayWindow.endAction = delegate
							{
								showEnterBirthdayConfirmWindowAction(_year, _month);
							};
							enterBirthdayWindow.Close();
						}
						else
						{
							ConfirmWindow intpuErrorWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
							intpuErrorWindow.MainText = Localize.Get("enter_birthday_input_error");
							intpuErrorWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, delegate(ConfirmWindow _window)
							{
								_window.Close();
							}, 0f);
							intpuErrorWindow.Open();
						}
					};
					// Backing out of the entry window ends the flow with onFail and the original
					// error code.
					enterBirthdayWindow.OnClickBackButton += delegate
					{
						enterBirthdayWindow.endAction = delegate
						{
							if (onFail != null)
							{
								onFail(err.code);
							}
						};
						enterBirthdayWindow.Close();
					};
					enterBirthdayWindow.Open();
				};
				showEnterBirthdayConfirmWindowAction = delegate(string year, string month)
				{
					ConfirmWindowEnterBirthdayConfirm enterBirthdayConfirmWindow = CommonWindowBase.Create<ConfirmWindowEnterBirthdayConfirm>(GameUtility.GetTopUIRootObject());
					enterBirthdayConfirmWindow.Year = year;
					enterBirthdayConfirmWindow.Month = month;
					enterBirthdayConfirmWindow.OnClickAcceptButton += delegate
					{
						enterBirthdayConfirmWindow.endAction = delegate
						{
							// Saves the birthday as year-month with the current name, then
							// restarts GetItemList with the same callbacks. On failure, onFail
							// gets the original list error code, not the update error.
							UchihimeGameService.Instance.UserUpdate(DataManager.GetUserStatus().name, string.Format("{0}-{1}", year, month), delegate
							{
								GetItemList(onSuccess, onFail);
							}, delegate(SgApiErrorInfo errorInfo)
							{
								Debug.LogError(errorInfo.errorMsg);
								if (onFail != null)
								{
									onFail(err.code);
								}
							});
						};
						enterBirthdayConfirmWindow.Close();
					};
					enterBirthdayConfirmWindow.OnClickBackButton += delegate
					{
						enterBirthdayConfirmWindow.endAction = delegate
						{
							// Going back reopens the entry window prefilled with the chosen year
							// and month.
							showEnterBirthdayWindowAction(year, month);
						};
						enterBirthdayConfirmWindow.Close();
					};
					enterBirthdayConfirmWindow.Open();
				};
				// Starts with null values so the entry window falls back to the default year and
				// month.
				showEnterBirthdayWindowAction(null, null);
			}
			else if (err.code.Equals("purchase.exceededLimitAmount"))
			{
				// Spending-limit error: a single dialog whose closing reports the code through
				// onFail.
				ConfirmWindow exceededLimitAmountWindow = CommonWindowBase.Create<ConfirmWindow>(GameUtility.GetTopUIRootObject());
				exceededLimitAmountWindow.MainText = Localize.Get("payment_error_exceeded_limit");
				exceededLimitAmountWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, delegate(ConfirmWindow _window)
				{
					_window.Close();
				}, 0f);
				exceededLimitAmountWindow.endAction = delegate
				{
					if (onFail != null)
					{
						onFail(err.code);
					}
				};
				exceededLimitAmountWindow.Open();
			}
			else
			{
				// Any other error shows a generic list error window, and onFail runs when it
				// closes.
				ConfirmWindowError listErrorWindow = CommonWindowBase.Create<ConfirmWindowError>(GameUtility.GetTopUIRootObject());
				listErrorWindow.gameObject.layer = 15;
				listErrorWindow.Title = GameDefine.GetLocalString("purchase_failed_title");
				listErrorWindow.MainText = GameDefine.GetLocalString("purchase_list_error");
				listErrorWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow cw)
				{
					cw.Close();
				}, 0f);
				listErrorWindow.Open();
				listErrorWindow.endAction = delegate
				{
					if (onFail != null)
					{
						onFail(err.code);
					}
				};
			}
		});
	}

	/// <summary>
	/// While _buyFlg is set, a second purchase is answered with onCancel; otherwise BuyCoroutine
	/// starts.
	/// </summary>
	public void BuyItem(int masterId, double price, string itemId, Action<PaymentPointDto> onSuccess, Action onCancel, Action<bool> onFail)
	{
		if (_buyFlg)
		{
			if (onCancel != null)
			{
				onCancel();
			}
		}
		else
		{
			StartCoroutine(BuyCoroutine(masterId, price, itemId, onSuccess, onCancel, onFail));
		}
	}

	private IEnumerator BuyCoroutine(int masterId, double price, string itemId, Action<PaymentPointDto> onSuccess, Action onCancel, Action<bool> onFail)
	{
		ScreenManager.ShowShopConnecting();
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tStart BuyItem\tID:{0}\tPRODUCT_ID:{1}", masterId, itemId);
		// Set inside the coroutine, so BuyItem blocks later calls from this point on.
		_buyFlg = true;
		// The provision ID includes the local time, so each attempt gets a fresh key. It ties the
		// native purchase to the saved transaction.
		string provisionId = CreateCacheKey(DataManager.GetOpenId().ToString(), itemId);
		ShopTransactionData one = new ShopTransactionData();
		one.openId = DataManager.GetOpenId();
		one.masterId = masterId;
		one.productId = itemId;
		one.price = price;
		one.provisionId = provisionId;
		// Requires the item to be in _shopItems from GetItemList; its point count is saved with
		// the transaction.
		one.point = GetShopItem(masterId, itemId).point;
		// The pending transaction is saved before the native purchase starts, so RecoverPaymentAdd
		// can resend it if the grant never completes.
		PayDataDto payDataDto = (DataManager.GetPayData() ?? new PayDataDto());
		payDataDto.AddOne(one);
		DataManager.SavePayData(payDataDto);
		// Polls once per frame until either native callback runs; the result is then read from
		// purchase.error.
		bool isConnecting = true;
		global::NativePlatform.Purchase purchase = NativePlatformApi.Purchase(itemId, provisionId, delegate
		{
			isConnecting = false;
		}, delegate
		{
			isConnecting = false;
		});
		while (isConnecting)
		{
			yield return null;
		}
		if (purchase.error != null)
		{
			Debug.LogError(purchase.error.code);
			ScreenManager.HideShopConnecting();
			// These two codes are handled as a cancellation: the saved transaction is removed and
			// onCancel runs. Other codes go to BuyFailed, and the transaction stays saved.
			if (purchase.error.code.Equals("10000") || purchase.error.code.Equals("1002"))
			{
				DataManager.RemovePayOneData(one);
				if (onCancel != null)
				{
					onCancel();
				}
				_buyFlg = false;
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tBuyItem\tCANCEL\tID:{0}\tPRODUCT_ID:{1}\tERROR_CODE:{2}", masterId, itemId, purchase.error.code);
			}
			else
			{
				BuyFailed(purchase.error.code, onFail);
				MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tBuyItem\tFAIL\tID:{0}\tPRODUCT_ID:{1}\tERROR_CODE:{2}", masterId, itemId, purchase.error.code);
			}
			yield break;
		}
		MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tBuyItem\tSUCCESS\tID:{0}\tPRODUCT_ID:{1}", masterId, itemId);
		// Analytics run before the server grant. PushPayment gets the price truncated to int, so
		// 120.9 becomes 120.
		CampPluginWrapper.Instance.PayCoin(DataManager.GetOpenId(), price);
		ShabiManagerWrapper.Instance.PushPayment((int)price);
		FoxPlugin.addParameter("_sku", itemId);
		FoxPlugin.addParameter("_price", price.ToString());
		FoxPlugin.sendLtv(GameDefine.FOX_LTV_PURCHASE, DataManager.GetOpenId().ToString());
		FoxPlugin.sendEventPurchase("purchase", null, null, null, itemId, itemId, price, 1, null);
		// On success the flag is cleared, payment data is refreshed, the saved entry is removed
		// and the completion dialog is shown. On grant failure the entry stays saved for recovery,
		// and no caller callback runs.
		PaymentBonusAdd(one, delegate(PaymentPointDto paymentPointDto)
		{
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tPaymentBonusAdd\tSUCCESS\tID:{0}\tPRODUCT_ID:{1}", one.masterId, one.productId);
			_buyFlg = false;
			ScreenManager.HideShopConnecting();
			UchihimeGameService.Instance.PaymentUserDataGet(delegate(PaymentPointDto dto)
			{
				DataManager.RemovePayOneData(one);
				BuyComplete(masterId, dto, onSuccess);
			}, delegate
			{
				if (onFail != null)
				{
					onFail(false);
				}
			});
		}, delegate
		{
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log("ShopManager\tPaymentBonusAdd\tFAIL\tID:{0}\tPRODUCT_ID:{1}", one.masterId, one.productId);
			ScreenManager.HideShopConnecting();
			_buyFlg = false;
		});
	}

	/// <summary>
	/// Picks the limit message for purchase.exceededLimitAmount and a generic message otherwise.
	/// _buyFlg is cleared only when the window closes, after onFail(true).
	/// </summary>
	public void BuyFailed(string code, Action<bool> onFail)
	{
		string mainText = string.Empty;
		if (code == "purchase.exceededLimitAmount")
		{
			mainText = Localize.Get("purchase_buy_limit_error");
		}
		else
		{
			mainText = Localize.Get("purchase_buy_other_error");
		}
		ConfirmWindowError failedWindow = CommonWindowBase.Create<ConfirmWindowError>(GameUtility.GetTopUIRootObject());
		failedWindow.gameObject.layer = 15;
		failedWindow.Title = GameDefine.GetLocalString("purchase_failed_title");
		failedWindow.MainText = mainText;
		failedWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow cw)
		{
			failedWindow.Close();
		}, 0f);
		failedWindow.Open();
		failedWindow.endAction = delegate
		{
			if (onFail != null)
			{
				onFail(true);
			}
			_buyFlg = false;
		};
	}

	/// <summary>
	/// Shows the completion dialog only when masterId is in _shopItems. onSuccess runs after the
	/// user closes the dialog and is not called if the item is missing.
	/// </summary>
	public void BuyComplete(int masterId, PaymentPointDto dto, Action<PaymentPointDto> onSuccess)
	{
		if (_shopItems != null)
		{
			IShopItem shopItem = _shopItems.Find((IShopItem shop) => shop.masterId == masterId);
			if (shopItem != null)
			{
				CreateBuyCompleteDialog(shopItem.title, delegate
				{
					if (onSuccess != null)
					{
						onSuccess(dto);
					}
				});
			}
		}
	}

	/// <summary>
	/// Concatenates local Unix time, open ID and product name, hashes the result with SHA-256 into
	/// a 32-byte digest, and encodes it with NetworkUtility.EncodeBase64.
	/// </summary>
	private string CreateCacheKey(string openId, string productName)
	{
		string data = TalsaRa.TimeUtility.GetLocalUnix() + openId + productName;
		byte[] hash = NetworkUtility.GetHash(data, HashType.SHA256);
		return NetworkUtility.EncodeBase64(hash);
	}

	/// <summary>
	/// Both masterId and productId must match; returns null when the list is not loaded or nothing
	/// matches.
	/// </summary>
	public IShopItem GetShopItem(int masterId, string productId)
	{
		if (_shopItems != null)
		{
			IShopItem shopItem = _shopItems.Find((IShopItem obj) => obj.masterId == masterId && obj.itemId == productId);
			return shopItem;
		}
		return null;
	}

	private void CreateBuyCompleteDialog(string productDispName, Action onComplete)
	{
		CreatePopup();
		_popupWindow.MainText = GameDefine.GetLocalString("shop_buy_success");
		_popupWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, delegate(ConfirmWindow cw)
		{
			_popupWindow.Close();
			if (onComplete != null)
			{
				onComplete();
			}
		}, 0f);
		_popupWindow.Open();
	}

	/// <summary>
	/// Wraps the server call. The error callback's bool is true when the error's action type is
	/// SHOP_END.
	/// </summary>
	private void PaymentBonusAdd(ShopTransactionData shopTransactionData, Action<PaymentPointDto> onSuccess, Action<bool> onSystemError)
	{
		UchihimeGameService.Instance.PaymentBonusAdd(shopTransactionData, delegate(PaymentPointDto paymentPointDto)
		{
			if (onSuccess != null)
			{
				onSuccess(paymentPointDto);
			}
		}, delegate(SgApiErrorInfo failObj)
		{
			if (onSystemError != null)
			{
				onSystemError(failObj.GetActionType() == GameDefine.ErrorActionType.SHOP_END);
			}
		});
	}

	/// <summary>
	/// Half-open window: with start 100 and end 200, times 100 through 199 return true and 200
	/// returns false. A null bonus returns false.
	/// </summary>
	public bool IsCampaignTime(InAppBonusDto shopItemBonusInfo)
	{
		if (shopItemBonusInfo == null)
		{
			return false;
		}
		if (DataManager.GetNowUnixTime() >= shopItemBonusInfo.start && DataManager.GetNowUnixTime() < shopItemBonusInfo.end)
		{
			return true;
		}
		return false;
	}
}
