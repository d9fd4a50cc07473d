/*
 * Receives the result of a native purchase. On success it logs each field and stores the purchase
 * data and signature on the NativePlatformManager singleton for other code to read.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い開始
	public class PaymentResponse : NativePlatformResponseBase<PaymentResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string			transactionId;
			public string			transactionDate;
			public int				errorCode;
			public string			productId;
			public int				quantity;
			public string			purchaseData;
			public string			signature;

		}

		public PaymentResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}

		protected override void
		OnSuccess()
		{
			// The manager is fetched before the null check, but nothing is written to it when the
			// payload is null.
			var	manager = NativePlatformManager.Instance;

			if (data == null) {
				return;
			}
			
			UnityEngine.Debug.Log("transactionId:" + data.transactionId);
			UnityEngine.Debug.Log("transactionDate:" + data.transactionDate);
			UnityEngine.Debug.Log("errorCode:" + data.errorCode);
			UnityEngine.Debug.Log("productId:" + data.productId);
			UnityEngine.Debug.Log("quantity:" + data.quantity);
			UnityEngine.Debug.Log("purchaseData:" + data.purchaseData);
			UnityEngine.Debug.Log("signature:" + data.signature);

			// Only these two fields are kept; the transaction id, date, error code, product id and
			// quantity are only logged.
			manager.purchaseData = data.purchaseData;
			manager.signature = data.signature;
		}
	}
}
