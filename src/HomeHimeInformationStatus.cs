/*
 * UpdateParamter shows the current level, HP, STR, experience, love and abilities, hides the three
 * result stamps and keeps the data for the coroutines that follow, so it must run before them.
 * BarAnimation walks the enhancement's level-up entries: for each it drives the bar to full,
 * waits, shows that entry's level, HP and STR, then resets the bar. It finishes by showing the
 * final state from the data's HimeWork. CompleteBarAnimation sets a skip flag that ends both the
 * wait and the loop. The stamp coroutines scale a result object from double size to normal and
 * then hold briefly.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/// <summary>
/// HomeHimeInformationStatus
/// ステータス部分 (強化後は経験値バーとレベルアップを演出する)
/// </summary>
public class HomeHimeInformationStatus : MonoBehaviour
{
	// 1レベル分のバーが伸びる時間
	private const float BAR_LEVEL_TIME = 0.5f;

	[SerializeField]
	private UILabel _lvLabel;
	[SerializeField]
	private UILabel _expLabel;
	[SerializeField]
	private CommonBarControll _expBar;
	[SerializeField]
	private UILabel _hpLabel;
	[SerializeField]
	private UILabel _strLabel;
	[SerializeField]
	private UILabel _loveLabel;
	[SerializeField]
	private HomeHimeInformationStatusAbility _ability;

	// 強化成功 / 覚醒成功 / 覚醒失敗の表示
	[SerializeField]
	private GameObject _successObject;
	[SerializeField]
	private GameObject _awakeSuccessObject;
	[SerializeField]
	private GameObject _awakeFailedObject;

	private HimeInformationData _data;
	private bool _isSkip;

	/// <summary>
	/// バー演出中か
	/// </summary>
	public bool IsAnimation { get; private set; }

	/// <summary>
	/// データの更新
	/// </summary>
	public void UpdateParamter(HimeWork work, HimeInformationData data)
	{
		_data = data;
		_successObject.SetActive(false);
		_awakeSuccessObject.SetActive(false);
		_awakeFailedObject.SetActive(false);
		SetStatus(work.Lv, work.Hp, work.Str);
		SetExp(work);
		_loveLabel.text = work.Love + "/" + work.LoveMax;
		_ability.InitAbilities(work, data);
	}

	private void SetStatus(int lv, int hp, int str)
	{
		_lvLabel.text = lv.ToString();
		_hpLabel.text = GameUtility.ConvertCommaNumberString(hp);
		_strLabel.text = GameUtility.ConvertCommaNumberString(str);
	}

	private void SetExp(HimeWork work)
	{
		// At max level the label shows MaxExp over MaxExp; when MaxExp is 0 this reads "0/0" and
		// the guard below sets the bar to 0.
		int exp = work.IsLevelMax() ? work.MaxExp : work.Exp;
		_expLabel.text = GameUtility.ConvertCommaNumberString(exp) + "/" + GameUtility.ConvertCommaNumberString(work.MaxExp);
		_expBar.SetTarget(work.MaxExp != 0 ? (float)exp / work.MaxExp : 0f, false);
	}

	/// <summary>
	/// 強化前から強化後までバーを伸ばし、上がったレベルごとにステータスを更新する
	/// </summary>
	public IEnumerator BarAnimation()
	{
		// Without enhancement data nothing plays and IsAnimation stays false.
		if (_data == null || _data.enhanceStatus == null)
		{
			yield break;
		}
		IsAnimation = true;
		// Cleared here so a skip request left over from an earlier run does not cut this one
		// short.
		_isSkip = false;
		SoundManager.PlaySE("Home", "bar", false);
		foreach (var levelup in _data.enhanceStatus)
		{
			// After a skip the remaining levels are not shown one by one; the final state below is
			// still written.
			if (_isSkip)
			{
				break;
			}
			_expBar.SetTarget(1f, true);
			yield return StartCoroutine(WaitBar());
			SetStatus(levelup.level, levelup.hp, levelup.str);
			// The bar is reset before the next level's fill starts.
			_expBar.SetTarget(0f, false);
		}
		// Runs even after a skip, so the labels always end on the post-enhancement values;
		// _data.himeWork must be set.
		HimeWork after = _data.himeWork;
		SetStatus(after.Lv, after.Hp, after.Str);
		SetExp(after);
		_loveLabel.text = after.Love + "/" + after.LoveMax;
		IsAnimation = false;
	}

	private IEnumerator WaitBar()
	{
		float time = 0f;
		// Waits frame by frame until BAR_LEVEL_TIME has passed or a skip is requested; at 60 fps
		// that is about 30 frames.
		while (time < BAR_LEVEL_TIME && !_isSkip)
		{
			time += Time.deltaTime;
			yield return 0;
		}
	}

	/// <summary>
	/// バー演出を最後まで飛ばす
	/// </summary>
	public void CompleteBarAnimation()
	{
		_isSkip = true;
	}

	/// <summary>
	/// 強化成功の演出
	/// </summary>
	public IEnumerator SuccessAnimation()
	{
		yield return StartCoroutine(ShowStamp(_successObject));
	}

	/// <summary>
	/// 能力覚醒成功の演出
	/// </summary>
	public IEnumerator AbilityAwakeSuccessAnimation()
	{
		yield return StartCoroutine(ShowStamp(_awakeSuccessObject));
	}

	/// <summary>
	/// 能力覚醒失敗の演出
	/// </summary>
	public IEnumerator AbilityFailedAnimation()
	{
		yield return StartCoroutine(ShowStamp(_awakeFailedObject));
	}

	/// <summary>
	/// 覚醒した能力を穴に入れる演出
	/// </summary>
	public IEnumerator AbilityAwakeAnimation()
	{
		yield return StartCoroutine(_ability.ShowAbilityAwake(_data));
	}

	private IEnumerator ShowStamp(GameObject stamp)
	{
		// The stamp stays visible after the coroutine ends; only UpdateParamter hides it again.
		stamp.SetActive(true);
		// Starts at double size on X and Y; the 0.3 s ease-out-back tween plus the 0.5 s hold make
		// about 0.8 s in total.
		stamp.transform.localScale = new Vector3(2f, 2f, 1f);
		Tweener tw = HOTween.To(stamp.transform, 0.3f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
		yield return StartCoroutine(tw.WaitForCompletion());
		yield return new WaitForSeconds(0.5f);
	}
}
