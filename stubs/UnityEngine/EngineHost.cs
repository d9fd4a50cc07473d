// Stand-in for Unity 4's UnityEngine (the player's main loop, driven by the host): not part of Unity's API; used by stubs/Player and the tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// What Unity's player does around the game's code: runs frames, loads scenes through the host's scene table,
	/// points URLs at the local servers, and plays the Java side of Android plug-ins.
	/// </summary>
	public static class EngineHost
	{
		static int s_requests;
		static readonly ConcurrentQueue<(string name, string method, string message)> s_javaMessages = new ConcurrentQueue<(string, string, string)>();

		/// <summary>Builds the named scene's root objects; false if the scene is unknown.</summary>
		public static Func<string, bool> SceneLoader { get; set; }

		/// <summary>How many elements prefabs wire into an array field ("Type.field"): such a field gets that many blanks. Set by the host.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, int> PrefabArrays = new System.Collections.Generic.Dictionary<string, int>();
		/// <summary>The objects a prefab wires into a list field ("Type.field" -> the fields that also hold them): such a field gets those fields' blanks. Set by the host.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, string[]> PrefabLists = new System.Collections.Generic.Dictionary<string, string[]>();
		/// <summary>The text prefabs hold in a string field ("Type.field"): such a field of a blank gets it (else ""). Set by the host.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, string> PrefabTexts = new System.Collections.Generic.Dictionary<string, string>();
		/// <summary>Puts into a new blank prefab (Resources path, prefab) the children and components the host knows it holds.</summary>
		public static Action<string, GameObject> PrefabFiller { get; set; }

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested { get; internal set; }

		#region Frames
		/// <summary>
		/// One frame of 1/30 s game time (after any HTTP request in flight has finished): pending scene load, Java messages, Start,
		/// Update, Invoke timers, coroutines, LateUpdate, end-of-frame coroutines, destroys.
		/// </summary>
		public static void Frame()
		{
			WaitForRequests();
			Time.Advance();
			LoadPendingScene();
			DeliverJavaMessages();
			RunStarts();
			RunMessage("FixedUpdate");
			Physics.Simulate(Time.deltaTime);
			RunMessage("Update");
			Coroutines.RunInvokes();
			Coroutines.Run(false);
			RunMessage("LateUpdate");
			Coroutines.Run(true);
			Engine.RunDestroyQueue();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>Frames until that much (unscaled) game time has passed.</summary>
		public static void RunSeconds(float seconds)
		{
			double end = Time.s_unscaled + seconds - 1e-6;
			while (Time.s_unscaled < end) Frame();
		}

		/// <summary>Frames until done() holds (true) or maxGameSeconds of unscaled game time have passed (false).</summary>
		public static bool RunUntil(Func<bool> done, float maxGameSeconds)
		{
			double end = Time.s_unscaled + maxGameSeconds;
			while (!done())
			{
				if (Time.s_unscaled >= end) return false;
				Frame();
			}
			return true;
		}

		static void WaitForRequests()
		{
			var sw = Stopwatch.StartNew();
			while (Volatile.Read(ref s_requests) > 0 && sw.Elapsed.TotalSeconds < 60) Thread.Sleep(2);
		}

		static void RunStarts()
		{
			for (int i = 0; i < Engine.Behaviours.Count; i++)
			{
				MonoBehaviour b = Engine.Behaviours[i];
				if (b._started || b._destroyed || !b._awoken || !b.isActiveAndEnabled) continue;
				b._started = true;
				if (Engine.CallMessage(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
			}
		}

		static void RunMessage(string message)
		{
			int n = Engine.Behaviours.Count;
			for (int i = 0; i < n; i++)
			{
				MonoBehaviour b = Engine.Behaviours[i];
				if (b._started && !b._destroyed && b.isActiveAndEnabled) Engine.CallMessage(b, message);
			}
		}

		/// <summary>OnApplicationPause(paused) to every live behaviour, as when the app goes to the background and back.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in Engine.Behaviours.ToArray())
				if (!b._destroyed && b._gameObject.IsLive) Engine.CallMessage(b, "OnApplicationPause", paused);
		}

		/// <summary>OnApplicationQuit to every live behaviour, as when the app is closed.</summary>
		public static void ApplicationQuit()
		{
			foreach (MonoBehaviour b in Engine.Behaviours.ToArray())
				if (!b._destroyed && b._gameObject.IsLive) Engine.CallMessage(b, "OnApplicationQuit");
		}
		#endregion

		#region Scenes
		static void LoadPendingScene()
		{
			if (Application.s_pendingLoad == null) return;
			var (name, additive, op) = Application.s_pendingLoad.Value;
			if (!op.allowSceneActivation) { op.progress = 0.9f; return; }
			Application.s_pendingLoad = null;
			if (!additive)
			{
				foreach (GameObject go in Engine.Objects.ToArray())
					if (!go._destroyed && go.transform._parent == null && !go._dontDestroyOnLoad) Engine.DestroyNow(go);
				Application.s_loadedLevelName = name;
			}
			if (SceneLoader == null || !SceneLoader(name))
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			op.progress = 1f;
			op.isDone = true;
		}

		/// <summary>Destroys every object at once and resets the engine's state (time, scene, PlayerPrefs cache, input ...).</summary>
		public static void Reset()
		{
			// an OnDestroy may make a new object (a singleton asked for again): it goes too
			for (int pass = 0; pass < 3; pass++)
				foreach (GameObject go in Engine.Objects.ToArray())
					if (!go._destroyed && go.transform._parent == null) Engine.DestroyNow(go);
			Engine.Objects.Clear();
			Engine.Behaviours.Clear();
			Engine.DestroyQueue.Clear();
			Coroutines.All.Clear();
			Coroutines.Invokes.Clear();
			while (s_javaMessages.TryDequeue(out _)) { }
			Application.s_pendingLoad = null;
			Application.s_loadedLevelName = "";
			Application.s_logCallback = null;
			Time.Reset();
			PlayerPrefs.ResetCache();
			Input.Reset();
			Resources.ClearCache();
			Placeholders.ClearPrefabs();
			Random.seed = 0;
			QuitRequested = false;
		}
		#endregion

		#region Network
		/// <summary>
		/// With UCHIHIME_SERVER set (e.g. http://127.0.0.1:5080), scheme://host[:port]/path?q becomes $UCHIHIME_SERVER/host/path?q;
		/// otherwise the URL is unchanged.
		/// </summary>
		public static string MapUrl(string url)
		{
			string server = Environment.GetEnvironmentVariable("UCHIHIME_SERVER");
			if (string.IsNullOrEmpty(server) || url == null) return url;
			server = server.TrimEnd('/');
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			if (url.StartsWith(server, StringComparison.OrdinalIgnoreCase) || scheme < 0) return url;
			string s = url.Substring(0, scheme).ToLowerInvariant();
			if (s != "http" && s != "https") return url;
			string rest = url.Substring(scheme + 3);
			int end = rest.IndexOfAny(new[] { '/', '?', '#' });
			string host = end < 0 ? rest : rest.Substring(0, end), path = end < 0 ? "" : rest.Substring(end);
			int colon = host.IndexOf(':');
			if (colon >= 0) host = host.Substring(0, colon);
			if (path.Length > 0 && path[0] != '/') path = "/" + path;
			return server + "/" + host + path;
		}

		/// <summary>An HTTP request starts: frames wait until it ends (up to 60 s real time).</summary>
		public static void BeginRequest() => Interlocked.Increment(ref s_requests);
		public static void EndRequest() => Interlocked.Decrement(ref s_requests);
		#endregion

		#region Android
		/// <summary>The Java side of an Android plug-in: callStatic(method, args) answers AndroidJavaClass(className) calls.</summary>
		public static void RegisterJavaClass(string className, Func<string, object[], object> callStatic) =>
			AndroidJavaObject.s_classes[className] = callStatic;

		/// <summary>What Java's UnityPlayer.UnitySendMessage does: from any thread, delivered on the next frame.</summary>
		public static void UnitySendMessage(string gameObjectName, string method, string message) =>
			s_javaMessages.Enqueue((gameObjectName, method, message));

		static void DeliverJavaMessages()
		{
			while (s_javaMessages.TryDequeue(out var m))
			{
				GameObject go = GameObject.Find(m.name);
				if (go == null) Debug.LogWarning("UnitySendMessage: GameObject " + m.name + " not found");
				else go.SendMessage(m.method, m.message);
			}
		}
		#endregion
	}
}
