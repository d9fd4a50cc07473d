// Stands in for HOTween 1's Tweener (written from how src/ calls it): moves named properties or fields of one target.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

namespace Holoville.HOTween
{
	public class Tweener : ABSTweenComponent
	{
		readonly object _target;
		readonly List<TweenProperty> _props;
		readonly EaseType _easeType;
		readonly float _amplitude;
		readonly float _period;
		/// <summary>From: 指定値から今の値へ動かす</summary>
		readonly bool _isFrom;

		internal Tweener(object target, float time, TweenParms parms, bool isFrom)
		{
			_target = target;
			_duration = time;
			_isFrom = isFrom;
			_props = parms.props;
			_easeType = parms.easeType;
			_amplitude = parms.amplitude;
			_period = parms.period;
			_delay = parms.delay;
			_onUpdate = parms.onUpdate;
			_onStepComplete = parms.onStepComplete;
			SetParms(parms);
		}

		/// <summary>Unity のオブジェクトが破棄されたか</summary>
		internal bool TargetDestroyed
		{
			get { return _target is UnityEngine.Object o && o == null; }
		}

		internal override void Startup()
		{
			if (TargetDestroyed)
			{
				Kill();
				return;
			}
			foreach (var prop in _props)
			{
				prop.Startup(_target, _isFrom);
			}
		}

		internal override void Render(float elapsed, bool backwards)
		{
			if (TargetDestroyed)
			{
				Kill();
				return;
			}
			foreach (var prop in _props)
			{
				EaseType ease = prop.easeType ?? _easeType;
				float f;
				if (!backwards)
				{
					f = EaseCurve.Evaluate(ease, elapsed, _duration, _amplitude, _period);
				}
				else if (loopType == LoopType.YoyoInverse)
				{
					f = 1f - EaseCurve.Evaluate(ease, elapsed, _duration, _amplitude, _period);
				}
				else
				{
					f = EaseCurve.Evaluate(ease, _duration - elapsed, _duration, _amplitude, _period);
				}
				prop.Apply(_target, f);
			}
		}

		internal override bool HasTarget(object target)
		{
			return ReferenceEquals(_target, target);
		}
	}
}
