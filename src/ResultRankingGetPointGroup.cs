/*
 * Slides a result panel in to x = 0, counts a point value up from _basePoint by _addPoint over
 * pointAnimTime seconds, then waits for the next button and slides out to -hiddenXValue before
 * destroying itself. The point fields must be filled by SetRankingData, or by a subclass setter,
 * before ShowAnimation runs as a coroutine. _isPlayAnim is shared by both animations, so OnGoNext
 * is ignored while either one runs, and the next button stays hidden with its collider off during
 * that time. Subclasses change only where the base and added values come from.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// リザルト: ランキングイベントで今回獲得したポイント
/// 横から出てポイントを数え上げ、次へボタンで横へ消える(消えたら破棄)
/// </summary>
public class ResultRankingGetPointGroup : MonoBehaviour
{
	public RankingGetPointItem item_point;     // 表示するポイント
	public GameObject unlockObject;            // ランキング解放の表示
	public GameObject nextBtn;                 // 次へボタン
	public bool rankingUnlock;                 // 今回ランキングが解放されたか

	public float hiddenXValue = 960f;          // 非表示する時のx座標値
	public float showAnimTime = 0.5f;          // 表示するアニメーション時間
	public float pointAnimTime = 0.5f;         // ポイントを数え上げる時間

	protected int _basePoint;                  // 今回の分を足す前のポイント
	protected int _addPoint;                   // 今回の分
	private bool _isPlayAnim;

	public virtual void SetRankingData(RankingQuestResultStatus ranking, IUserBaseStatus currentStatus)
	{
		// Base is zero here, so the counter shows only this run's gain.
		_basePoint = 0;
		_addPoint = ranking.GetPoint();
	}

	public IEnumerator ShowAnimation()
	{
		_isPlayAnim = true;
		SetNextButtonActive(false);
		unlockObject.SetActive(false);
		item_point.UpdateRankingGetItem(_basePoint, 0);

		Tweener tw = HOTween.To(transform, showAnimTime, new TweenParms().Prop("localPosition", new PlugVector3X(0f, EaseType.EaseInOutQuad)));
		yield return StartCoroutine(tw.WaitForCompletion());

		SoundManager.PlaySE("Home", "bar", false);
		float time = 0f;
		while (time < pointAnimTime)
		{
			time += Time.deltaTime;
			// Clamp01 keeps the fraction at 1 when the last frame overshoots; for example,
			// _addPoint 200 at time 0.25 of 0.5 shows 100 added.
			item_point.UpdateRankingGetItem(_basePoint, Mathf.RoundToInt(_addPoint * Mathf.Clamp01(time / pointAnimTime)));
			yield return 0;
		}
		// Sets the exact final value even when pointAnimTime is 0 or less and the loop never runs.
		item_point.UpdateRankingGetItem(_basePoint, _addPoint);

		unlockObject.SetActive(rankingUnlock);
		SetNextButtonActive(true);
		_isPlayAnim = false;
	}

	public void OnGoNext()
	{
		if (_isPlayAnim)
		{
			return;
		}
		SoundManager.PlaySE("Common", "tap", false);
		SetNextButtonActive(false);
		StartCoroutine(HiddenAnimation());
	}

	private IEnumerator HiddenAnimation()
	{
		_isPlayAnim = true;
		Tweener tw = HOTween.To(transform, showAnimTime, new TweenParms().Prop("localPosition", new PlugVector3X(-hiddenXValue, EaseType.EaseInOutQuad)));
		yield return StartCoroutine(tw.WaitForCompletion());
		Destroy(gameObject);
	}

	private void SetNextButtonActive(bool active)
	{
		nextBtn.GetComponent<Collider>().enabled = active;
		nextBtn.SetActive(active);
	}
}
