/*
 * Holds the server's user profile reply; its success hook does nothing beyond a null check, so
 * this class stores none of the profile fields.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー情報取得
	public class UserGetResponse : NativePlatformResponseBase<UserGetResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string	user_id;
			public string	name;
			public string	birthday;
			public string	gender;
			public string	locale;
		}

		public
		UserGetResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}

		protected override void
		OnSuccess()
		{
			if (data == null) {
				return;
			}
			
		}
	}
}
