/*
 * Asks the native purchase plugin whether payments can be made. The CanMakePaymentsResponse is
 * created before the plugin call so that the plugin's reply has a response object to land in.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い可能チェック
	public class CanMakePaymentsRequest : NativePlatformRequestBase<CanMakePaymentsResponse, CanMakePaymentsResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
		}

		public CanMakePaymentsRequest(Action<CanMakePaymentsResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new CanMakePaymentsResponse(onSuccess, onError);
			RequestPlugin();
		}

		public override string
		method
		{
			get {
				return "dummy";
			}
		}

		private bool
		RequestPlugin()
		{
			PluginPurchase	plugin = PluginPurchase.instance;

			// With no plugin instance, no call is made, and the false result is ignored by the
			// constructor.
			if (plugin == null) {
				return false;
			}
			
			plugin.canMakePayments(ResponsePlugin);

			return true;
		}
	}
}
