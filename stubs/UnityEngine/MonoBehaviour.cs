// Stand-in for Unity 4's UnityEngine (MonoBehaviour: coroutines, Invoke): written from how src/ calls it.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _started;

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
			return Coroutines.Start(this, Engine.Invoke(m, this, args) as IEnumerator, methodName);
		}
		public void StopCoroutine(string methodName) => Coroutines.Stop(c => c._owner == this && c._methodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(c => c._owner == this);
		#endregion

		#region Invoke
		public void Invoke(string methodName, float time) => Coroutines.Invokes.Add(new Invocation(this, methodName, time));
		#endregion
	}
}
