/*
 * Asks the server to charge the purchase whose tid the NativePlatformManager holds. The request
 * hands itself to the manager on construction, builds its body with the tid in
 * GenerateDataParameter, and signs it with the internal signature.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 購入完了処理
	public class PurchaseChargeRequest : NativePlatformRequestBase<PurchaseChargeResponse, PurchaseChargeResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _purchase
			{
				public string	tid;
			}

			public _purchase	purchase = new _purchase();
		}

		public PurchaseChargeRequest(Action<PurchaseChargeResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new PurchaseChargeResponse(onSuccess, onError);
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseChargeRequest, PurchaseChargeResponse, PurchaseChargeResponse.Dto>(this);
		}

		public override string
		path
		{
			get {
				return "/internal";
			}
		}

		public override string
		method
		{
			get {
				return "purchase.charge";
			}
		}

		public override RequestDtoBase
		GenerateDataParameter()
		{
			var dto = new Dto();

			// Taken from the manager singleton, so the purchase or recovery flow must have stored
			// the tid there first.
			dto.purchase.tid = MonoBehaviourSingleton<NativePlatformManager>.Instance.tid;

			return dto;
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
