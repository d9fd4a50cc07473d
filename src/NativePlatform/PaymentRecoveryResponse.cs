/*
 * Parses the plugin's recovery reply, a JSON array of pending transactions, into a static list of
 * Recovery records that the Recovery flow reads and trims between steps. The list is process-wide,
 * so each successfully parsed reply replaces the previous one for every reader.
 */
using System;
using System.Collections.Generic;
using TalsaRa;

namespace NativePlatform
{
	// 支払い復旧
	public class PaymentRecoveryResponse : NativePlatformResponseBase<PaymentRecoveryResponse.Dto>
	{
		/// <summary>
		/// Shared by all instances; it stays null until a reply yields a parseable array.
		/// </summary>
		static private List<Recovery>	_recoveryList;

		// レスポンスデータ
		public class Dto : ResponseDtoBase
		{
		}

		public class Recovery
		{
			public string		transactionId;
			public string		transactionDate;
			public int			errorCode;
			public string		productId;
			public int			quantity;
			public string		purchaseData;
			public string		signature;
			public string		tid;
		}

		public PaymentRecoveryResponse(
				Action<Dto>					onSuccess,
				Action<ErrorDto>			onError
				)
		{
			this.onSuccess	= onSuccess;
			this.onError	= onError;
		}

		static public List<Recovery>
		recoveryList
		{
			get {
				return _recoveryList;
			}
			set {
				_recoveryList = value;
			}
		}

		protected override void
		OnSuccess()
		{
			Recovery[]		recovery;

			UnityEngine.Debug.Log(json);
			// The payload is deserialized from the raw json as an array; a null result leaves the
			// previous list in place.
			recovery = JsonFx.Json.JsonReader.Deserialize<Recovery[]>(json);
			if (recovery != null)
			{
				UnityEngine.Debug.Log(recovery.Length);

				_recoveryList = new List<Recovery>();
				foreach(Recovery item in recovery) {
					UnityEngine.Debug.Log(item.tid);
					_recoveryList.Add(item);
				}
			}
		}
	}
}
