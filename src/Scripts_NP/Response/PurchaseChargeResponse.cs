/*
 * Holds the server's reply to a purchase charge, a snapshot of the purchase record with its
 * status; it adds no success handling of its own and only keeps the callbacks.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 購入完了処理
	public class PurchaseChargeResponse : NativePlatformResponseBase<PurchaseChargeResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string	tid;
			public string	updated;
			public string	productId;
			public string	target;
			public string	userBilling;
			public string	status;
			public string	stockState;
			public string	tstype;
		}

		public
		PurchaseChargeResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}
	}
}
