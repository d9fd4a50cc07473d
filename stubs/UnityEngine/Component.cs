// Stand-in for Unity 4's UnityEngine (Component, Behaviour): written from how src/ calls it.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject => _gameObject;
		public Transform transform => _gameObject?.transform;
		public override string name { get => _gameObject?.name; set { if (_gameObject != null) _gameObject.name = value; } }
		public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
		public bool CompareTag(string tag) => _gameObject.tag == tag;

		/// <summary>Engine hook: the component's object became active (playOnAwake and the like).</summary>
		internal virtual void OnEngineEnable() { }

		/// <summary>
		/// Goes through GameObject.GetComponent, so inside a placeholder a missing component may be
		/// added where Unity returns null.
		/// </summary>
		public T GetComponent<T>() => _gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);

		// Unity 4 shortcuts
		public Collider collider => _gameObject.collider;
		public Rigidbody rigidbody => _gameObject.rigidbody;
		public Animation animation => _gameObject.animation;
		public ParticleSystem particleSystem => _gameObject.particleSystem;
		public Renderer renderer => _gameObject.renderer;

		public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => _gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => _gameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		internal bool _awoken;
		/// <summary>OnEnable sent and OnDisable not yet.</summary>
		internal bool _onEnabled;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => _enabled && _gameObject != null && _gameObject.IsLive;
	}
}
