// Stands in for HOTween 1's Vector3 plug-ins (PlugVector3, PlugVector3X, PlugVector3Y), written from how src/ calls them.
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3 : ABSTweenPlugin
	{
		public PlugVector3(Vector3 p_endVal, EaseType p_easeType) : base(p_endVal, p_easeType, false, -1)
		{
		}
	}

	/// <summary>Vector3 の x だけを動かす</summary>
	public class PlugVector3X : ABSTweenPlugin
	{
		public PlugVector3X(float p_endVal) : base(p_endVal, null, false, 0)
		{
		}

		public PlugVector3X(float p_endVal, EaseType p_easeType, bool p_isRelative = false) : base(p_endVal, p_easeType, p_isRelative, 0)
		{
		}
	}

	/// <summary>Vector3 の y だけを動かす</summary>
	public class PlugVector3Y : ABSTweenPlugin
	{
		public PlugVector3Y(float p_endVal) : base(p_endVal, null, false, 1)
		{
		}

		public PlugVector3Y(float p_endVal, EaseType p_easeType, bool p_isRelative = false) : base(p_endVal, p_easeType, p_isRelative, 1)
		{
		}
	}
}
