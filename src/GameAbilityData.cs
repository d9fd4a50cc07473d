/*
 * Works out the damage ratios given by the attacking princess's abilities. Each query re-reads the
 * abilities for the current serial number, so results follow whichever princess is active when
 * called. Only the first-attack flag is kept here; GameAbilityController sets it back to true at
 * each turn start.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 攻撃中の姫の特性から決まる値
/// </summary>
public class GameAbilityData
{
	/// <summary> このターンの初撃がまだか </summary>
	private bool isFirstAttack = true;

	private List<HimeAbilityInfo> GetCurrentAbilities()
	{
		List<HimeAbilityInfo> list = GameInGameDataManager.GetPrincessAbilities(GameNGUIManager.GetPrincessSerialNumber());
		return list ?? new List<HimeAbilityInfo>();
	}

	/// <summary>
	/// 特性の倍率（持っていなければ 1、value1 が上乗せ分）
	/// </summary>
	private float GetAbilityRatio(GameDefine.AbilityType type)
	{
		float ratio = 1f;
		foreach (HimeAbilityInfo info in GetCurrentAbilities())
		{
			if (info.type == type.ToString() && info.value1 > 0f)
			{
				// The largest bonus wins rather than adding up: value1 0.2 and 0.5 give 1.5.
				// Entries at 0 or below are ignored, so the ratio never falls under 1.
				ratio = Mathf.Max(ratio, 1f + info.value1);
			}
		}
		return ratio;
	}

	/// <summary>
	/// 攻撃で敵に付与する状態異常の特性
	/// </summary>
	public List<HimeAbilityInfo> GetAbilityStatusList()
	{
		return GetCurrentAbilities().FindAll(info =>
			GameDefine.AbilityTypeWithString(info.type) < GameDefine.AbilityType.UnusualStatusLast
			&& GameDefine.AbilityTypeWithString(info.type) != GameDefine.AbilityType.UnusualStatusNormalLast);
	}

	public float GetAbilityBossKillerRatio() { return GetAbilityRatio(GameDefine.AbilityType.BossKiller); }
	public float GetJumpAttackRatio() { return GetAbilityRatio(GameDefine.AbilityType.JumpAttack); }
	public float GetBackAttackRatio() { return GetAbilityRatio(GameDefine.AbilityType.BackAttack); }

	public float GetFirstAttackRatio()
	{
		return isFirstAttack ? GetAbilityRatio(GameDefine.AbilityType.FirstAttack) : 1f;
	}

	/// <summary>
	/// 初撃の状態を切り替える（攻撃したら false、ターンの始めに true）
	/// </summary>
	public void SetFirstAttack(bool isFirst, int himeIndex)
	{
		isFirstAttack = isFirst;
	}
}
