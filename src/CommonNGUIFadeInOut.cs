/*
 * Sets alpha or collider state on every UIWidget or Collider under a GameObject, inactive ones
 * included. AddFadeAnimation starts one HOTween alpha tween per widget from its current alpha to 1
 * or 0 and returns at once, leaving colliders as they are.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// オブジェクト以下のNGUIウィジェットをまとめてフェードさせる
/// </summary>
public static class CommonNGUIFadeInOut
{
	public static void SetAplha(GameObject target, float alpha)
	{
		foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = alpha;
		}
	}

	/// <summary>
	/// 以下の当たり判定をまとめて有効/無効にする
	/// </summary>
	public static void SetColliderEnable(GameObject target, bool enable)
	{
		foreach (Collider col in target.GetComponentsInChildren<Collider>(true))
		{
			col.enabled = enable;
		}
	}

	/// <summary>
	/// time秒でフェードイン(isFadeIn)またはフェードアウトさせる
	/// </summary>
	public static void AddFadeAnimation(GameObject target, bool isFadeIn, float time)
	{
		foreach (UIWidget widget in target.GetComponentsInChildren<UIWidget>(true))
		{
			HOTween.To(widget, time, new TweenParms().Prop("alpha", isFadeIn ? 1f : 0f));
		}
	}
}
