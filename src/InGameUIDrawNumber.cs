using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// In game ui draw number.
/// </summary>
public class InGameUIDrawNumber : MonoBehaviour
{

    private UIDrawNumber number;
		private int counter;

		/// <summary>
		/// Generate this instance.
		/// </summary>
    public void Generate()
    {
        number = transform.FindChild("Number").GetComponent<UIDrawNumber>();
				counter = 0;
    }

		/// <summary>
		/// Sets the counter.
		/// </summary>
		/// <param name="num">Number.</param>
		/// <param name="callBack">Call back.</param>
		public void SetCounter(int num,System.Action callBack = null)
		{
				// The check is made before clamping, so a negative value still goes through and
				// shows as 0. The callback runs only after a change.
				if (counter == num || number == null) return;

				counter = num;
				if (num < 0) counter = 0;
				number.Number = counter;

				if(callBack != null) callBack();
		}

		/// <summary>
		/// Adds the counter.
		/// </summary>
		/// <param name="num">Number.</param>
		/// <param name="callBack">Call back.</param>
		public void AddCounter(int num,System.Action callBack = null)
		{
				// Adding zero changes nothing and does not run the callback.
				if (num == 0 || number == null)  return;

				counter += num;
				if (counter < 0) counter = 0;
				number.Number = counter;

				if(callBack != null) callBack();
		}

		/// <summary>
		/// Adds the counter smooth.
		/// </summary>
		/// <param name="num">Number.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="callBack">Call back.</param>
		public void AddCounterSmooth(int num,float duration,System.Action callBack = null)
		{
				if (num == 0 || number == null) return;

				// The stored counter changes at once, clamped at 0, while only the displayed
				// number is tweened toward it.
				counter += num;
				if (counter < 0) counter = 0;

				// HOTween sets "_number" by name, so renaming that member of UIDrawNumber breaks
				// this tween.
				HOTween.To(number,duration,new TweenParms()
					.Prop("_number",counter)
					.OnComplete(()=>{
						// The callback fires only when the tween ends, not when it is started.
						if(callBack != null) callBack();
				}));
		}

		/// <summary>
		/// Gets the counter.
		/// </summary>
		/// <returns>The counter.</returns>
    public int GetCounter()
    {
				// Returns the displayed number, which during a smooth add is the in-between value,
				// not the stored counter.
				return number == null ? 0 : number.Number;
    }
	/// <summary>
	/// Gets the U.
	/// </summary>
	/// <returns>The U.</returns>
    public UIDrawNumber GetUIDrawNumber()
    {
        return number;
    }
}
