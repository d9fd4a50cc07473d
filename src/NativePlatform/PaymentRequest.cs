/*
 * Starts a native purchase through the plugin for the tid, product id and quantity in the caller's
 * Dto, with the result delivered to a PaymentResponse.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い開始
	public class PaymentRequest : NativePlatformRequestBase<PaymentResponse, PaymentResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public string	tid;
			public string	productId;
			/// <summary>
			/// Defaults to one unit when the caller does not set it.
			/// </summary>
			public int		quantity = 1;
		}

		private Dto								_dto;

		public PaymentRequest(Dto dto, Action<PaymentResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			// The caller's Dto is kept by reference, not copied.
			_dto = dto;
			response = new PaymentResponse(onSuccess, onError);
			RequestPlugin();
		}

		public override string
		method
		{
			get {
				return "dummy";
			}
		}

		private void
		RequestPlugin()
		{
			PluginPurchase	plugin = PluginPurchase.instance;

			if (plugin == null) {
				return;
			}
			
			plugin.Payment(_dto.tid, _dto.productId, _dto.quantity, ResponsePlugin);
		}
	}
}
