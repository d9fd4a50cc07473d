/*
 * Holds what a request returned (parsed data, error and raw JSON) and reports it. Success calls
 * the OnSuccess hook and then the onSuccess callback with data. Error calls the OnError hook with
 * null for req, the raw JSON and the error code, then the onError callback. Both callbacks are
 * optional.
 */
using System;

namespace TalsaRa
{
	/// <summary>
	/// レスポンスの基底 (受け取ったデータと結果の通知)
	/// </summary>
	public abstract class ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
	{
		/// <summary>成功時に呼ばれます。</summary>
		public Action<TResponseDto> onSuccess { get; set; }
		/// <summary>通信エラー時に呼ばれます。</summary>
		public Action<ErrorDto> onError { get; set; }

		public TResponseDto data { get; set; }
		public ErrorDto error { get; set; }
		public string json { get; set; }

		/// <summary>
		/// 成功を通知
		/// </summary>
		public void Success()
		{
			OnSuccess();
			if (onSuccess != null)
			{
				onSuccess(data);
			}
		}

		/// <summary>
		/// エラーを通知
		/// </summary>
		public void Error()
		{
			OnError(null, json, error == null ? null : error.code);
			if (onError != null)
			{
				onError(error);
			}
		}

		protected virtual void OnSuccess()
		{
		}

		protected virtual void OnError(string req, string res, string err)
		{
		}
	}
}
