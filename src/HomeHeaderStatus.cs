/*
 * Every frame, Update pulls the user's base status from DataManager and writes level, current and
 * maximum cost, game money, real money and crown count into the labels; while no status is
 * available the labels keep their last text. SetCrownCount adds to the cached crown count and
 * redraws it, but the next UpdateStatus replaces that count with DataManager's value. The title
 * property wraps the title label in a new read-only object on each access.
 */
using UnityEngine;

/// <summary>
/// ヘッダーのステータス部分 (タイトル、ユーザーLv、スタミナ、所持金、王冠数)
/// </summary>
public class HomeHeaderStatus : MonoBehaviour
{
	[SerializeField]
	private UILabel _titleLabel;
	[SerializeField]
	private UILabel _levelLabel;
	[SerializeField]
	private UILabel _costLabel;
	[SerializeField]
	private UILabel _gameMoneyLabel;
	[SerializeField]
	private UILabel _realMoneyLabel;
	[SerializeField]
	private UILabel _crownLabel;

	private int _crownCount;

	/// <summary>
	/// タイトルの文字
	/// </summary>
	public class TitleText
	{
		private UILabel _label;

		public TitleText(UILabel label)
		{
			_label = label;
		}

		public string GetText()
		{
			return _label.text;
		}
	}

	public TitleText title
	{
		get { return new TitleText(_titleLabel); }
	}

	/// <summary>
	/// 所持金やスタミナの変化をそのつど表示する
	/// </summary>
	void Update()
	{
		UpdateStatus();
	}

	public void SetTitleText(string text)
	{
		_titleLabel.text = text;
	}

	/// <summary>
	/// 王冠数を加算して表示する
	/// </summary>
	public void SetCrownCount(int addNum)
	{
		// The added amount lasts on screen only until the next UpdateStatus resets _crownCount.
		_crownCount += addNum;
		_crownLabel.text = GameUtility.ConvertCommaNumberString(_crownCount);
	}

	/// <summary>
	/// ユーザーのステータスを表示に反映する
	/// </summary>
	public void UpdateStatus()
	{
		IUserBaseStatus status = DataManager.GetUserBaseStatus();
		if (status == null)
		{
			return;
		}
		UserCostData cost = status.GetCostData();
		_levelLabel.text = status.level.ToString();
		_costLabel.text = cost.nowCost + "/" + cost.maxCost;
		_gameMoneyLabel.text = GameUtility.ConvertCommaNumberString(status.gameMoney);
		_realMoneyLabel.text = GameUtility.ConvertCommaNumberString(DataManager.GetRealMoney());
		// Always overwrites the cached count, so any additions made through SetCrownCount are lost
		// here.
		_crownCount = DataManager.GetCrownCount();
		_crownLabel.text = GameUtility.ConvertCommaNumberString(_crownCount);
	}
}
