// Stand-in for Unity 4's UnityEngine (Application, Debug, PlayerPrefs, Screen, SystemInfo, Handheld, Network.player): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, InversedLarge = 1, Small = 2, InversedSmall = 3 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_logCallback;
		internal static string s_loadedLevelName = "";
		internal static (string name, bool additive, AsyncOperation op)? s_pendingLoad;

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Fixed here; Unity reports the version set in the build.
		/// </summary>
		public static string version => "1.0.0";
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The folder for the game's saved data: UCHIHIME_DATA, else a folder under the temp dir.</summary>
		internal static string DataFolder
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("UCHIHIME_DATA");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "uchihime-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		static string Sub(string name) { string d = Path.Combine(DataFolder, name); Directory.CreateDirectory(d); return d; }
		public static string persistentDataPath => Sub("files");
		public static string temporaryCachePath => Sub("cache");
		/// <summary>
		/// An empty folder under the data folder; on Android, Unity's dataPath is the path of the
		/// .apk file.
		/// </summary>
		public static string dataPath => Sub("app");

		/// <summary>
		/// Only logs; Unity hands the URL to the device to open.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

		public static void RegisterLogCallback(LogCallback handler) => s_logCallback = handler;

		#region Levels
		public static string loadedLevelName => s_loadedLevelName;
		public static bool isLoadingLevel => s_pendingLoad != null;
		public static void LoadLevel(string name) => Queue(name, false);
		public static AsyncOperation LoadLevelAsync(string name) => Queue(name, false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Queue(name, true);

		/// <summary>The load happens at the start of the next frame (EngineHost.Frame).</summary>
		static AsyncOperation Queue(string name, bool additive)
		{
			var op = new AsyncOperation();
			s_pendingLoad = (name, additive, op);
			return op;
		}
		#endregion
	}

	public static class Debug
	{
		public static void Log(object message) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);

		static readonly object s_lock = new object();

		static void Write(LogType type, object message)
		{
			string text, stack = "";
			if (message is Exception e)
			{
				text = e.GetType().Name + ": " + e.Message;
				stack = e.StackTrace ?? "";
			}
			else text = message?.ToString() ?? "Null";
			lock (s_lock)
			{
				if (type == LogType.Log) Console.Out.WriteLine(text);
				else Console.Error.WriteLine(type + ": " + text + (stack.Length > 0 ? "\n" + stack : ""));
			}
			if (s_inCallback) return;
			s_inCallback = true;
			try { Application.s_logCallback?.Invoke(text, stack, type); }
			finally { s_inCallback = false; }
		}
		[ThreadStatic] static bool s_inCallback;
	}

	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}
		static Store s_store;

		static string FilePath => Path.Combine(Application.DataFolder, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (s_store != null) return s_store;
				string path = FilePath;
				s_store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
				return s_store;
			}
		}
		internal static void ResetCache() => s_store = null;

		static void Remove(string key) { Data.Ints.Remove(key); Data.Strings.Remove(key); }

		/// <summary>
		/// Each set and each DeleteKey writes the whole file at once, where Unity writes to disk on
		/// Save or when the app quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Uchihime Stand-in Phone";
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
		public static int systemMemorySize => 2048;
		/// <summary>
		/// Always true, whatever the format; Unity answers from the device's graphics support.
		/// </summary>
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		/// <summary>
		/// The spinner is never shown; Unity shows the system activity indicator on Android and
		/// iOS.
		/// </summary>
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public struct NetworkPlayer
	{
		/// <summary>This machine's first IPv4 address (loopback if it has none).</summary>
		public string ipAddress
		{
			get
			{
				try
				{
					foreach (var a in System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName()))
						if (a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) return a.ToString();
				}
				catch (System.Net.Sockets.SocketException) { }
				return "127.0.0.1";
			}
		}
	}

	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}
}
