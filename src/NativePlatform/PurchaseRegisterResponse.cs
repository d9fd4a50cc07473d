/*
 * Receives the server's reply to a purchase registration and, on success, logs the new tid and
 * copies it into the NativePlatformManager singleton, where later purchase requests read it.
 */
using System;
using TalsaRa;

namespace NativePlatform
{
	public class PurchaseRegisterResponse : NativePlatformResponseBase<PurchaseRegisterResponse.Dto>
	{
		public class Dto : ResponseDtoBase
		{
			public string	tid;
		}

		public
		PurchaseRegisterResponse(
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
			NativePlatformManager manager;

			if (data == null) {
				return;
			}
			
			UnityEngine.Debug.Log("tid:" + data.tid);
			
			manager = NativePlatformManager.Instance;
			manager.tid = data.tid;
		}
	}
}
