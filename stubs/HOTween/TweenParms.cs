// Stands in for HOTween 1's TweenParms (written from how src/ calls it).
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	public class TweenParms : ABSTweenComponentParms<TweenParms>
	{
		internal readonly List<TweenProperty> props = new List<TweenProperty>();
		internal EaseType easeType = EaseType.EaseOutExpo;
		internal float amplitude;
		internal float period;
		internal float delay;
		internal Action onUpdate;
		internal Action onStepComplete;

		public TweenParms Prop(string p_propName, object p_endVal, bool isRelative = false)
		{
			var plugin = p_endVal as ABSTweenPlugin;
			props.Add(plugin != null
				? new TweenProperty(p_propName, plugin.endValue, plugin.isRelative, plugin.easeType, plugin.axis)
				: new TweenProperty(p_propName, p_endVal, isRelative, null, -1));
			return this;
		}

		/// <summary>
		/// Takes only the ease type; HOTween's Ease also has an overload for elastic amplitude and
		/// period, which only Shake sets.
		/// </summary>
		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		public TweenParms Delay(float p_delay)
		{
			delay = p_delay;
			return this;
		}

		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function)
		{
			onUpdate = () => p_function();
			return this;
		}

		public TweenParms OnStepComplete(TweenDelegate.TweenCallback p_function)
		{
			onStepComplete = () => p_function();
			return this;
		}
	}
}
