/*
 * Runs one display transition on a temporary GameObject placed beside the source display. Each
 * Switch method wraps a DisplayChangeLogicBase and passes it to Create. Create's coroutine waits
 * for the target display to start, runs the logic's coroutine on this changer, calls onEnd, then
 * the logic's ChangeEnd, and finally destroys the changer.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// ディスプレイの切り替えを実行する。切り替えが終わると自身を破棄する
/// </summary>
public class DisplayChanger : MonoBehaviour
{
	/// <summary>
	/// スライドで切り替える
	/// </summary>
	public static DisplayChanger SwitchSlide(DisplayBase from, DisplayBase to, float time, float delta, Action onEnd)
	{
		return Create(from, new DisplayChangeSlide(from, to, time, delta), onEnd);
	}

	/// <summary>
	/// 即座に切り替える
	/// </summary>
	public static DisplayChanger SwitchQuick(DisplayBase from, DisplayBase to, Action onEnd)
	{
		return Create(from, new DisplayChangeQuick(from, to), onEnd);
	}

	/// <summary>
	/// 暗転を挟んで切り替える
	/// </summary>
	public static DisplayChanger SwitchBlack(DisplayBase from, DisplayBase to, float time, Action onEnd)
	{
		return Create(from, new DisplayChangeBlack(from, to, time), onEnd);
	}

	private static DisplayChanger Create(DisplayBase from, DisplayChangeLogicBase logic, Action onEnd)
	{
		GameObject obj = new GameObject("DisplayChanger");
		// Sharing the source's parent and layer keeps the changer in the same hierarchy and under
		// the same camera.
		obj.transform.parent = from.transform.parent;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.layer = from.gameObject.layer;
		DisplayChanger changer = obj.AddComponent<DisplayChanger>();
		changer.StartCoroutine(changer.Change(logic, onEnd));
		return changer;
	}

	private IEnumerator Change(DisplayChangeLogicBase logic, Action onEnd)
	{
		// 生成したばかりの切り替え先は Start を終えてから
		while (!logic.ToDisplay.IsStarted)
		{
			yield return 0;
		}
		// The logic's coroutine runs on this changer, so it stops if the changer is destroyed
		// before it finishes.
		yield return StartCoroutine(logic.ChangeCoroutine(this));
		if (onEnd != null)
		{
			onEnd();
		}
		// onEnd runs before ChangeEnd, so the callback sees the state as it was before the logic's
		// final step.
		logic.ChangeEnd(this);
		Destroy(gameObject);
	}
}
