/*
 * All-enemy attack that adds damage in proportion to the player's missing HP. Each attribute
 * subclass only sets attributeType.
 */
using UnityEngine;

/// <summary>
/// 全体発動関連(ブチ切れフィルタ)
/// 
/// ほぼGameSkillAllAttackクラスに内包されてますが, 例外的な挙動.
/// 
/// </summary>
public class GameSkillAllAttackAngry : GameSkillAllAttack
{
	protected override void _OnInitialize()
	{
		base._OnInitialize();
		// Assigned after base._OnInitialize, so this value is the one that stays.
		SkillType = GameDefine.HimeSkillType.AllAttack;
		
		DisableSkillInit();
	}
	
	/// <summary>
	/// 減っているHPの割合に応じて攻撃力を上乗せする
	/// </summary>
	/// <param name="attackPoint">Attack point.</param>
	protected override int AngryAttack(int attackPoint)
	{
		// Read as floats so the HP ratio is not cut down by integer division.
		float myHp = GameInGameDataManager.GetPlayerData().GetPlayerHp();
		float myMaxHp = GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();

		// For example, 1000 attack at 300 of 1200 HP gives 1000 + 1000 × 0.75 = 1750. At full HP
		// there is no bonus, and at 0 HP the attack doubles.
		return Mathf.RoundToInt(attackPoint + (attackPoint * (1.0f - (myHp / myMaxHp))));		// 少数入れたままになるプチバグがあるので、四捨五入を噛ませた...
	}

}

public class GameSkillAllAttackAngryDark : GameSkillAllAttackAngry
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.DARK;
	}
}

public class GameSkillAllAttackAngryFire : GameSkillAllAttackAngry
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.FIRE;
	}
}

public class GameSkillAllAttackAngryLight : GameSkillAllAttackAngry
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.LIGHT;
	}
}

public class GameSkillAllAttackAngryWater : GameSkillAllAttackAngry
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.WATER;
	}
}

public class GameSkillAllAttackAngryWind : GameSkillAllAttackAngry
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.WIND;
	}
}
