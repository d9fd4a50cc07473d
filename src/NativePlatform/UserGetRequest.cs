/*
 * Requests the user's profile from the server by the user_id held in the NativePlatformManager.
 * UserCheckResponse stores that id, so this request depends on an earlier successful user check.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー情報取得
	public class UserGetRequest : NativePlatformRequestBase<UserGetResponse, UserGetResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _user
			{
				public string	uid;
			}

			public _user	user = new _user();
		}

		public UserGetRequest(Action<UserGetResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new UserGetResponse(onSuccess, onError);
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<UserGetRequest, UserGetResponse, UserGetResponse.Dto>(this);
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
				return "user.get";
			}
		}

		public override RequestDtoBase
		GenerateDataParameter()
		{
			var dto = new Dto();

			// The id is taken at body generation, not at construction.
			dto.user.uid = MonoBehaviourSingleton<NativePlatformManager>.Instance.user_id;

			return dto;
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
