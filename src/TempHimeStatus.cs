/*
 * Holds per-quest state built from a HimeStatus: str and hp values, a skill gauge that counts down
 * to zero, and a skill duration. The gauge maximum is the base skillGauge times a ratio, rounded
 * up and at least 1, and SubGauge and ResetGauge recompute it each time. The copy constructor
 * copies every field and creates a new HimeStatus from the source's.
 */
using UnityEngine;

/// <summary>
/// クエスト中の姫情報(スキルゲージは残りの数で、0になるとスキルが使える)
/// </summary>
public class TempHimeStatus : ITempHimeStatus
{
	public int serialNo { get; set; }

	public int orgId { get; set; }

	public int skillGauge { get; set; }

	public int skillDuration { get; set; }

	public HimeStatus himeStatus { get; set; }

	public int str { get; set; }

	public int hp { get; set; }

	public int skillGaugeMax { get; set; }

	public TempHimeStatus()
	{
	}

	public TempHimeStatus(int serialNo, int orgId, HimeStatus himeStatus)
	{
		this.serialNo = serialNo;
		this.orgId = orgId;
		this.himeStatus = new HimeStatus(himeStatus);
		str = himeStatus.str;
		hp = himeStatus.hp;
		skillGaugeMax = himeStatus.skillGauge;
		// The gauge starts full, so a skill is not usable at the start.
		skillGauge = skillGaugeMax;
	}

	public TempHimeStatus(TempHimeStatus copyClass)
	{
		serialNo = copyClass.serialNo;
		orgId = copyClass.orgId;
		skillGauge = copyClass.skillGauge;
		skillDuration = copyClass.skillDuration;
		himeStatus = new HimeStatus(copyClass.himeStatus);
		str = copyClass.str;
		hp = copyClass.hp;
		skillGaugeMax = copyClass.skillGaugeMax;
	}

	/// <summary>
	/// ゲージを減らす(ratio はゲージ最大値の倍率)
	/// </summary>
	public void SubGauge(int subPoint, float ratio = 1.0f)
	{
		skillGaugeMax = GetGaugeMax(ratio);
		// Lowers the old gauge to the new maximum before subtracting: gauge 8, new maximum 5 and
		// subPoint 2 give 3. The result stays within 0..max.
		skillGauge = Mathf.Clamp(Mathf.Min(skillGauge, skillGaugeMax) - subPoint, 0, skillGaugeMax);
	}

	/// <summary>
	/// ゲージを最初に戻す
	/// </summary>
	public void ResetGauge(float ratio = 1.0f)
	{
		skillGaugeMax = GetGaugeMax(ratio);
		skillGauge = skillGaugeMax;
	}

	/// <summary>
	/// スキルが使えるか
	/// </summary>
	public bool IsGaugeMax()
	{
		// The gauge counts down, so 0 means the skill can be used.
		return skillGauge <= 0;
	}

	public int GetSTR()
	{
		return str;
	}

	/// <summary>
	/// STR の補正を消す
	/// </summary>
	public void ResetSTR()
	{
		// Restores str from the stored HimeStatus.
		str = himeStatus.str;
	}

	public int GetSkillDuration()
	{
		return skillDuration;
	}

	public int SetSkillDuration(int point)
	{
		skillDuration = point;
		return skillDuration;
	}

	public void ResetSkillDuration()
	{
		skillDuration = 0;
	}

	private int GetGaugeMax(float ratio)
	{
		// Example: a base of 7 with ratio 0.5 gives ceil(3.5) = 4, and a ratio of 0 still gives 1.
		return Mathf.Max(1, Mathf.CeilToInt(himeStatus.skillGauge * ratio));
	}
}
