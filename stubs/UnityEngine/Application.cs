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
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public enum SystemLanguage { English = 10, Japanese = 22, Unknown = 42 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_logCallback;
		internal static string s_loadedLevelName = "";
		internal static (string name, bool additive, AsyncOperation op)? s_pendingLoad;

		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static bool isMobilePlatform => true;
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static string version => "1.0.0";
		public static string unityVersion => "4.6.9f1";
		public static SystemLanguage systemLanguage => SystemLanguage.Japanese;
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
		public static string dataPath => Sub("app");
		public static string streamingAssetsPath => Sub("app/StreamingAssets");

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		public static void Quit()
		{
			Debug.Log("Application.Quit");
			foreach (MonoBehaviour b in Engine.Behaviours.ToArray())
				if (!b._destroyed && b._gameObject.IsLive) Engine.CallMessage(b, "OnApplicationQuit");
			EngineHost.QuitRequested = true;
		}
		public static void CaptureScreenshot(string filename) => Debug.Log("Application.CaptureScreenshot: " + filename);

		public static void RegisterLogCallback(LogCallback handler) => s_logCallback = handler;
		public static void RegisterLogCallbackThreaded(LogCallback handler) => s_logCallback = handler;

		#region Levels
		public static string loadedLevelName => s_loadedLevelName;
		public static int loadedLevel => 0;
		public static bool isLoadingLevel => s_pendingLoad != null;
		public static void LoadLevel(string name) => Queue(name, false);
		public static void LoadLevel(int index) => Queue(index.ToString(), false);
		public static void LoadLevelAdditive(string name) => Queue(name, true);
		public static void LoadLevelAdditive(int index) => Queue(index.ToString(), true);
		public static AsyncOperation LoadLevelAsync(string name) => Queue(name, false);
		public static AsyncOperation LoadLevelAsync(int index) => Queue(index.ToString(), false);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Queue(name, true);
		public static AsyncOperation LoadLevelAdditiveAsync(int index) => Queue(index.ToString(), true);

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
		public static bool isDebugBuild => false;
		public static bool developerConsoleVisible { get; set; }

		public static void Log(object message) => Write(LogType.Log, message);
		public static void Log(object message, Object context) => Write(LogType.Log, message);
		public static void LogWarning(object message) => Write(LogType.Warning, message);
		public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
		public static void LogError(object message) => Write(LogType.Error, message);
		public static void LogError(object message, Object context) => Write(LogType.Error, message);
		public static void LogException(Exception exception) => Write(LogType.Exception, exception);
		public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
		public static void Break() => Write(LogType.Log, "Debug.Break");
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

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
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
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

		static void Remove(string key) { Data.Ints.Remove(key); Data.Floats.Remove(key); Data.Strings.Remove(key); }

		public static void SetInt(string key, int value) { Remove(key); Data.Ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.Floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.Strings[key] = value; Save(); }
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Data.Floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Floats.ContainsKey(key) || Data.Strings.ContainsKey(key);
		public static void DeleteKey(string key) { Remove(key); Save(); }
		public static void DeleteAll() { s_store = new Store(); Save(); }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
	}

	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
		public static float dpi => 320f;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) => Debug.Log($"Screen.SetResolution {width}x{height}");
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel => "Uchihime Stand-in Phone";
		public static string deviceName => "stand-in";
		public static DeviceType deviceType => DeviceType.Handheld;
		public static string operatingSystem => "Android OS 4.4.2 / API-19";
		public static int systemMemorySize => 2048;
		public static int graphicsMemorySize => 512;
		public static int processorCount => Environment.ProcessorCount;
		public static string graphicsDeviceName => "Stand-in GPU";
		public static bool supportsImageEffects => true;
		public static bool supportsRenderTextures => true;
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;

		/// <summary>Stable per data folder (kept in a file there).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.DataFolder, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
		public static void Vibrate() { }
		public static bool PlayFullScreenMovie(string path) { Debug.Log("Handheld.PlayFullScreenMovie: " + path); return true; }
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
