// Stand-in for Unity 4's UnityEngine (WWW, WWWForm): written from how src/ calls it. Requests go over HttpClient to EngineHost.MapUrl(url).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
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
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }
		public WWW(string url, byte[] postData, Hashtable headers)
			: this(url, postData, headers?.Cast<DictionaryEntry>().ToDictionary(e => e.Key.ToString(), e => e.Value?.ToString())) { }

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
		public float progress => _done ? 1f : 0f;
		public float uploadProgress => _done ? 1f : 0f;
		public string error => _done ? _error : null;
		public byte[] bytes => _done ? _bytes : new byte[0];
		public int size => bytes.Length;
		public string text => Assets.Text(bytes);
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
		public Texture2D textureNonReadable => texture;
		public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
		public AssetBundle assetBundle => _done && _error == null ? _bundle ??= new AssetBundle(_bytes) : null;
		public AudioClip audioClip => GetAudioClip(false);
		public AudioClip GetAudioClip(bool threeD) => new AudioClip { name = url };
		public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip(threeD);

		public void Dispose() { }

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url);
		public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
		public static string EscapeURL(string s, Encoding e) => EscapeURL(s);
		public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
		public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);
	}

	/// <summary>Fields as application/x-www-form-urlencoded, or multipart/form-data once binary data is added.</summary>
	public sealed class WWWForm
	{
		readonly List<(string name, byte[] data, string fileName, string mime)> _fields = new List<(string, byte[], string, string)>();
		readonly string _boundary = "----UnityStandIn" + Guid.NewGuid().ToString("N");
		bool _multipart;

		public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
		public void AddField(string fieldName, string value, Encoding e) => _fields.Add((fieldName, e.GetBytes(value ?? ""), null, null));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
		{
			_multipart = true;
			_fields.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
		}

		public Dictionary<string, string> headers => new Dictionary<string, string>
		{
			["Content-Type"] = _multipart ? "multipart/form-data; boundary=" + _boundary : "application/x-www-form-urlencoded",
		};

		public byte[] data
		{
			get
			{
				if (!_multipart)
					return Encoding.ASCII.GetBytes(string.Join("&", _fields.Select(f => WWW.EscapeURL(f.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.data)))));
				var ms = new MemoryStream();
				void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in _fields)
				{
					W("--" + _boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"");
					W(f.fileName != null ? "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.mime + "\r\n\r\n" : "\r\n\r\n");
					ms.Write(f.data, 0, f.data.Length);
					W("\r\n");
				}
				W("--" + _boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}
}
