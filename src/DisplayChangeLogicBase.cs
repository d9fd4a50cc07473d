using System.Collections;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Display change logic base.
/// </summary>
abstract public class DisplayChangeLogicBase
{
	abstract public IEnumerator ChangeCoroutine(DisplayChanger changer);
	abstract public void ChangeEnd(DisplayChanger changer);
	
	/// <summary>
	/// Gets from display.
	/// </summary>
	/// <value>From display.</value>
	public DisplayBase FromDisplay { get; protected set;  }
	/// <summary>
	/// Gets to display.
	/// </summary>
	/// <value>To display.</value>
	public DisplayBase ToDisplay { get; protected set;  }
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DisplayChangeLogicBase"/> class.
	/// </summary>
	public DisplayChangeLogicBase( DisplayBase from, DisplayBase to )
	{
		FromDisplay = from;
		ToDisplay = to;
	}
}
