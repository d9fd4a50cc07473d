/*
 * Shows the remaining attack time as a fill gauge: Update drains restTime while IsCount is on and
 * maps it to fillAmount, and the other methods reset, stretch, refill, stop, show or hide it.
 * Awake finds the child sprites, so it must run before Init or any gauge call.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// 攻撃時間のゲージ（ショット中に減っていく）
/// </summary>
public class GameLimitTimeContainer : MonoBehaviour
{
	/// <summary> ゲージ1本分の時間 </summary>
	private const float GAUGE_UNIT_TIME = 2.8f;

	private UISprite gauge;
	private Transform gaugeWrapper;

	private float maxTime;
	private float restTime;

	/// <summary> 時間を減らすかどうか </summary>
	public bool IsCount { private get; set; }

	void Awake ()
	{
		gaugeWrapper = transform.FindChild("GaugeWrapper");
		gauge = gaugeWrapper.FindChild("Gauge").GetComponent<UISprite>();
	}

	void Update ()
	{
		// A zero or negative max time would divide by zero below, so draining is skipped.
		if (!IsCount || maxTime <= 0f)
		{
			return;
		}
		restTime = Mathf.Max(0f, restTime - Time.deltaTime);
		gauge.fillAmount = restTime / maxTime;
	}

	public void Init()
	{
		IsCount = false;
		GaugeReset();
	}

	/// <summary>
	/// 攻撃時間いっぱいに戻す
	/// </summary>
	public void GaugeReset()
	{
		maxTime = GameInGameDataManager.GetPlayerData().GetPlayerAttackTime();
		restTime = maxTime;
		gauge.fillAmount = 1f;
	}

	/// <summary>
	/// 攻撃時間に合わせてゲージを伸ばす（1〜3本）
	/// </summary>
	public void GaugeExtend()
	{
		GaugeReset();
		// Gauge width is time over the per-bar unit, clamped from 1 to the cap; e.g. 5.6 seconds
		// gives a scale of 2.
		float dist = Mathf.Clamp(maxTime / GAUGE_UNIT_TIME, 1f, GameInGameDataRatio.PLAYER_MAX_TIME / GAUGE_UNIT_TIME);
		HOTween.To(gaugeWrapper, 0.3f, new TweenParms().Prop("localScale", new Vector3(dist, 1f, 1f)).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// 攻撃時間を recoverRatio の割合だけ戻す
	/// </summary>
	public void RecoverTime(float recoverRatio)
	{
		// Adds a share of the full time, capped at full; e.g. ratio 0.5 with max 4 and rest 3
		// gives 4, not 5.
		restTime = Mathf.Min(maxTime, restTime + maxTime * recoverRatio);
		gauge.fillAmount = maxTime > 0f ? restTime / maxTime : 0f;
	}

	/// <summary>
	/// 最後の敵を倒したので止める
	/// </summary>
	public void LastObject()
	{
		IsCount = false;
	}

	public void GaugeShow()
	{
		gameObject.SetActive(true);
	}

	public void GaugeHide()
	{
		gameObject.SetActive(false);
	}
}
