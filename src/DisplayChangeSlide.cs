/*
 * Slides the old display out toward the sign of _delta while the new one comes in from the other
 * side. The start hooks fire first and the completion hooks run in ChangeEnd.
 */
using System;
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DisplayChangeSlide : DisplayChangeLogicBase
{
	private float _time;
	private float _delta;
	
	public DisplayChangeSlide(DisplayBase from, DisplayBase to, float time, float delta) 
		: base(from, to)
	{
		_time = time;
		_delta = delta;
	}

	public override IEnumerator ChangeCoroutine(DisplayChanger changer)
	{
		FromDisplay.OnDisableStart();
		ToDisplay.OnEnableStart();
		
		yield return 0;
		
		UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
		UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
		
		fromAnchor.relativeOffset = Vector2.zero;
		// Only the sign of _delta is used here, so the old display always travels one unit.
		System.Single dir = _delta < 0 ? -1 : 1;
		Tweener tw = HOTween.To(fromAnchor, _time,
			new TweenParms().
				Prop("relativeOffset", new Vector2(dir, 0)).
				Ease(EaseType.EaseInOutQuad));
		
		// If the absolute value of _delta is below about 0.71, the new display appears at 0 at
		// once. With _delta -1, the old display slides to -1 and the new one slides from 1 to 0.
		if( _delta * _delta < 0.5f )
			toAnchor.relativeOffset = new Vector2(0, 0);
		else
		{
			toAnchor.relativeOffset = new Vector2(-dir, 0);
			HOTween.To(toAnchor, _time,
	            new TweenParms().
	                Prop("relativeOffset", Vector2.zero).
	                Ease(EaseType.EaseInOutQuad));
		}
		yield return changer.StartCoroutine(tw.WaitForCompletion());
	}
	
	public override void ChangeEnd(DisplayChanger changer)
	{
		FromDisplay.OnDisableComplete();
		ToDisplay.OnEnableComplete();
	}
}
