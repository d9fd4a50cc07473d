/*
 * Starts an endless HOTween bob that moves a transform 8 units up from a base position and back
 * every 0.5 s. The tween can be queried or killed by the same transform.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// よく使うTransformのアニメーション
/// </summary>
public static class AnimationUtil
{
	/// <summary>
	/// 吹き出しの上下の揺れ(今の位置から)
	/// </summary>
	public static void CommonBalloon(Transform target)
	{
		CommonBalloon(target, target.localPosition);
	}

	/// <summary>
	/// 吹き出しの上下の揺れ(posから)
	/// </summary>
	public static void CommonBalloon(Transform target, Vector3 pos)
	{
		// Snapping to pos first keeps repeated calls from adding the 8-unit offset on top of a
		// moved position.
		target.localPosition = pos;
		HOTween.To(target, 0.5f, new TweenParms()
			.Prop("localPosition", pos + new Vector3(0f, 8f, 0f))
			.Ease(EaseType.EaseInOutSine)
			.Loops(-1, LoopType.Yoyo));
	}

	public static bool IsTweening(Transform target)
	{
		return HOTween.IsTweening(target);
	}

	public static void Kill(Transform target)
	{
		HOTween.Kill(target);
	}
}
