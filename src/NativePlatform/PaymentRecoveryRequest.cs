/*
 * Asks the native purchase plugin for transactions left pending. The plugin call takes no
 * parameters, and PaymentRecoveryResponse parses the reply into its static list.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い復旧
	public class PaymentRecoveryRequest : NativePlatformRequestBase<PaymentRecoveryResponse, PaymentRecoveryResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
		}

		private Dto								_dto;

		public PaymentRecoveryRequest(Action<PaymentRecoveryResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			_dto = new Dto();

			response = new PaymentRecoveryResponse(onSuccess, onError);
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

			// With no plugin instance the request is skipped silently.
			if (plugin == null) {
				return;
			}
			
			plugin.recoveryTransaction(ResponsePlugin);
		}
	}
}
