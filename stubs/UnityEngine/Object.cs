// Stand-in for Unity 4's UnityEngine (Object: null semantics, Instantiate, Destroy, Find): written from how src/ calls it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int _instanceId = ++s_nextId;
		internal bool _destroyed;
		string _name = "";

		public virtual string name { get => _name; set => _name = value; }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object exists) => !IsNull(exists);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
		public override int GetHashCode() => _instanceId;
		public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

		#region Instantiate
		public static Object Instantiate(Object original) => Clone(original, false, default, default);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, false, default, default);

		static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				var copy = (Object)original.MemberwiseClone();
				copy._instanceId = ++s_nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component src, Component dst)>();
			GameObject root = CopyTree(srcGo, map, pairs);
			foreach (var (src, dst) in pairs) CopyFields(src, dst, map);
			root.name = srcGo.name + "(Clone)";
			root._placeholder = srcGo.IsPlaceholder;
			if (place) { root.transform.localPosition = position; root.transform.localRotation = rotation; }
			Engine.GoLive(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, null, true) { tag = src.tag, layer = src.layer, _placeholder = src._placeholder };
			go._activeSelf = src._activeSelf;
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			map[st] = dt;
			dt._localPosition = st._localPosition; dt._localRotation = st._localRotation; dt._localScale = st._localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				d._gameObject = go;
				if (c is Behaviour b) ((Behaviour)d)._enabled = b._enabled;
				go._components.Add(d);
				map[c] = d;
				pairs.Add((c, d));
			}
			foreach (Transform child in st._children.ToArray())
			{
				if (child.gameObject._destroyed) continue;
				GameObject cc = CopyTree(child.gameObject, map, pairs);
				cc.transform._parent = dt;
				dt._children.Add(cc.transform);
			}
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();

		/// <summary>Fields copied by Instantiate: every instance field below the engine's own base classes.</summary>
		static FieldInfo[] CopyableFields(Type type)
		{
			if (s_copyFields.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !typeof(Delegate).IsAssignableFrom(f.FieldType)));
			return s_copyFields[type] = list.ToArray();
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in CopyableFields(src.GetType()))
			{
				object v = f.GetValue(src);
				if (CopyValue(v, map, out object copy)) f.SetValue(dst, copy);
			}
		}

		/// <summary>Value for the clone; false keeps the clone's own initial value (state Unity would not serialize).</summary>
		static bool CopyValue(object v, Dictionary<object, object> map, out object copy)
		{
			copy = v;
			switch (v)
			{
				case null: case string _: case ValueType _: return true;
				case Object o: copy = Remap(o, map); return true;
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
					copy = arr;
					return true;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) list.Add(Remap(e, map));
				copy = list;
				return true;
			}
			return t.IsSerializable && t.Assembly != typeof(object).Assembly;
		}

		static object Remap(object o, Dictionary<object, object> map) => o != null && map.TryGetValue(o, out object c) ? c : o;
		#endregion

		#region Destroy
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			Engine.DestroyQueue.Add((obj, Time.time + t));
		}
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go._dontDestroyOnLoad = true;
		}
		#endregion

		#region Find
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject go in Engine.Objects.ToArray())
			{
				if (go._destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go._components)
					if (!c._destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}
		#endregion
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.CallMessage(so, "Awake");
			Engine.CallMessage(so, "OnEnable");
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
}
