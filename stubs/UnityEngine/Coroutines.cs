// Stand-in for Unity 4's UnityEngine (coroutines, yield instructions, Invoke timers): written from how src/ calls it.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal string _methodName;
		internal bool _done;
		readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		object _wait;
		double _waitUntil;
		int _resumeFrame;
		bool _endOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
		{
			_owner = owner;
			_methodName = methodName;
			_stack.Push(root);
		}

		internal bool Ready(bool endPhase)
		{
			if (_endOfFrame != endPhase || Time.frameCount < _resumeFrame) return false;
			switch (_wait)
			{
				case WaitForSeconds _: return Time.s_time >= _waitUntil;
				case Coroutine c: return c._done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}

		/// <summary>Runs until the next yield (nested enumerators run in place).</summary>
		internal void Step()
		{
			while (!_done)
			{
				IEnumerator top = _stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); _done = true; return; }
				if (!moved)
				{
					_stack.Pop();
					if (_stack.Count == 0) _done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { _stack.Push(nested); continue; }
				_wait = y;
				_endOfFrame = y is WaitForEndOfFrame;
				_resumeFrame = _endOfFrame && !Coroutines.InEndPhase ? Time.frameCount : Time.frameCount + 1;
				if (y is WaitForSeconds w) _waitUntil = Time.s_time + w._seconds;
				return;
			}
		}
	}

	internal sealed class Invocation
	{
		internal readonly MonoBehaviour Owner;
		internal readonly string Method;
		internal double Time;
		internal Invocation(MonoBehaviour owner, string method, float delay)
		{
			Owner = owner;
			Method = method;
			Time = UnityEngine.Time.s_time + delay;
		}
	}

	/// <summary>The engine's running coroutines and Invoke timers.</summary>
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> All = new List<Coroutine>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static bool InEndPhase;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner == null || !owner.gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine, methodName);
			All.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in All)
				if (!c._done && match(c)) c._done = true;
		}

		/// <summary>Resumes the coroutines whose wait is over: after Update, or at the end of the frame.</summary>
		internal static void Run(bool endPhase)
		{
			InEndPhase = endPhase;
			int n = All.Count;
			for (int i = 0; i < n; i++)
			{
				Coroutine c = All[i];
				if (c._done) continue;
				if (c._owner == null || !c._owner.gameObject.IsLive) { c._done = true; continue; }
				if (c.Ready(endPhase)) c.Step();
			}
			InEndPhase = false;
			if (!endPhase) All.RemoveAll(c => c._done);
		}

		internal static void RunInvokes()
		{
			foreach (Invocation inv in Invokes.ToArray())
			{
				if (inv.Time > Time.s_time || !Invokes.Contains(inv)) continue;
				if (inv.Owner == null) { Invokes.Remove(inv); continue; }
				Invokes.Remove(inv);
				var m = Engine.FindMethod(inv.Owner.GetType(), inv.Method, false);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
				else Engine.Invoke(m, inv.Owner, null);
			}
		}
	}
}
