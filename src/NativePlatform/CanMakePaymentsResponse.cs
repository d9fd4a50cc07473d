/*
 * Holds the plugin's payment-availability answer and, on success, copies the canMakePayments flag
 * into the NativePlatformManager singleton for other code to read.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い可能チェック
	public class CanMakePaymentsResponse : NativePlatformResponseBase<CanMakePaymentsResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public bool	canMakePayments;
		}

		public
		CanMakePaymentsResponse(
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
			// A null payload leaves the manager's flag unchanged.
			if (data == null) {
				return;
			}
			
			var	manager = MonoBehaviourSingleton<NativePlatformManager>.Instance;
			manager.canMakePayments = data.canMakePayments;
		}
	}
}
