/*
 * Registers a new purchase on the server with the product id and description from the caller's
 * Dto. Unlike the other server requests shown, it has no GenerateDataParameter override; it
 * assigns the Dto to data up front and then hands itself to the manager.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 購入登録
	public class PurchaseRegisterRequest : NativePlatformRequestBase<PurchaseRegisterResponse, PurchaseRegisterResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _purchase
			{
				public string	productId;
				public string	description;
			}

			public _purchase		purchase = new _purchase();
		}

		public PurchaseRegisterRequest(Dto dto, Action<PurchaseRegisterResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			// Set before the request is handed to the manager.
			data = dto;
			response = new PurchaseRegisterResponse(onSuccess, onError);
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseRegisterRequest, PurchaseRegisterResponse, PurchaseRegisterResponse.Dto>(this);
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
				return "purchase.register";
			}
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
