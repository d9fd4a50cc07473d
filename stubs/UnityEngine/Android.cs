// Stand-in for Unity 4's UnityEngine (AndroidJavaObject, AndroidJavaClass): written from how src/ calls it. Calls go to a Java class registered with EngineHost.RegisterJavaClass.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		internal static readonly Dictionary<string, Func<string, object[], object>> s_classes = new Dictionary<string, Func<string, object[], object>>();
		readonly string _className;

		public AndroidJavaObject(string className, params object[] args) { _className = className; }

		/// <summary>The registered Java side, or a log line and default(T) when no one has registered that class.</summary>
		object Java(string method, object[] args)
		{
			if (s_classes.TryGetValue(_className, out var java)) return java(method, args ?? new object[0]);
			Debug.Log("AndroidJavaClass " + _className + "." + method + ": no Java class");
			return null;
		}

		static T As<T>(object v)
		{
			if (v == null) return default;
			if (v is T t) return t;
			return (T)Convert.ChangeType(v, typeof(T));
		}

		public void CallStatic(string methodName, params object[] args) => Java(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => As<T>(Java(methodName, args));
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
