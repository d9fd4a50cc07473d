// Stands in for URLClient's response side: IHTTPResponse, HTTPResponseHandler, HTTPResponseMemoryStreamHandler, CachePolicy.
using System.IO;
using System.Text;

namespace URLClient
{
	public enum CachePolicy
	{
		NoCache,
		NoCacheNoStore,
	}

	public interface IHTTPResponse
	{
		int StatusCode { get; }
		byte[] ContentToBytes();
		string ContentToString();
	}

	/// <summary>応答本文の受け手。HttpClient は応答をキャッシュしないので、どの CachePolicy でも毎回取り直す。</summary>
	public abstract class HTTPResponseHandler
	{
		public CachePolicy CachePolicy { get; private set; }

		public void SetCachePolicy(CachePolicy policy)
		{
			CachePolicy = policy;
		}

		internal abstract void Receive(byte[] content);
		internal abstract byte[] Content();
	}

	public class HTTPResponseMemoryStreamHandler : HTTPResponseHandler
	{
		private readonly MemoryStream _stream = new MemoryStream();

		internal override void Receive(byte[] content)
		{
			_stream.Write(content, 0, content.Length);
		}

		internal override byte[] Content()
		{
			return _stream.ToArray();
		}
	}

	internal class HTTPResponse : IHTTPResponse
	{
		private readonly HTTPResponseHandler _handler;

		internal HTTPResponse(int statusCode, HTTPResponseHandler handler)
		{
			StatusCode = statusCode;
			_handler = handler;
		}

		public int StatusCode { get; private set; }

		public byte[] ContentToBytes()
		{
			return _handler.Content();
		}

		public string ContentToString()
		{
			return Encoding.UTF8.GetString(_handler.Content());
		}
	}
}
