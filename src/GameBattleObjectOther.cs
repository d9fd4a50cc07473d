/*
 * A background prop that stays hidden until Show is called. Init resets its position and hides it.
 * Show pops it in with a 0.3 s overshoot scale tween starting near zero.
 */
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 背景に置くその他オブジェクト（バトル中だけ表示する）
/// </summary>
public class GameBattleObjectOther : MonoBehaviour
{
	public void Init()
	{
		transform.localPosition = Vector3.zero;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		transform.localScale = Vector3.one * 0.001f;
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
