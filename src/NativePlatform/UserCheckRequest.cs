/*
 * Asks the server, on the internal path, to validate the user token held by the
 * NativePlatformManager. The token is read when the body is generated, and the body is signed with
 * the internal signature.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー有効性チェック
	public class UserCheckRequest : NativePlatformRequestBase<UserCheckResponse, UserCheckResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _user
			{
				public string	token;
			}

			public _user	user = new _user();
		}

		public UserCheckRequest(Action<UserCheckResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new UserCheckResponse(onSuccess, onError);
			// The response is attached before the request is handed to the manager.
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<UserCheckRequest, UserCheckResponse, UserCheckResponse.Dto>(this);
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
				return "user.check";
			}
		}

		public override RequestDtoBase
		GenerateDataParameter()
		{
			var dto = new Dto();

			// Read at body generation, not at construction.
			dto.user.token = MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token;

			return dto;
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
