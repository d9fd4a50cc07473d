// Stands in for HOTween 1's ABSTweenPlugin: the end value, ease and relative flag a plug-in carries into TweenParms.Prop.
namespace Holoville.HOTween.Plugins.Core
{
	public abstract class ABSTweenPlugin
	{
		internal readonly object endValue;
		internal readonly EaseType? easeType;
		internal readonly bool isRelative;
		/// <summary>動かす軸 (-1 は全体)</summary>
		internal readonly int axis;

		protected ABSTweenPlugin(object endValue, EaseType? easeType, bool isRelative, int axis)
		{
			this.endValue = endValue;
			this.easeType = easeType;
			this.isRelative = isRelative;
			this.axis = axis;
		}
	}
}
