/*
 * Starts HOTween tweeners that loop without end (-1 loops) in the given loop type and returns them
 * so the caller can stop them. The flash tween drives the widget's color toward the given color;
 * the up-down tween moves localPosition by height from the position it has at call time.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 繰り返しのHOTweenアニメーション
/// </summary>
public static class H0TweenUtil
{
	/// <summary>
	/// 色を点滅させる
	/// </summary>
	public static Tweener StartFlashAnim(UIWidget widget, float time, Color color, LoopType loopType)
	{
		return HOTween.To(widget, time, new TweenParms().Prop("color", color).Loops(-1, loopType));
	}

	/// <summary>
	/// heightだけ上下させる
	/// </summary>
	public static Tweener StartUpDownAnim(Transform target, float time, float height, LoopType loopType)
	{
		return HOTween.To(target, time, new TweenParms().Prop("localPosition", target.localPosition + new Vector3(0f, height, 0f)).Loops(-1, loopType));
	}
}
