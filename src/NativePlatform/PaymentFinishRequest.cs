/*
 * Tells the native purchase plugin to finish the transaction whose tid the NativePlatformManager
 * holds. The tid is captured at construction, so the manager must already carry the right tid when
 * this object is created.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 支払い完了
	public class PaymentFinishRequest : NativePlatformRequestBase<PaymentFinishResponse, PaymentFinishResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public string	tid;
		}

		private Dto								_dto;

		public PaymentFinishRequest(Action<PaymentFinishResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			_dto = new Dto();
			// Read here and kept in the Dto, so later changes to the manager's tid do not affect
			// this request.
			_dto.tid = MonoBehaviourSingleton<NativePlatformManager>.Instance.tid;
			response = new PaymentFinishResponse(onSuccess, onError);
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
			
			plugin.finishTransaction(_dto.tid, ResponsePlugin);
		}
	}
}
