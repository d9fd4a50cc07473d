/*
 * Fills a three-entry table for this GameSkillAttackExplosion variant. Each entry pairs 2 with the
 * floats 0.25, 0.5 and 1. MaxCapacity is then set to 3 from the list, DisableSkillInit runs last,
 * and the rest is inherited.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 範囲ダメージ効果
/// </summary>
public class GameSkillAttackExplosionTwo : GameSkillAttackExplosion {
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameSkillAttackExplosionTwo() {
	}
	
	/// <summary>
	/// OnLoading
	/// </summary>
	protected override void _OnInitialize() {
		
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.25));
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.5));
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)1));
		
		
		this.MaxCapacity = this.skillAmountList.Count;
		
		this.DisableSkillInit();
	}
	
}
