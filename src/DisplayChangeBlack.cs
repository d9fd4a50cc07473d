/*
 * Switches displays behind a black CommonFadePanel. The target starts at offset 1. The panel's
 * first callback swaps the two anchors and fires the hand-off hooks, and its second callback ends
 * the wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DisplayChangeBlack : DisplayChangeLogicBase
{
	private float _time;
	private GameObject _blackPanel;
	
	public DisplayChangeBlack( DisplayBase from, DisplayBase to, float time )
		: base( from, to )
	{
		_time = time;
	}
	
	override public IEnumerator ChangeCoroutine(DisplayChanger changer)
	{
		UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
		UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
		
		toAnchor.relativeOffset = new Vector2(1, 0);
		fromAnchor.relativeOffset = Vector2.zero;
		
		FromDisplay.OnDisableStart();
		
		bool loop = true;
		
		CommonFadePanel fadePanel = CommonFadePanel.Create(changer.gameObject, -200, _time * 0.5f, 0.0f, delegate {
			fromAnchor.relativeOffset = new Vector2(1, 0);
			toAnchor.relativeOffset = Vector2.zero;
			
			FromDisplay.OnDisableComplete();
			ToDisplay.OnEnableStart();
		},
		delegate {
			loop = false;
		});
		
		fadePanel.panelColor = Color.black;
		// Yields once per frame until the fade panel's last callback clears loop.
		while (loop)
		{
			yield return 0;
		}
	}

	override public void ChangeEnd(DisplayChanger changer)
	{
		// OnDisableComplete already ran in the fade callback, so only the target's completion hook
		// is left.
		ToDisplay.OnEnableComplete();
	}
}
