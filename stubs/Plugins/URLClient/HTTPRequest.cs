// Stands in for URLClient's HTTPRequest (imkira/unity-urlclient, customised): the request the game builds, chained setters.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace URLClient
{
	public class HTTPRequest
	{
		private string _url;
		private HttpMethod _method = HttpMethod.Get;
		private byte[] _body;
		private string _contentType;
		private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public HTTPRequest SetURL(string url)
		{
			_url = url;
			return this;
		}

		public HTTPRequest Get()
		{
			_method = HttpMethod.Get;
			_body = null;
			return this;
		}

		public HTTPRequest Post(byte[] body, string contentType)
		{
			_method = HttpMethod.Post;
			_body = body;
			_contentType = contentType;
			return this;
		}

		/// <summary>null の値はそのヘッダーを外す</summary>
		public HTTPRequest SetHeader(string name, string value)
		{
			if (value == null)
				_headers.Remove(name);
			else
				_headers[name] = value;
			return this;
		}

		public HTTPRequest SetUserAgent(string userAgent)
		{
			return SetHeader("User-Agent", userAgent);
		}

		/// <summary>ゲームのホスト名は EngineHost がこの機械のアドレスに置き換える</summary>
		internal HttpRequestMessage CreateMessage()
		{
			var message = new HttpRequestMessage(_method, UnityEngine.EngineHost.MapUrl(_url));
			if (_body != null)
			{
				message.Content = new ByteArrayContent(_body);
				if (_contentType != null)
					message.Content.Headers.TryAddWithoutValidation("Content-Type", _contentType);
			}
			foreach (KeyValuePair<string, string> header in _headers)
			{
				if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
				{
					message.Content.Headers.Remove(header.Key);
					message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
				}
			}
			return message;
		}
	}
}
