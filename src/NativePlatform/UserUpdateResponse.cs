/*
 * Holds the server's reply to a user update, echoing the profile fields; its success hook only
 * checks for a null payload and stores nothing.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー情報更新
	public class UserUpdateResponse : NativePlatformResponseBase<UserUpdateResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string	name;
			public string	gender;
			public string	birthday;
			public string	locale;
		}

		public
		UserUpdateResponse(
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
