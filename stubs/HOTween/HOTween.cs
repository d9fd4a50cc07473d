// Stands in for HOTween 1's HOTween class (written from how src/ calls it): creates tweens and runs them each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		static readonly List<ABSTweenComponent> _tweens = new List<ABSTweenComponent>();
		static HOTweenComponent _runner;

		/// <summary>target の名前のプロパティを time 秒で parms の値へ動かす (すぐに始まる)</summary>
		public static Tweener To(object target, float time, TweenParms parms)
		{
			var tweener = new Tweener(target, time, parms, false);
			Add(tweener);
			return tweener;
		}

		public static Tweener To(object target, float time, string propName, object endVal)
		{
			return To(target, time, new TweenParms().Prop(propName, endVal));
		}

		/// <summary>parms の相対値だけずらした所から元の値へ、減衰しながら揺らして戻す</summary>
		public static Tweener Shake(object target, float time, TweenParms parms, float randomness, float vibration)
		{
			parms.easeType = EaseType.EaseOutElastic;
			parms.amplitude = randomness;
			parms.period = vibration;
			var tweener = new Tweener(target, time, parms, true);
			Add(tweener);
			return tweener;
		}

		public static int Kill()
		{
			return Kill(_ => true);
		}

		public static int Kill(object target)
		{
			return Kill(t => t.HasTarget(target));
		}

		/// <summary>target を動かしている止まっていないトゥイーンがあるか</summary>
		public static bool IsTweening(object target)
		{
			return _tweens.Exists(t => !t._paused && t.HasTarget(target));
		}

		public static int Complete(object target)
		{
			var found = _tweens.FindAll(t => t.HasTarget(target));
			foreach (var tween in found)
			{
				tween.Complete();
			}
			return found.Count;
		}

		static int Kill(System.Predicate<ABSTweenComponent> match)
		{
			var found = _tweens.FindAll(match);
			foreach (var tween in found)
			{
				tween.Kill();
			}
			return found.Count;
		}

		internal static void Add(ABSTweenComponent tween)
		{
			if (_runner == null)
			{
				var go = new GameObject("HOTween");
				go.hideFlags = HideFlags.HideInHierarchy;
				Object.DontDestroyOnLoad(go);
				_runner = go.AddComponent<HOTweenComponent>();
			}
			_tweens.Add(tween);
		}

		internal static void Remove(ABSTweenComponent tween)
		{
			_tweens.Remove(tween);
		}

		/// <summary>毎フレーム全トゥイーンを進める (対象が破棄されたものは消す)</summary>
		internal static void Update(float deltaTime)
		{
			// Every tween advances once per engine Update by scaled Time.deltaTime; HOTween also
			// lets a tween run on LateUpdate, FixedUpdate or time-scale-independent updates
			// through its UpdateType setting, which this stub has no way to choose.
			foreach (var tween in _tweens.ToArray())
			{
				if (tween is Tweener tweener && tweener.TargetDestroyed)
				{
					tween.Kill();
				}
				tween.Update(deltaTime);
			}
		}
	}
}
