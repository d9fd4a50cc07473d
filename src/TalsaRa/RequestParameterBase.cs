/*
 * Describes one request for NetworkConnection: the path appended to the host name, whether the
 * body is compressed and encrypted, extra headers, body fields to serialize, and the response that
 * receives the result. response must be set before sending, because Send writes to it.
 */
using System.Collections.Generic;

namespace TalsaRa
{
	/// <summary>
	/// リクエストの基底 (送り先・ヘッダー・ボディと受け取るレスポンス)
	/// </summary>
	public abstract class RequestParameterBase<TResponse, TResponseDto>
		where TResponse : ResponseParameterBase<TResponseDto>
		where TResponseDto : ResponseDtoBase
	{
		/// <summary>レスポンス</summary>
		public TResponse response { get; set; }

		protected RequestParameterBase()
		{
		}

		public abstract string path { get; }
		public abstract bool isEncrypt { get; }
		public abstract bool isCompress { get; }

		public abstract Dictionary<string, string> GenerateHeaderParameter();
		public abstract Dictionary<string, object> GenerateBodyParameter();
	}
}
