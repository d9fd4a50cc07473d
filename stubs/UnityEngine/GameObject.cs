// Stand-in for Unity 4's UnityEngine (GameObject): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		/// <summary>A prefab asset (Resources.Load): not in the scene, gets no messages.</summary>
		internal bool _asset;
		/// <summary>Blank placeholder for a prefab: hands out the children and components asked for.</summary>
		internal bool _placeholder;
		internal bool _dontDestroyOnLoad;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null, false) { }

		/// <summary>Engine-side constructor: a child of <paramref name="parent"/>, or an asset that is not in the scene.</summary>
		internal GameObject(string name, Transform parent, bool asset)
		{
			this.name = name;
			_asset = asset || (parent != null && parent.gameObject._asset);
			_transform = new Transform { _gameObject = this };
			_components.Add(_transform);
			if (parent != null) { _transform._parent = parent; parent._children.Add(_transform); }
			if (!_asset) Engine.Objects.Add(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string can be set here, while Unity throws when the tag is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Takes any int, while Unity only accepts layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool CompareTag(string tag) => this.tag == tag;

		#region Active state
		public bool activeSelf => _activeSelf;
		public bool activeInHierarchy => _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
		/// <summary>In the scene and active: gets messages.</summary>
		internal bool IsLive => !_asset && !_destroyed && activeInHierarchy;

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed) return;
			bool was = IsLive;
			_activeSelf = value;
			Engine.ActiveChanged(this, was);
		}

		internal bool IsPlaceholder
		{
			get
			{
				for (Transform t = _transform; t != null; t = t._parent)
					if (t.gameObject._placeholder) return true;
				return false;
			}
		}
		#endregion

		#region Components
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => AddComponentInternal(componentType, 0);
		public Component AddComponent(string className)
		{
			Type t = Engine.FindComponentType(className);
			if (t == null) { Debug.LogError("AddComponent: class '" + className + "' not found"); return null; }
			return AddComponent(t);
		}

		internal Component AddComponentInternal(Type type, int fillDepth)
		{
			type = Engine.Concrete(type);
			if (type == typeof(Transform)) return _transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (FindComponent(rc.m_Type0) == null) AddComponentInternal(rc.m_Type0, fillDepth);
			// Nothing stops a second component of a kind Unity allows only once per object, such
			// as a Rigidbody, which Unity refuses to add.
			var c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = this;
			_components.Add(c);
			if (c is MonoBehaviour) Placeholders.Fill(c, fillDepth);
			Engine.ComponentAdded(c);
			return c;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		/// <summary>Unity's lookup, except that a placeholder hands out a missing component by adding it.</summary>
		internal Component GetOrAdd(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && IsPlaceholder && Engine.CanAdd(type)) c = AddComponentInternal(type, 0);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetOrAdd(typeof(T));
		public Component GetComponent(Type type) => GetOrAdd(type);
		public Component GetComponent(string type)
		{
			foreach (Component c in _components)
				if (!c._destroyed && c.GetType().Name == type) return c;
			Type t = IsPlaceholder ? Engine.FindComponentType(type) : null;
			return t != null ? GetOrAdd(t) : null;
		}
		public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
		public Component[] GetComponents(Type type) => _components.Where(c => !c._destroyed && type.IsInstanceOfType(c)).ToArray();

		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
		public Component GetComponentInChildren(Type type)
		{
			Component c = FindInChildren(this, type);
			// On an active object inside a placeholder, a component found nowhere below is added
			// to this object itself, where Unity returns null.
			if (c == null && IsPlaceholder && activeInHierarchy && Engine.CanAdd(type)) c = AddComponentInternal(type, 0);
			return c;
		}
		static Component FindInChildren(GameObject go, Type type)
		{
			if (!go.activeInHierarchy) return null;
			Component c = go.FindComponent(type);
			if (c != null) return c;
			foreach (Transform t in go._transform._children)
				if ((c = FindInChildren(t.gameObject, type)) != null) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var list = new List<Component>();
			Collect(this, type, includeInactive, list);
			return list.ToArray();
		}
		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (go._destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go._components)
				if (!c._destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform t in go._transform._children.ToArray()) Collect(t.gameObject, type, includeInactive, list);
		}

		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = _transform; t != null; t = t._parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.FindComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		// Unity 4 shortcuts
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public Renderer renderer => GetComponent<Renderer>();
		#endregion

		#region Messages
		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
		#endregion

		#region Find
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool rooted = name[0] == '/';
			string[] segs = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.Objects)
			{
				if (go._destroyed || go.name != segs[segs.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go._transform;
				int i = segs.Length - 1;
				while (i > 0 && t._parent != null && t._parent.gameObject.name == segs[i - 1]) { t = t._parent; i--; }
				if (i == 0 && (!rooted || t._parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
		/// <summary>
		/// A tag that was never defined gives an empty array here (and null from FindWithTag),
		/// unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) =>
			Engine.Objects.Where(go => !go._destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
		#endregion
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
