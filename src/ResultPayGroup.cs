/*
 * Drives the result screen's experience, money and user level display. SetStatus must run first.
 * It stores the result, the current status and the pre-quest status, using the current status when
 * there is no pre-quest one, and shows the final values. SetPrevParameter rewinds the display to
 * the pre-quest state. StartPayAnimation counts both gains up over 0.8 s, then fills the
 * experience bar either to full with a level-up display or to the current rate.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// リザルト: 獲得した経験値とケロ、ユーザーレベル
/// </summary>
public class ResultPayGroup : MonoBehaviour
{
	// 数え上げる時間
	private const float COUNT_TIME = 0.8f;

	[SerializeField] private UILabel			_expLabel;
	[SerializeField] private UILabel			_gameMoneyLabel;
	[SerializeField] private UILabel			_levelLabel;
	[SerializeField] private CommonBarControll	_expBar;
	[SerializeField] private GameObject			_levelUpObject;

	private IQuestResultStatus	_result;
	private IUserBaseStatus		_current;
	private IUserBaseStatus		_prev;

	public void SetStatus(IQuestResultStatus result, IUserBaseStatus current)
	{
		_result = result;
		_current = current;
		// With no pre-quest status, prev equals current, so the animation never shows a level-up.
		_prev = (result.preUserBase != null) ? result.preUserBase : current;
		_levelUpObject.SetActive(false);
		SetUserParameter(_current);
		_expLabel.text = "+" + GameUtility.ConvertCommaNumberString(_result.exp);
		_gameMoneyLabel.text = "+" + GameUtility.ConvertCommaNumberString(_result.gameMoney);
	}

	/// <summary>
	/// クエスト前の状態を表示する
	/// </summary>
	public void SetPrevParameter()
	{
		SetUserParameter(_prev);
		_expLabel.text = "+0";
		_gameMoneyLabel.text = "+0";
	}

	/// <summary>
	/// 獲得分を数え上げ、経験値バーを伸ばす(レベルアップしたら表示)
	/// </summary>
	public IEnumerator StartPayAnimation()
	{
		SoundManager.PlaySE("Home", "bar", false);
		float time = 0f;
		while (time < COUNT_TIME)
		{
			time += Time.deltaTime;
			// With exp 1000, the label shows "+500" after 0.4 s. Clamp01 keeps the last frame from
			// overshooting.
			float rate = Mathf.Clamp01(time / COUNT_TIME);
			_expLabel.text = "+" + GameUtility.ConvertCommaNumberString(Mathf.RoundToInt(_result.exp * rate));
			_gameMoneyLabel.text = "+" + GameUtility.ConvertCommaNumberString(Mathf.RoundToInt(_result.gameMoney * rate));
			yield return 0;
		}
		// The exact totals are set after the loop, so rounding never leaves the last value short.
		_expLabel.text = "+" + GameUtility.ConvertCommaNumberString(_result.exp);
		_gameMoneyLabel.text = "+" + GameUtility.ConvertCommaNumberString(_result.gameMoney);

		// Any level gain fills the bar to full, however many levels were gained. After 0.8 s it
		// shows the new level and sets the bar to the current rate without animation.
		if (_current.level > _prev.level)
		{
			_expBar.SetTarget(1f, true);
			yield return new WaitForSeconds(COUNT_TIME);
			SoundManager.PlaySE("Home", "levelup_user", false);
			_levelUpObject.SetActive(true);
			SetUserParameter(_current);
		}
		else
		{
			_expBar.SetTarget(GetExpRate(_current), true);
		}
		yield return new WaitForSeconds(0.5f);
	}

	private void SetUserParameter(IUserBaseStatus status)
	{
		_levelLabel.text = status.level.ToString();
		_expBar.SetTarget(GetExpRate(status), false);
	}

	private float GetExpRate(IUserBaseStatus status)
	{
		// A levelupExp of zero counts as a full bar; otherwise 300 of 1200 gives 0.25.
		return (status.levelupExp > 0) ? (float)status.exp / status.levelupExp : 1f;
	}
}
