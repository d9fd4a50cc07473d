/*
 * Sets the player action to DROP_BOMB for a number of turns. _OnRun takes the duration, bomb count
 * and damage ratio from turn, value1 and value2 when they are positive, and otherwise from the
 * entry at AmountIndex. It then calls DisableSkill. _OnShotComp clears the bomb count and calls
 * SwitchBomb with _damageRatio. _OnResult restores the normal action, spends duration, refreshes
 * the face counter and ends the skill at 0.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 爆弾ドロップ効果
/// </summary>
public class GameSkillDropBomb : GameSkillAttackBase {

    /// <summary>
    /// Reset to 0.1 on initialization and replaced only by a positive value2; otherwise the last
    /// value carries over between runs.
    /// </summary>
    private float _damageRatio;
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameSkillDropBomb() {
	}

	/// <summary>
	/// OnLoading
	/// </summary>
	protected override void _OnInitialize() {


        _damageRatio = 0.1f;

        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>( 1, 1f));
        skillAmountList.Add(new SkillAmount<float>( 1, 2f));
        skillAmountList.Add(new SkillAmount<float>( 1, 3f));
            
		this.MaxCapacity = this.skillAmountList.Count;
		
		this.DisableSkillInit();
	}
	
	
	/// <summary>
	/// disableSkill
	/// </summary>
	protected override void DisableSkillInit() {
		
		// Two groups are registered for this skill: ACTIVE_TAP and EXPLOSION.
		this.SetDisableList(GameSkillCommonData.SkillGroupType.ACTIVE_TAP);
		this.SetDisableList(GameSkillCommonData.SkillGroupType.EXPLOSION);

	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnRun() {
		
        GameCommonStatus.SetPlayerActionType(GameCommonStatus.GamePlayerActionType.DROP_BOMB);

        // A positive turn overrides the table; 0 or less falls back to the selected entry's Count.
        if (turn > 0) {
            SetTempSkillDuration(turn);
        }
        else {
			SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);
        }

        // Mathf.RoundToInt sends halves to the even neighbour, so 2.5 gives 2 and 3.5 gives 4; the
        // table's 1, 2 and 3 pass through unchanged.
        if (value1 > 0) {
            //SKPK-552　コピー元の効果が残っていることへの対応
            GetTmpQuestStatus().SetDropBombNum(Mathf.RoundToInt(value1));
        }
        else {
            GetTmpQuestStatus().SetDropBombNum(Mathf.RoundToInt(skillAmountList[this.AmountIndex].Amount));
        }


        if (value2 > 0) { 
            _damageRatio = value2;
            Debug.LogWarning("damageRatio  " + _damageRatio);
        }

		//自爆並び禁止
		this.DisableSkill();

	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnShot() {

	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnShotComp() {
        //SKPK-552　コピー元の効果が残っていることへの対応
        GetTmpQuestStatus().ResetDropBombNum();

        // Called after the count is cleared, with 0.1 unless a positive value2 replaced it.
        GetBattleObjectController().SwitchBomb(_damageRatio);
	}

	
	/// <summary>
	/// OnResult
	/// </summary>
	protected override void _OnResult() {

        // The action type returns to NORMAL on every result, even while turns remain.
        GameCommonStatus.SetPlayerActionType(GameCommonStatus.GamePlayerActionType.NORMAL);

		//スキルカウントの消費
		this.SubTempSkillDuration(this.subSkillPoint, false);

		//スキルカウンターのフェイスUI
		GameNGUIManager.PrincessSetSkillCounter(this.GetTempSkillDuration (), this.SerialNumber);
		// Only at exactly 0 is the skill re-enabled and isRun cleared.
		if (this.GetTempSkillDuration () == 0) {
			//自爆並び禁止解除
			this.EnableSkill();
			this.isRun = false;
		}

	}
	
	/// <summary>
	/// OnDamaged
	/// </summary>
	protected override void _OnDamaged() {
        
        

	}

}
