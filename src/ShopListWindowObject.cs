/*
 * Drives the shop list window's header and buttons. Each frame it rewrites the held-currency
 * label, but only when the user's realMoney has changed. Its handlers play a sound and then either
 * close the parent window, fetch payment data into a detail confirm window, or open web views for
 * payment pages. A flag blocks repeat detail requests until the fetch reports success or error.
 */
using UnityEngine;

public class ShopListWindowObject : MonoBehaviour
{
	[SerializeField] private UILabel _haveCountLabel = null;
	[SerializeField] private UISprite _backSprite = null;
	[SerializeField] private UISprite _detailSprite = null;
	[SerializeField] private UILabel _appMoneyDisplayLabel = null;

	private bool _detailWindow = false;
	
	//For adjust UI's pisition
	public float _common_startHeight = 228;
	public Vector2 _common_Interval = new Vector2(190, 250);
	public float _bonus_startHeight = 200;
	public Vector2 _bonus_Interval = new Vector2(190, 250);
	/// <summary>
	/// Starting at -1 makes the first Update write the label, unless realMoney is itself -1.
	/// </summary>
	private int _prevRealMoney = -1;
	
	private void Start()
	{
		_detailWindow = false;
		_appMoneyDisplayLabel.text = Localize.Get("shop_android_app_money_display");
	}
	
	private void Update()
	{
		int currentRealMoney = DataManager.GetUserStatus().realMoney;
		if(_prevRealMoney != currentRealMoney)
		{
			_haveCountLabel.text = GameUtility.ConvertCommaNumberString(currentRealMoney);
			_prevRealMoney = currentRealMoney;
		}
	}
	
	private void OnDetail()
	{
		// Taps are ignored while a fetch is pending, and both callbacks clear the flag so the
		// button works again.
		if(_detailWindow)
			return;
		_detailWindow = true;
		
		SoundManager.PlaySE("Common", "decision", false);

		ScreenManager.ShowShopConnecting();

		UchihimeGameService.Instance.PaymentUserDataGet(
			dto => {
				ScreenManager.HideShopConnecting();

				var window = CommonWindowBase.Create<ConfirmWindowShopBuyDetail>(GameUtility.GetTopUIRootObject());
				// Layer 15 is the same layer passed to SetLayer for two of the web views.
				window.gameObject.layer = 15;
				window.SetData(dto.purchased, dto.grant);
				window.Open();
				
				_detailWindow = false;
				return;
			},
			errorInfo =>
			{
				ScreenManager.HideShopConnecting();
				
				_detailWindow = false;
				return;
			});
	}
	
	// 戻るボタン
	private void OnBack()
	{
		SoundManager.PlaySE("Common", "back", false);

		ShopListWindow window = NGUITools.FindInParents<ShopListWindow>(this.gameObject);
		window.Close();

		// Clearing the flag here means that closing the window never leaves the detail button
		// blocked.
		_detailWindow = false;
	}

	private void OnPayDisplay()
	{
		SoundManager.PlaySE("Common", "tap", false);

		var window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.PAYMENT_SETTLEMENT_URL, Localize.Get("web_view_title_payment_settlement"));
		window.SetLayer(15);
		window.Open();
	}

	private void OnDealDisplay()
	{
		SoundManager.PlaySE("Common", "tap", false);

		var window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.PAYMENT_SPECIFIED_URL, Localize.Get("web_view_title_payment_specified"));
		window.Open();
	}

	private void OnAppMoneyDisplay()
	{
		SoundManager.PlaySE("Common", "tap", false);

		var window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.PAYMENT_PURCHASE_URL, Localize.Get("web_view_title_payment_purchase"));
		window.SetLayer(15);
		window.Open();
	}
}
