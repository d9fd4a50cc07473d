/*
 * Mutable hime stats: current and base values, level, love, cost, opened ability slots and the
 * ability list. The copy constructor copies every scalar and builds a new HimeAbilityInfo from
 * each ability, so the copy's list and entries are separate objects from the source's.
 */
using System.Collections.Generic;

/// <summary>
/// 姫ステータス
/// </summary>
public class HimeStatus
{
	/// <summary>
	/// 姫マスタID.
	/// </summary>
	public int id { get; set; }

	public int level { get; set; }

	public int love { get; set; }

	public int loveMax { get; set; }

	public int cost { get; set; }

	public int hp { get; set; }

	public int str { get; set; }

	public int skillGauge { get; set; }

	public int baseHp { get; set; }

	public int baseStr { get; set; }

	public int baseSkillGauge { get; set; }

	/// <summary>
	/// 拡張で開いた能力の穴の数.
	/// </summary>
	public int abilitySlot { get; set; }

	public List<HimeAbilityInfo> abilities { get; set; }

	public HimeStatus()
	{
	}

	public HimeStatus(HimeStatus copyClass)
	{
		// A null source leaves every field at its default and abilities null.
		if (copyClass == null)
		{
			return;
		}
		id = copyClass.id;
		level = copyClass.level;
		love = copyClass.love;
		loveMax = copyClass.loveMax;
		cost = copyClass.cost;
		hp = copyClass.hp;
		str = copyClass.str;
		skillGauge = copyClass.skillGauge;
		baseHp = copyClass.baseHp;
		baseStr = copyClass.baseStr;
		baseSkillGauge = copyClass.baseSkillGauge;
		abilitySlot = copyClass.abilitySlot;
		// A source with null abilities gives a copy with null abilities; callers such as HimeWork
		// replace it with an empty list.
		if (copyClass.abilities != null)
		{
			abilities = new List<HimeAbilityInfo>();
			foreach (HimeAbilityInfo one in copyClass.abilities)
			{
				abilities.Add(new HimeAbilityInfo(one));
			}
		}
	}
}
