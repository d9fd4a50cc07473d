/*
 * Swaps displays at once: both start hooks fire, the old display moves to offset -1 and the new
 * one to 0, and the completion hooks are in ChangeEnd.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DisplayChangeQuick : DisplayChangeLogicBase
{
	public DisplayChangeQuick(DisplayBase from, DisplayBase to) 
		: base( from, to )
	{
	}

	public override IEnumerator ChangeCoroutine(DisplayChanger changer)
	{
		FromDisplay.OnDisableStart();
		ToDisplay.OnEnableStart();
		
		UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
		UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
		
		fromAnchor.relativeOffset = new Vector2(-1, 0);
		toAnchor.relativeOffset = Vector2.zero;
		yield return 0;
	}
	
	public override void ChangeEnd(DisplayChanger changer)
	{
		FromDisplay.OnDisableComplete();
		ToDisplay.OnEnableComplete();
	}
}
