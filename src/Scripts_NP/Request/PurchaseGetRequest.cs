/*
 * Fetches a purchase's server record, including its status, for the tid and user token held by the
 * NativePlatformManager; Recovery picks its next step from that status. The two values go into
 * separate nested objects in the request body.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// 購入情報取得
	public class PurchaseGetRequest : NativePlatformRequestBase<PurchaseGetResponse, PurchaseGetResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _purchase
			{
				public string	tid;
			}
			public class _userToken
			{
				public string	token;
			}

			public _purchase	purchase = new _purchase();
			/// <summary>
			/// The nested objects are created with the Dto, so GenerateDataParameter can assign
			/// into them directly.
			/// </summary>
			public _userToken	userToken = new _userToken();
		}

		public PurchaseGetRequest(Action<PurchaseGetResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new PurchaseGetResponse(onSuccess, onError);
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<PurchaseGetRequest, PurchaseGetResponse, PurchaseGetResponse.Dto>(this);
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
				return "purchase.get";
			}
		}

		public override RequestDtoBase
		GenerateDataParameter()
		{
			var dto = new Dto();
			var manager = MonoBehaviourSingleton<NativePlatformManager>.Instance;

			// Both values are read from the manager at body generation, so it must already hold
			// the current tid.
			dto.purchase.tid = manager.tid;
			dto.userToken.token = manager.user_token;

			return dto;
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
