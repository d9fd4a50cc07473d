/*
 * Player HP gauge with two layers: a front gauge that tweens at once and a delayed gauge behind it
 * that shows recently lost HP. On damage, SetHP moves only the front gauge, and SetHPDelay later
 * brings the back gauge up to it. On recovery, both move together. The bar turns red and the
 * shared HP bar state becomes ALERT when HP falls to 25% or less.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// フッターのHPゲージ
/// </summary>
public class GameFooterHP : MonoBehaviour
{
	private const float FILL_DURATION = 0.3f;

	/// <summary> この割合以下でピンチ表示 </summary>
	private const float ALERT_RATE = 0.25f;

	private UISprite hpGauge;		// 現在のHP
	private UISprite hpDelayGauge;	// 遅れて減るHP
	private UILabel hpLabel;		// HPの数字

	void Awake ()
	{
		hpGauge = transform.FindChild("HPGauge").GetComponent<UISprite>();
		hpDelayGauge = transform.FindChild("HPDelayGauge").GetComponent<UISprite>();
		hpLabel = transform.FindChild("HPLabel").GetComponent<UILabel>();
	}

	public void Init()
	{
		hpGauge.fillAmount = 1f;
		hpDelayGauge.fillAmount = 1f;
		ChangePlayerHPBarState(GameCommonStatus.GamePlayerHPBarState.NORMAL);
	}

	/// <summary>
	/// HPを表示する（回復時は遅れゲージも一緒に動かす）
	/// </summary>
	public void SetHP(int hp, int maxHp, bool isRecover)
	{
		// A max HP of 0 gives a rate of 0 instead of dividing by zero; for example, 50 of 200
		// gives 0.25, which reaches ALERT.
		float rate = maxHp > 0 ? Mathf.Clamp01((float)hp / maxHp) : 0f;
		hpLabel.text = hp + "/" + maxHp;
		HOTween.To(hpGauge, FILL_DURATION, new TweenParms().Prop("fillAmount", rate));
		if (isRecover)
		{
			HOTween.To(hpDelayGauge, FILL_DURATION, new TweenParms().Prop("fillAmount", rate));
		}
		ChangePlayerHPBarState(rate <= ALERT_RATE
			? GameCommonStatus.GamePlayerHPBarState.ALERT
			: GameCommonStatus.GamePlayerHPBarState.NORMAL);
	}

	/// <summary>
	/// 遅れゲージを delayTime 秒後に現在のHPへ合わせる
	/// </summary>
	public void SetHPDelay(float delayTime)
	{
		// The target is read when this is called, so if the front gauge is still tweening, the
		// back gauge aims at that mid-tween value.
		HOTween.To(hpDelayGauge, FILL_DURATION, new TweenParms().Prop("fillAmount", hpGauge.fillAmount).Delay(delayTime));
	}

	public void ChangePlayerHPBarState(GameCommonStatus.GamePlayerHPBarState state)
	{
		GameCommonStatus.SetPlayerHPBarState(state);
		// Any state other than NORMAL colors the gauge red.
		hpGauge.color = (state == GameCommonStatus.GamePlayerHPBarState.NORMAL) ? Color.green : Color.red;
	}
}
