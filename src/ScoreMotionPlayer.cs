/*
 * Shows the current battle's score multiplier as text such as x1.5 at pos, scaling it in with
 * EaseOutBack over inTime, holding it for showTime seconds, then shrinking it with EaseInBack over
 * outTime. When the sequence ends, the object is hidden and target is sent OnScoreMotionEnd, which
 * target may ignore.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 戦闘評価のスコア倍率の演出（pos に出して showTime 秒見せる）
/// </summary>
public class ScoreMotionPlayer : MonoBehaviour
{
	public void PlayMotion(GameObject target, Vector3 pos, float showTime, float inTime, float outTime)
	{
		UILabel label = transform.FindChild("ScoreLabel").GetComponent<UILabel>();
		ITempQuestStatus status = GameInGameDataManager.GetTempQuestStatus();
		label.text = "x" + status.GetScoreRatio(status.GetBattleSerialNo()).ToString("F1");

		gameObject.SetActive(true);
		transform.localPosition = pos;
		// The sequence starts and ends at 0.001 scale rather than zero, and it lasts inTime +
		// showTime + outTime in total.
		transform.localScale = Vector3.one * 0.001f;
		Sequence seq = new Sequence(new SequenceParms().OnComplete(() => {
			gameObject.SetActive(false);
			target.SendMessage("OnScoreMotionEnd", null, SendMessageOptions.DontRequireReceiver);
		}));
		seq.Append(HOTween.To(transform, inTime, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack)));
		seq.AppendInterval(showTime);
		seq.Append(HOTween.To(transform, outTime, new TweenParms().Prop("localScale", Vector3.one * 0.001f).Ease(EaseType.EaseInBack)));
		seq.Play();
	}
}
