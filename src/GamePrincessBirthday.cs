/*
 * Plays a one-shot grow, hold and shrink of a princess figure, then destroys its own object and
 * calls endAction.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// 誕生日の姫のお祝い演出
/// </summary>
public class GamePrincessBirthday : MonoBehaviour
{
	private const float SHOW_TIME = 2.0f;

	/// <summary>
	/// 姫を出してお祝いし、終わったら自分を消して endAction
	/// </summary>
	public void PlayBirthday(HimeWork hime, Action endAction)
	{
		PrincessFullController.Create(hime, gameObject, null);

		// Starts tiny so the first tween grows it to full size; the whole run is 0.3 + 2.0 + 0.2 =
		// 2.5 seconds.
		transform.localScale = Vector3.one * 0.001f;
		Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
			Destroy(gameObject);
			// endAction must not be null; it runs right after the destroy is requested.
			endAction();
		}));
		seq.Append(HOTween.To(transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		seq.AppendInterval(SHOW_TIME);
		seq.Append(HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack)));
		seq.Play();
	}
}
