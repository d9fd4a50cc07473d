/*
 * All-enemy instant-kill skill built on the all-attack flow. It uses a single zero skill amount
 * and a fixed large hit effect with sound. Its Hit sends every living monster, and the boss,
 * through their own Hit paths with the DARK attribute. Monsters that carry SkillResistAllAttack
 * receive the zero-damage overload instead. The boss is flagged FixedDamageHit, so its damage
 * comes from its own settings.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 問答無用のキル魔法: GameSkillAllAttackから流用
/// </summary>
public class GameSkillAllAttackDeath : GameSkillAllAttack
{
	protected override void _OnInitialize()
	{
		// A single (0, 0) entry, so MaxCapacity is 1.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(0, 0));
		
		MaxCapacity = skillAmountList.Count;
		// Called here so each subclass's attributeType is set.
		AttributeInit();
		DisableSkillInit();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList(GameSkillCommonData.SkillGroupType.ALL_DEATH);
	}

	/// <summary>
	/// 効果音、エフェクト名をセットして再生
	/// </summary>
	/// <returns>The effect and play se.</returns>
	protected override GameEffectObjectBase GetEffectAndPlaySE()
	{
		// These feed only the sound name; the effect prefab below is fixed.
		rare  = "A";
		color = "DARK";

		prefabName	= "FxAllHitLarge_A_GRAY";

		GameEffectObjectBase fxAllHit = GameCommonAnimation.GetEffectPool(prefabName, GameCommonReference.FxStagePath).PlayEffect();

		Vector3 fxAllHitPos = fxAllHit.transform.localPosition;
		// Lifts the effect to local height 2.
		fxAllHitPos.y = 2f;
		fxAllHit.transform.localPosition = fxAllHitPos;

		// With these values the name is skill_all_hit_A_DARK, and the group loaded is
		// Game_skill_all_hit_A_DARK.
		var seName	= "skill_all_hit_" + rare + "_" + color;

		Debug.Log(InGameLogUtility.HimeSkill("seName: " + seName));
		SoundManager.LoadSEGroup("Game_"+seName, null);

		// Plays 0.1 s after the group load is requested.
		Delayed.Execute(() => 
			{
				SoundManager.PlaySE("Game_"+seName, seName, false);
			}
		, 0.1f);

		return fxAllHit;
	}
	
	protected override void Hit()
	{
		foreach (var obj in GetBattleObjectController().BattleObjects)
		{
			// Only living monsters are hit; other battle objects are skipped.
			if (obj.GetTempBattlePlaceStatus().hp > 0 && obj.IsMonster())
			{
				if (obj == null)
				{
					Debug.LogError("AllAttack Object is Null!");
				}
				else
				{
					var resist = obj.GetComponent<SkillResistAllAttack>();
					if (resist != null)
					{
						// Resistant monsters are routed through the overload called with 0, true.
						obj.Hit(0, GameDefine.AttributeType.DARK, GameDefine.RarelityType.R1, true);
					}
					else
					{
						obj.Hit(GameDefine.AttributeType.DARK, GameDefine.RarelityType.R1);
					}
				}
			}
		}

		// ボスに対しても同じ処理を実行、ダメージはBossSetting系に紐付くので、ここはルートを通すだけ
		if(GetBattleObjectController().BossObject != null)
		{
			// Set before Hit, so the boss takes its fixed damage route.
			GetBattleObjectController().BossObject.FixedDamageHit = true;
			GetBattleObjectController().BossObject.Hit(0, GameDefine.AttributeType.DARK, GameDefine.RarelityType.R1, false);
		}
		
		// Moves the sequence to PARAMETER_CHECK with no delay once every target has been hit.
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0f);
	}
}

[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackDeathDark : GameSkillAllAttackDeath
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.DARK;
	}
}

[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackDeathFire : GameSkillAllAttackDeath
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.FIRE;
	}
}

[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackDeathLight : GameSkillAllAttackDeath
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.LIGHT;
	}
}

[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackDeathWater : GameSkillAllAttackDeath
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.WATER;
	}
}

[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackDeathWind : GameSkillAllAttackDeath
{
	protected override void AttributeInit()
	{
		attributeType = GameDefine.AttributeType.WIND;
	}
}
