/*
 * Sends a user update to the server on the internal path, identified by the manager's user token
 * and signed with the internal signature. The profile fields are literals set in
 * GenerateDataParameter, not values passed by the caller.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー情報更新
	public class UserUpdateRequest : NativePlatformRequestBase<UserUpdateResponse, UserUpdateResponse.Dto>
	{
		// リクエストデータ
		public class Dto : RequestDtoBase
		{
			public class _user
			{
				public string	token;
				public string	name;
				public string	gender;
				public string	birthday;
				public string	locale;
			}

			public _user	user = new _user();
		}

		public UserUpdateRequest(Action<UserUpdateResponse.Dto> onSuccess, Action<ErrorDto> onError)
		{
			response = new UserUpdateResponse(onSuccess, onError);
			MonoBehaviourSingleton<NativePlatformManager>.Instance.Request<UserUpdateRequest, UserUpdateResponse, UserUpdateResponse.Dto>(this);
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
				return "user.update";
			}
		}

		public override RequestDtoBase
		GenerateDataParameter()
		{
			var dto = new Dto();

			dto.user.token = MonoBehaviourSingleton<NativePlatformManager>.Instance.user_token;
			// These four values are constants, so every update sends the same profile; other data
			// has to be set here.
			dto.user.name = "NativeCore test";
			dto.user.gender = "male";
			dto.user.birthday = "1534-06-23";
			dto.user.locale = "JP";

			return dto;
		}

		public override string
		CreateSignature(string body)
		{
			return CreateInternalSignature(body);
		}
	}
}
