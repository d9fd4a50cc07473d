// Stand-in for Unity 4's UnityEngine (Resources, TextAsset, AssetBundle, Caching): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		public TextAsset() : this("", new byte[0]) { }
		internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes; }
		public byte[] bytes => _bytes;
		public string text => Assets.Text(_bytes);
		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		internal static void ClearCache() => s_cache.Clear();

		/// <summary>UCHIHIME_RESOURCES, else the src/Assets/Resources folder above the program.</summary>
		internal static string Root
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("UCHIHIME_RESOURCES");
				if (!string.IsNullOrEmpty(env)) return env;
				for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				{
					string p = Path.Combine(d.FullName, "src", "Assets", "Resources");
					if (Directory.Exists(p)) return p;
				}
				return null;
			}
		}

		public static Object Load(string path) => Load(path, null);
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance?.FullName;
			if (!s_cache.TryGetValue(key, out Object o) || o == null) s_cache[key] = o = Create(path, systemTypeInstance);
			return o;
		}

		/// <summary>A shipped text file, else a blank asset: a texture for an image/texture folder, else a prefab placeholder.</summary>
		static Object Create(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string root = Root;
			if (root != null && (type == null || type == typeof(TextAsset) || type == typeof(Object)))
				foreach (string ext in Assets.TextExtensions)
				{
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(name, File.ReadAllBytes(file));
				}
			if (type == null)
			{
				string folder = path.Substring(0, path.Length - name.Length).ToLowerInvariant();
				type = folder.Contains("image") || folder.Contains("texture") ? typeof(Texture2D) : typeof(GameObject);
				return Load(path, type);
			}
			if (type != typeof(GameObject) && type != typeof(Object) && !typeof(Component).IsAssignableFrom(type)) return Assets.Blank(name, type);
			// a prefab: the host fills the blank before the component asked for is handed out
			var prefab = (GameObject)Assets.Blank(name, typeof(GameObject));
			EngineHost.PrefabFiller?.Invoke(path, prefab);
			return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };
	}

	/// <summary>Blank art and prefab placeholders, shared by Resources and AssetBundle.</summary>
	internal static class Assets
	{
		internal static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml" };

		internal static string Text(byte[] bytes)
		{
			string s = Encoding.UTF8.GetString(bytes);
			return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
		}

		/// <summary>A blank asset of the type asked for; a prefab (GameObject or a component on one) is a placeholder.</summary>
		internal static Object Blank(string name, Type type)
		{
			if (typeof(Texture).IsAssignableFrom(type)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, null, true) { _placeholder = true };
				return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
			}
			return null;
		}

		/// <summary>An asset made from a file's bytes, by its extension.</summary>
		internal static Object FromFile(string name, string ext, byte[] bytes)
		{
			ext = ext.ToLowerInvariant();
			if (TextExtensions.Contains(ext)) return new TextAsset(name, bytes);
			if (ext == ".png" || ext == ".jpg" || ext == ".jpeg") { var t = new Texture2D(2, 2) { name = name }; t.LoadImage(bytes); return t; }
			if (ext == ".ogg" || ext == ".wav" || ext == ".mp3") return new AudioClip { name = name };
			return Blank(name, typeof(GameObject));
		}
	}

	/// <summary>
	/// An asset bundle holding the downloaded bytes. A zip archive is read as named assets (the entry name without extension;
	/// its extension gives the type: .png/.jpg texture, .txt/.json/.bytes/.csv/.xml text, .ogg/.wav/.mp3 audio, else a prefab
	/// placeholder); mainAsset is the entry named "main", else the first one. Other bytes: mainAsset is a texture for PNG data,
	/// else a prefab placeholder.
	/// </summary>
	public class AssetBundle : Object
	{
		internal byte[] _bytes;
		readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		Object _main;

		internal AssetBundle(byte[] bytes)
		{
			_bytes = bytes ?? new byte[0];
			try
			{
				using var zip = new ZipArchive(new MemoryStream(_bytes), ZipArchiveMode.Read);
				foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0))
				{
					var ms = new MemoryStream();
					using (Stream s = e.Open()) s.CopyTo(ms);
					string n = Path.GetFileNameWithoutExtension(e.Name);
					Object a = Assets.FromFile(n, Path.GetExtension(e.Name), ms.ToArray());
					_assets[n] = a;
					if (_main == null || n == "main") _main = a;
				}
			}
			catch (InvalidDataException)
			{
				bool png = _bytes.Length > 8 && _bytes[1] == 'P' && _bytes[2] == 'N' && _bytes[3] == 'G';
				_main = Assets.FromFile("main", png ? ".png" : "", _bytes);
			}
		}

		public Object mainAsset => _main;
		public bool Contains(string name) => _assets.ContainsKey(name);
		public Object Load(string name, Type type) => _assets.TryGetValue(name, out Object o) && type.IsInstanceOfType(o) ? o : null;
		public Object[] LoadAll() => _assets.Count > 0 ? _assets.Values.ToArray() : new[] { _main };
		public void Unload(bool unloadAllLoadedObjects) => _destroyed = true;
	}

	public static class Caching
	{
		public static bool CleanCache() => true;
	}
}
