// Stands in for HOTween 1's TweenEvent (written from how src/ calls it).
namespace Holoville.HOTween
{
	public class TweenEvent
	{
		public object[] parms { get; private set; }

		internal TweenEvent(object[] parms)
		{
			this.parms = parms;
		}
	}
}
