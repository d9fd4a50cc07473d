/*
 * Receives the plugin's reply to a finish-transaction call; on success it only logs the result
 * string and stores nothing.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い完了
	public class PaymentFinishResponse : NativePlatformResponseBase<PaymentFinishResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string			result;
		}

		public PaymentFinishResponse(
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
			if (data == null) {
				return;
			}
			
			UnityEngine.Debug.Log("result:" + data.result);
		}
	}
}
