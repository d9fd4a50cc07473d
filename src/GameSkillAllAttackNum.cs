/*
 * All-enemy fixed-damage skill whose total is split across the visible targets. _OnRun sets the
 * duration and stores the damage in the shared ratio data before AllAttack. Hit then reads the
 * larger of the stored and configured values, clears the store, and divides that value by the
 * number of visible living monsters plus a visible boss. The rounded share goes to AttackDamage,
 * and the sequence moves to PARAMETER_CHECK.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 固定値ダメージの魔法: 可視状態の敵の数でダメージを割る. ヒメ能力の 351～のスキル
/// 値をこれを間引いたりしたら、すべてのヒメクラスの値を変えなくてはいけない.
/// </summary>
public class GameSkillAllAttackNum : GameSkillAllAttack
{
	protected override void _OnInitialize()
	{
		//　ここがskill.jsonから引ける値. 何通りか出来るから、ヒメは他のクラスを使ってください.
		skillAmountList = new List<SkillAmount<float>>();
		// Totals of 3000 up to 15000, chosen by AmountIndex.
		skillAmountList.Add(new SkillAmount<float> (0, 3000.0f));
		skillAmountList.Add(new SkillAmount<float> (0, 5000.0f));
		skillAmountList.Add(new SkillAmount<float> (0, 7500.0f));
		skillAmountList.Add(new SkillAmount<float> (0, 10000.0f));
		skillAmountList.Add(new SkillAmount<float> (0, 12500.0f));
		skillAmountList.Add(new SkillAmount<float> (0, 15000.0f));
		
		MaxCapacity = skillAmountList.Count;
	}

	protected override void _OnRun()
	{
		Debug.Log(InGameLogUtility.HimeSkill("GameSkillAllAttackNum"));
		objContainer = new List<GameBattleObjectBase>();
		
		// debug時に0で考えなくて良いに(リリース時もだけど)
		if (turn > 0)
		{
			// A positive turn count is used as the duration; otherwise the table entry's Count is
			// used.
			SetTempSkillDuration(turn);
		}
		else
		{
			SetTempSkillDuration(skillAmountList[AmountIndex].Count);
		}
		
		// 値に応じて固定値orテーブル値
		if (value1 > 0.0f)
		{
			// Stored before AllAttack, so Hit can read it back.
			GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(value1);
		}
		else
		{
			GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(skillAmountList[AmountIndex].Amount);
		}
		
		AllAttack();
		GameNGUIManager.GetEnemyParameterUIController().SetDisable();
		GameCommonReference.BattleObjectController.HideEnemyIcon();
	}
	
	protected override void Hit()
	{
		// 固定ダメージに使える値.
		int damagePoint = 0;
		if (value1 > 0.0f)
		{
			// Takes the larger of the configured and stored values; for example, value1 5000 and
			// stored 5000 gives 5000.
			damagePoint = Mathf.Max((int)value1, (int)GameInGameDataManager.GetInGameDataRatio().FixedDamage);
		}
		else
		{
			damagePoint = Mathf.Max((int)skillAmountList[AmountIndex].Amount, (int)GameInGameDataManager.GetInGameDataRatio().FixedDamage);
		}
		
		int Toratimas = 0;
		// Cleared so the stored value does not carry into a later attack.
		GameInGameDataManager.GetInGameDataRatio().SetFixedDamage(0);
		
		// 可視状態のモンスターを探し出して何体と対峙してるか見る...
		List<GameBattleObjectBase> list = new List<GameBattleObjectBase>();
		foreach (var obj in GetBattleObjectController().BattleObjects) {
			// Counts only living, visible monsters.
			if (obj.GetTempBattlePlaceStatus().hp > 0 && obj.IsMonster() && !obj.IsHidden ) {
				list.Add(obj);
			}
		}
		
		Toratimas = list.Count;
		// A visible boss adds one more to the split.
		if (GetBattleObjectController().BossObject != null && !GetBattleObjectController().BossObject.IsHidden) {
			Toratimas++;
		}

		// At least 1, so zero visible targets leaves the damage whole. For example, 10000 across 3
		// targets gives 3333.33, which rounds to 3333.
		float tmp = Mathf.Max (1, Toratimas);
		damagePoint = Mathf.RoundToInt(damagePoint / tmp);
		
		Debug.Log(InGameLogUtility.HimeSkill("damagePoint: " + damagePoint + "  /objCnt: " + tmp));
		
		AttackDamage(damagePoint);
		//バグが出る可能性があるので、一応ここでシーケンス状態を設定しておくとトラブルが回避できるなら...
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0f);
	}
}
