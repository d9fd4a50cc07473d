/*
 * Holds the server's purchase record, whose status string Recovery branches on; this class adds no
 * success handling beyond keeping the callbacks.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 購入情報取得
	public class PurchaseGetResponse : NativePlatformResponseBase<PurchaseGetResponse.Dto>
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
		}

		public
		PurchaseGetResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}
	}
}
