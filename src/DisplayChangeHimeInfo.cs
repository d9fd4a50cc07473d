/*
 * Slides both displays by _delta over _time and calls no display hooks. The old display moves from
 * 0 to delta and the new one from -delta to 0, so with delta 1 the new display enters from the
 * left.
 */
using System.Collections;
using UnityEngine;
using Holoville.HOTween;

public class DisplayChangeHimeInfo : DisplayChangeLogicBase
{
	private float _time;
	private float _delta;
	
	public DisplayChangeHimeInfo(DisplayBase from, DisplayBase to, float time, float delta) 
		: base(from, to)
	{
		_time = time;
		_delta = delta;
	}

	public override IEnumerator ChangeCoroutine(DisplayChanger changer)
	{
		yield return 0;
		UIAnchor fromAnchor = FromDisplay.GetDisplayAnchor();
		UIAnchor toAnchor = ToDisplay.GetDisplayAnchor();
		
		fromAnchor.relativeOffset = Vector2.zero;
		HOTween.To(fromAnchor, _time,
			new TweenParms().
				Prop("relativeOffset", new Vector2(_delta, 0)).
				Ease(EaseType.EaseInOutQuad));
		
		toAnchor.relativeOffset = new Vector2(-_delta, 0);
		Tweener tw = HOTween.To(toAnchor, _time,
			new TweenParms().
				Prop("relativeOffset", Vector2.zero).
				Ease(EaseType.EaseInOutQuad));
		
		// Only the incoming tween is awaited; both tweens share the same duration.
		yield return changer.StartCoroutine(tw.WaitForCompletion());
	}
	
	public override void ChangeEnd(DisplayChanger changer)
	{
	}
}
