/*
 * Header UI holding the currency and score counters, the menu button, the battle state info and
 * the battle count label. Awake finds each child by name, calls Generate on every counter, and
 * hides the prince ticket counter. IconEffect bounces the icon of one counter.
 * UpdateBattleTurnInfo shows the current battle number, counting from 1.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameHeaderPanel : MonoBehaviour
{
	/// <summary> 演出するアイコン </summary>
	public enum IconType
	{
		MONEY,
		CRYSTAL,
		TOWER_ITEM,
		PRINCE_TICKET,
	}

	private Transform counterWrapper;					// カウンター

	private InGameUIDrawNumber moneyLabel;				// お金
	private InGameUIDrawNumber crystalLabel;			// クリスタル
	private InGameUIDrawNumber towerItemLabel;			// 塔アイテム
	private InGameUIDrawNumber towerScoreLabel;			// 塔スコア
	private InGameUIDrawNumber scoreLabel;				// バトルスコア
	private InGameUIDrawNumber princeTicketLabel;		// プリンスチケット

	private GameObject menuButton;						// メニューボタン

	private GameHeaderBattleStateInfo battleStateInfo;	// ランキングアイテム・レアボス表示

	private UILabel battleTurnLabel;					// バトル数

	void Awake ()
	{
		// Must be found first, because GetCounter searches under it.
		counterWrapper = transform.FindChild("CounterWrapper");
		moneyLabel = GetCounter("Money");
		crystalLabel = GetCounter("Crystal");
		towerItemLabel = GetCounter("TowerItem");
		towerScoreLabel = GetCounter("TowerScore");
		scoreLabel = GetCounter("Score");
		princeTicketLabel = GetCounter("PrinceTicket");
		// The prince ticket counter starts hidden.
		princeTicketLabel.gameObject.SetActive(false);

		menuButton = transform.FindChild("MenuButton").gameObject;
		battleStateInfo = transform.FindChild("BattleStateInfo").GetComponent<GameHeaderBattleStateInfo>();
		battleTurnLabel = transform.FindChild("BattleTurnLabel").GetComponent<UILabel>();
	}

	private InGameUIDrawNumber GetCounter(string name)
	{
		// A missing child makes FindChild return null, and this line then throws.
		InGameUIDrawNumber counter = counterWrapper.FindChild(name).GetComponent<InGameUIDrawNumber>();
		counter.Generate();
		return counter;
	}

	public InGameUIDrawNumber GetMoneyLabel() { return moneyLabel; }
	public InGameUIDrawNumber GetCrystalLabel() { return crystalLabel; }
	public InGameUIDrawNumber GetTowerItemLabel() { return towerItemLabel; }
	public InGameUIDrawNumber GetTowerScoreLabel() { return towerScoreLabel; }
	public InGameUIDrawNumber GetScoreLavel() { return scoreLabel; }
	public InGameUIDrawNumber GetPrinceTicketLabel() { return princeTicketLabel; }
	public GameHeaderBattleStateInfo GetBattleStateInfo() { return battleStateInfo; }

	/// <summary>
	/// 増えたカウンターのアイコンを弾ませる
	/// </summary>
	public void IconEffect(IconType type)
	{
		// MONEY has no case, so it uses this default.
		InGameUIDrawNumber counter = moneyLabel;
		switch (type)
		{
		case IconType.CRYSTAL:			counter = crystalLabel;			break;
		case IconType.TOWER_ITEM:		counter = towerItemLabel;		break;
		case IconType.PRINCE_TICKET:	counter = princeTicketLabel;	break;
		}
		Transform icon = counter.transform.FindChild("Icon");
		// Kills any running bounce, so repeated gains restart the effect from 1.3 scale.
		HOTween.Kill(icon);
		icon.localScale = Vector3.one * 1.3f;
		HOTween.To(icon, 0.2f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
	}

	/// <summary>
	/// メニューボタンの表示
	/// </summary>
	public void SetMenuButton(bool enabled)
	{
		menuButton.SetActive(enabled);
	}

	public void HideMenuButton()
	{
		menuButton.SetActive(false);
	}

	/// <summary>
	/// メニューボタンを押せるかどうか
	/// </summary>
	public void EnabledBtn(bool enabled)
	{
		// Turning off only the collider keeps the button visible but stops it taking taps.
		menuButton.collider.enabled = enabled;
	}

	public void HideCounterWrapper()
	{
		counterWrapper.gameObject.SetActive(false);
	}

	/// <summary>
	/// 何戦目かの表示を更新
	/// </summary>
	public void UpdateBattleTurnInfo()
	{
		ITempQuestStatus status = GameInGameDataManager.GetTempQuestStatus();
		// The serial number is 0-based, so serial 0 of a 3-battle quest shows 1/3.
		battleTurnLabel.text = (status.GetBattleSerialNo() + 1) + "/" + status.GetBattleMax();
	}
}
