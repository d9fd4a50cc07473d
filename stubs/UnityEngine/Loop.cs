// Stand-in for Unity 4's UnityEngine (the player loop: messages, activation, destruction, Time): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Each frame lasts exactly this long, so deltaTime and unscaledDeltaTime never vary,
		/// unlike Unity, where they follow the real time between frames.
		/// </summary>
		internal const float Step = 1f / 30f;
		internal static double s_time, s_unscaled;
		static float s_timeScale = 1f;

		public static float time => (float)s_time;
		public static float deltaTime { get; internal set; }
		public static float unscaledTime => (float)s_unscaled;
		public static float unscaledDeltaTime { get; internal set; }
		/// <summary>
		/// This is the simulated unscaled clock, not the real time Unity reports, so it stands
		/// still between frames and always equals unscaledTime.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_unscaled;
		public static int frameCount { get; internal set; }
		public static float timeScale { get => s_timeScale; set => s_timeScale = Math.Max(0f, value); }

		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Step;
			deltaTime = Step * s_timeScale;
			s_unscaled += Step;
			s_time += deltaTime;
		}

		internal static void Reset()
		{
			s_time = s_unscaled = 0;
			deltaTime = unscaledDeltaTime = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}

	/// <summary>The engine's state: scene objects, messages by reflection, activation and destruction.</summary>
	internal static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<(Object obj, float time)> DestroyQueue = new List<(Object, float)>();

		#region Reflection
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_messages = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<string, Type> s_typesByName = new Dictionary<string, Type>();

		/// <summary>Methods of that name with 0 or 1 parameter, private ones and those of base classes included.</summary>
		static MethodInfo[] Methods(Type type, string name)
		{
			if (s_methods.TryGetValue((type, name), out var ms)) return ms;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
			return s_methods[(type, name)] = list.ToArray();
		}

		/// <summary>The method a message calls: with a parameter when one is passed, else without one if there is such.</summary>
		internal static MethodInfo FindMethod(Type type, string name, bool hasArg)
		{
			MethodInfo[] ms = Methods(type, name);
			return ms.FirstOrDefault(m => m.GetParameters().Length == (hasArg ? 1 : 0)) ?? ms.FirstOrDefault();
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message); }
			return null;
		}

		/// <summary>Sends an engine message (Awake, Update, ...): only a parameterless method receives it.</summary>
		internal static object CallMessage(object target, string name, params object[] args)
		{
			var key = (target.GetType(), name, args.Length);
			if (!s_messages.TryGetValue(key, out MethodInfo m))
				s_messages[key] = m = Methods(key.Item1, name).FirstOrDefault(x => x.GetParameters().Length == args.Length);
			return m == null ? null : Invoke(m, target, args.Length == 0 ? null : args);
		}

		internal static Type FindComponentType(string name)
		{
			if (s_typesByName.TryGetValue(name, out Type t)) return t;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				t = types.FirstOrDefault(x => (x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x));
				if (t != null) break;
			}
			return s_typesByName[name] = t;
		}

		/// <summary>The type AddComponent makes for a base type that can't be added itself: an abstract component of the game or a plug-in gives its first concrete subclass (by name).</summary>
		internal static Type Concrete(Type type)
		{
			// Asking for the abstract Collider or Renderer gives a BoxCollider or a MeshRenderer
			// in this stub, whereas Unity cannot add an abstract component type.
			if (type == typeof(Collider)) return typeof(BoxCollider);
			if (type == typeof(Renderer)) return typeof(MeshRenderer);
			if (!type.IsAbstract || type.Assembly == typeof(Component).Assembly || !typeof(Component).IsAssignableFrom(type)) return type;
			if (!s_concrete.TryGetValue(type, out Type c))
				s_concrete[type] = c = type.Assembly.GetTypes().Where(t => !t.IsAbstract && type.IsAssignableFrom(t)).OrderBy(t => t.FullName).FirstOrDefault() ?? type;
			return c;
		}
		static readonly Dictionary<Type, Type> s_concrete = new Dictionary<Type, Type>();

		internal static bool CanAdd(Type type)
		{
			type = Concrete(type);
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component)
				&& type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
		}
		#endregion

		#region Activation
		/// <summary>A new component: registered, and woken at once if its object is live.</summary>
		internal static void ComponentAdded(Component c)
		{
			if (c._gameObject._asset) return;
			if (c is MonoBehaviour mb) Behaviours.Add(mb);
			if (c._gameObject.IsLive) Wake(c);
		}

		/// <summary>A copy made by Instantiate enters the scene.</summary>
		internal static void GoLive(GameObject root)
		{
			var all = new List<GameObject>();
			void Walk(GameObject go) { all.Add(go); foreach (Transform t in go.transform._children) Walk(t.gameObject); }
			Walk(root);
			foreach (GameObject go in all)
			{
				go._asset = false;
				Objects.Add(go);
				foreach (Component c in go._components)
					if (c is MonoBehaviour mb) Behaviours.Add(mb);
			}
			if (root.IsLive) Activate(root);
		}

		internal static void ActiveChanged(GameObject go, bool wasLive)
		{
			bool now = go.IsLive;
			if (now && !wasLive) Activate(go);
			else if (!now && wasLive) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.IsLive) return;
				if (!c._destroyed) Wake(c);
			}
			foreach (Transform t in go.transform._children.ToArray())
				if (t.gameObject._activeSelf && go.IsLive) Activate(t.gameObject);
		}

		/// <summary>Awake (once), then OnEnable if enabled.</summary>
		static void Wake(Component c)
		{
			if (!(c is Behaviour b)) { c.OnEngineEnable(); return; }
			if (!b._awoken)
			{
				b._awoken = true;
				if (b is MonoBehaviour) CallMessage(b, "Awake");
			}
			if (b._enabled && !b._onEnabled && !b._destroyed && b._gameObject.IsLive)
			{
				b._onEnabled = true;
				if (b is MonoBehaviour) CallMessage(b, "OnEnable");
				b.OnEngineEnable();
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray()) Sleep(c);
			foreach (Transform t in go.transform._children.ToArray())
				if (t.gameObject._activeSelf) Deactivate(t.gameObject);
		}

		static void Sleep(Component c)
		{
			if (c is MonoBehaviour mb) Coroutines.Stop(x => x._owner == mb);
			if (c is Behaviour b && b._onEnabled)
			{
				b._onEnabled = false;
				if (b is MonoBehaviour) CallMessage(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b._destroyed || b._gameObject == null || !b._gameObject.IsLive) return;
			if (b._enabled) Wake(b);
			else if (b._onEnabled)
			{
				b._onEnabled = false;
				if (b is MonoBehaviour) CallMessage(b, "OnDisable");
			}
		}
		#endregion

		#region Messages
		internal static bool SendMessage(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
		{
			bool any = false;
			if (go.IsLive)
			{
				foreach (Component c in go._components.ToArray())
				{
					if (c._destroyed || !(c is MonoBehaviour)) continue;
					MethodInfo m = FindMethod(c.GetType(), name, hasArg);
					if (m == null) continue;
					any = true;
					ParameterInfo[] ps = m.GetParameters();
					object[] args = ps.Length == 0 ? null : new[] { hasArg ? arg : (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
					// a message to a coroutine method starts it, as Unity does
					if (Invoke(m, c, args) is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
				}
			}
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		#endregion

		#region Destruction
		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			switch (obj)
			{
				case GameObject go:
					if (go.IsLive) Deactivate(go);
					DestroyTree(go);
					go.transform._parent?._children.Remove(go.transform);
					go.transform._parent = null;
					break;
				case Transform t:
					Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
					break;
				case Component c:
					Sleep(c);
					Finish(c);
					c._gameObject._components.Remove(c);
					break;
				default:
					obj._destroyed = true;
					break;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Transform t in go.transform._children.ToArray()) DestroyTree(t.gameObject);
			foreach (Component c in go._components.ToArray()) Finish(c);
			go._destroyed = true;
		}

		static void Finish(Component c)
		{
			if (c._destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb._awoken) CallMessage(mb, "OnDestroy");
				Coroutines.Stop(x => x._owner == mb);
				Coroutines.Invokes.RemoveAll(i => i.Owner == mb);
			}
			c._destroyed = true;
		}

		/// <summary>Objects whose Destroy time has come; then the lists drop what is gone.</summary>
		internal static void RunDestroyQueue()
		{
			var due = DestroyQueue.Where(d => d.time <= Time.time).ToList();
			DestroyQueue.RemoveAll(d => d.time <= Time.time);
			foreach (var d in due) DestroyNow(d.obj);
			Objects.RemoveAll(go => go._destroyed);
			Behaviours.RemoveAll(b => b._destroyed);
		}
		#endregion
	}
}
