// Stands in for HOTween 1's ABSTweenComponentParms: the settings TweenParms and SequenceParms share (loops, callbacks).
using System;
using System.Runtime.CompilerServices;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public abstract class ABSTweenComponentParms<T> where T : ABSTweenComponentParms<T>
	{
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Action onStart;
		internal Action onComplete;
		internal bool autoKill = true;

		public T Loops(int p_loops, LoopType p_loopType = LoopType.Restart)
		{
			loops = p_loops;
			loopType = p_loopType;
			return (T)this;
		}

		/// <summary>false なら終わっても残り、Restart で再生できる</summary>
		public T AutoKill(bool p_active)
		{
			autoKill = p_active;
			return (T)this;
		}

		/// <summary>
		/// Only a callback without parameters is accepted, while HOTween also offers an OnStart
		/// overload taking TweenCallbackWParms and extra parameters.
		/// </summary>
		public T OnStart(TweenDelegate.TweenCallback p_function)
		{
			onStart = () => p_function();
			return (T)this;
		}

		/// <summary>引数なしの delegate { } はこちらに結び付ける</summary>
		[OverloadResolutionPriority(1)]
		public T OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = () => p_function();
			return (T)this;
		}

		public T OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onComplete = () => p_function(new TweenEvent(p_funcParms));
			return (T)this;
		}
	}
}
