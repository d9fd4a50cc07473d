/*
 * Plays a pop-in, hold and shrink-out scale animation with HOTween. It scales from 10x down to
 * normal size in 0.3 s, holds for 1.2 s, then shrinks to almost nothing in 0.2 s, about 1.7 s in
 * total. When the sequence completes, it sends OnPerfectMotionEnd to target with endAction as the
 * argument, so target needs a method of that name to receive the callback.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// 「パーフェクト」の文字の演出（終わったら target の OnPerfectMotionEnd）
/// </summary>
public class PerfectMotionPlayer : MonoBehaviour
{
	public void PlayMotion(GameObject target, Action endAction)
	{
		transform.localScale = Vector3.one * 10f;
		Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
			target.SendMessage("OnPerfectMotionEnd", endAction);
		}));
		seq.Append(HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		seq.AppendInterval(1.2f);
		seq.Append(HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack)));
		seq.Play();
	}
}
