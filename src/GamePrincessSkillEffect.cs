/*
 * Cut-in that slides a loaded princess figure in from one side, holds it, and slides it out the
 * other side, with IsPlay true for the whole run. LoadPrincess must run before playing, since
 * Slide moves that figure.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// 姫スキル・主スキル発動時のカットイン
/// </summary>
public class GamePrincessSkillEffect : MonoBehaviour
{
	private const float SLIDE_TIME = 0.3f;
	private const float SHOW_TIME = 0.9f;
	private const float SLIDE_X = 640f;

	private PrincessFullController princessFull;

	/// <summary> カットイン中 </summary>
	public bool IsPlay { get; private set; }

	/// <summary>
	/// カットインに出す姫を読み込む
	/// </summary>
	public void LoadPrincess(int princessId)
	{
		if (princessFull != null)
		{
			// Replaces any earlier figure, so only one is kept.
			Destroy(princessFull.gameObject);
		}
		princessFull = PrincessFullController.Create(new HimeWork(princessId, HimeWork.IdType.HIME), gameObject, null);
	}

	/// <summary>
	/// 姫スキルのカットイン（終わったら endAction）
	/// </summary>
	public void Play(Action endAction)
	{
		Slide(true, endAction);
	}

	/// <summary>
	/// 主スキルのカットイン（主は左、助っ人は右から）
	/// </summary>
	public void PlayLeader(bool isLeft)
	{
		Slide(isLeft, null);
	}

	private void Slide(bool isLeft, Action endAction)
	{
		IsPlay = true;
		Transform target = princessFull.transform;
		// Entry and exit sides are opposite: e.g. isLeft starts at x -640, stops at 0 and leaves
		// to 640, taking 0.3 + 0.9 + 0.3 = 1.5 seconds.
		float from = isLeft ? -SLIDE_X : SLIDE_X;
		target.localPosition = new Vector3(from, 0f, 0f);

		Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
			if (endAction != null)
			{
				endAction();
			}
			// endAction runs while IsPlay is still true.
			IsPlay = false;
		}));
		seq.Append(HOTween.To(target, SLIDE_TIME, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutQuart)));
		seq.AppendInterval(SHOW_TIME);
		seq.Append(HOTween.To(target, SLIDE_TIME, new TweenParms().Prop("localPosition", new Vector3(-from, 0f, 0f)).Ease(EaseType.EaseInQuart)));
		seq.Play();
	}
}
