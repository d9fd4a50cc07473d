/*
 * One footer slot for a princess: Awake finds the label, counter and ready marker, SetData builds
 * the icon and slides the slot in, and Generate stores the id, skill data and STR. NumberCounter
 * then switches between showing the turn count and the ready marker as turns pass.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// フッターの姫1人分の枠（アイコン・STR・スキルゲージ）
/// </summary>
public class GamePrincessContent : MonoBehaviour
{
	private PrincessIconController iconController;

	private GameSkillData skillData;

	private UILabel strLabel;				// 攻撃力
	private UIDrawNumber skillTurnCounter;	// スキル発動までのターン
	private GameObject skillReady;			// スキル発動可能の表示

	/// <summary> 姫ID </summary>
	public int PrincessId { get; private set; }

	void Awake()
	{
		strLabel = transform.FindChild("STRLabel").GetComponent<UILabel>();
		skillTurnCounter = transform.FindChild("SkillTurnCounter").GetComponent<UIDrawNumber>();
		skillReady = transform.FindChild("SkillReady").gameObject;
	}

	/// <summary>
	/// アイコンを作り、右から所定の位置へ滑り込ませる
	/// </summary>
	public void SetData(HimeWork work, Vector3 pos)
	{
		iconController = PrincessIconController.CreateFull(gameObject, work, PrincessIconController.IconMode.NONE);
		HOTween.To(transform, 0.3f, new TweenParms().Prop("localPosition", pos).Ease(EaseType.EaseOutQuart));
	}

	/// <summary>
	/// スキル情報を作り、ターンカウンターを counterContainer の下へ移す
	/// </summary>
	public void Generate(TempHimeStatus status, int index, GameObject counterContainer)
	{
		PrincessId = status.himeStatus.id;
		skillData = new GameSkillData(status);
		// The counter is reparented to counterContainer, so it no longer moves with this slot's
		// slide tween.
		skillTurnCounter.transform.parent = counterContainer.transform;
		SetSTRLabel(status.GetSTR());
	}

	public PrincessIconController GetPrincessIconController()
	{
		return iconController;
	}

	public GameSkillData GetSkillData()
	{
		return skillData;
	}

	/// <summary>
	/// スキル発動までの残りを表示（0 で発動可能）
	/// </summary>
	public void NumberCounter(int num)
	{
		skillTurnCounter.gameObject.SetActive(num > 0);
		skillTurnCounter.Number = num;
		// The marker needs both a count at or below zero and a positive max gauge; e.g. 0 with max
		// gauge 0 shows neither the number nor the marker. Generate must have run, since skillData
		// is read here.
		skillReady.SetActive(num <= 0 && skillData.GetMaxGauge() > 0);
	}

	public void SetSTRLabel(int str)
	{
		strLabel.text = str.ToString();
	}

	/// <summary>
	/// 枠の上にエフェクトを出す（displayTime 秒で消す、0 なら消さない）
	/// </summary>
	public void showEffect(string path, float displayTime)
	{
		GameObject effect = InGameUtility.InstantiateAddChild(gameObject, (GameObject)Resources.Load(path));
		// Zero or negative time keeps the effect until the slot itself is destroyed.
		if (displayTime > 0f)
		{
			Destroy(effect, displayTime);
		}
	}

	public void BlinkSkillTurnCounter(Color blinkColor, float displayTime)
	{
		skillTurnCounter.BlinkColor(blinkColor, 0.1f, displayTime);
	}

	/// <summary>
	/// スキルを使ったので発動可能の表示を消す
	/// </summary>
	public void DisabledSkill()
	{
		skillReady.SetActive(false);
	}
}
