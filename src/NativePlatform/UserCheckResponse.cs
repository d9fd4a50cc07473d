/*
 * Receives the server's user check reply and, on success, stores the returned user_id on the
 * NativePlatformManager; the other profile fields are not stored here.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	// ユーザー有効性チェック
	public class UserCheckResponse : NativePlatformResponseBase<UserCheckResponse.Dto>
	{
		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
			public string	user_id;
			public string	birthday;
			public string	gender;
			public string	locale;
			public string	name;
		}

		public
		UserCheckResponse(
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
			var manager = MonoBehaviourSingleton<NativePlatformManager>.Instance;

			// With no payload, the manager keeps its previous user_id.
			if (data == null) {
				return;
			}
			
			manager.user_id = data.user_id;
		}
	}
}
