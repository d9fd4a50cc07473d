// Stand-in for Unity 4's UnityEngine (WWW): written from how src/ calls it. Requests go over HttpClient to EngineHost.MapUrl(url).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_http = new HttpClient();
		volatile bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;
		AssetBundle _bundle;

		public WWW(string url) : this(url, null, (Dictionary<string, string>)null) { }

		/// <summary>Starts the request on a task at once; the caller polls isDone or yields the WWW.</summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			EngineHost.BeginRequest();
			Task.Run(async () =>
			{
				try { await Fetch(EngineHost.MapUrl(url), postData, headers); }
				catch (Exception e) { _error = e.InnerException?.Message ?? e.Message; }
				finally { _done = true; EngineHost.EndRequest(); }
			});
		}

		async Task Fetch(string target, byte[] postData, Dictionary<string, string> headers)
		{
			if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				_bytes = File.ReadAllBytes(new Uri(target).LocalPath);
				return;
			}
			var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
				{
					if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
					else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			using HttpResponseMessage res = await s_http.SendAsync(req);
			_bytes = await res.Content.ReadAsByteArrayAsync();
			responseHeaders = res.Headers.Concat(res.Content.Headers).ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
			if ((int)res.StatusCode >= 400) _error = (int)res.StatusCode + " " + res.ReasonPhrase;
		}

		public string url { get; }
		public bool isDone => _done;
		/// <summary>
		/// Progress jumps from 0 to 1 when the request finishes, while Unity reports fractions as
		/// the download proceeds.
		/// </summary>
		public float progress => _done ? 1f : 0f;
		public string error => _done ? _error : null;
		public byte[] bytes => _done ? _bytes : new byte[0];
		public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

		/// <summary>A texture of the downloaded image's size (blank pixels).</summary>
		public Texture2D texture
		{
			get
			{
				if (_texture == null) { _texture = new Texture2D(2, 2); _texture.LoadImage(bytes); }
				return _texture;
			}
		}
		public AssetBundle assetBundle => _done && _error == null ? _bundle ??= new AssetBundle(_bytes) : null;

		/// <summary>
		/// Dispose does nothing, so a running request goes on; Unity's Dispose aborts an unfinished
		/// download.
		/// </summary>
		public void Dispose() { }
	}
}
