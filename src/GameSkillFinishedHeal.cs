/*
 * Heals the player in each result phase while the skill runs, using a share of the stored
 * TotalDamage value capped by a rank limit. The share comes from value1 when it is positive,
 * otherwise from the level table. Its first decimal digit picks both the rank of the heal effect
 * and the cap. Each heal that goes through consumes skill duration and refreshes the counter UI,
 * and blocked groups are re-enabled when the duration reaches zero.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 確定回復
/// </summary>
public class GameSkillFinishedHeal : GameSkillAttackBase {

    /// <summary>
    /// 上限値
    /// </summary>
    protected int LOW_LIMIT = 400;
    /// <summary>
    /// Caps per heal for ranks C, B and A; a computed heal above the cap is cut down to it.
    /// </summary>
    protected int MID_LIMIT = 800;
    protected int HIGH_LIMIT = 1500;
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GameSkillFinishedHeal() {
	}
	
	/// <summary>
	/// OnLoading
	/// </summary>
	protected override void _OnInitialize() {
		
		skillAmountList = new List<SkillAmount<float>>();

		// Nine levels: durations of 1, 2 or 3 turns, each paired with a share of 0.1, 0.2 or 0.3.
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)0.1)); //リカバー１０
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)0.2)); //リカバー２０
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)0.3)); //リカバー３０

		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.1));
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.2));
		skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.3));

		skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.1));
		skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.2));
		skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.3));
		
		this.MaxCapacity = this.skillAmountList.Count;
		
		this.DisableSkillInit();
	}
	
	
	/// <summary>
	/// disableSkill
	/// </summary>
	protected override void DisableSkillInit() {
		
		this.SetDisableList(GameSkillCommonData.SkillGroupType.ATTACK_HEAL);
	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnRun() {

        Debug.Log("AfterHeal_OnRun_skillAmountList_Count: " + skillAmountList[this.AmountIndex].Count + " /Amount: " + skillAmountList[this.AmountIndex].Amount);

        if (turn > 0) {
            SetTempSkillDuration(turn);
        }
        else {
			SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);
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
		
		
	}

	
	/// <summary>
	/// OnResult
	/// </summary>
	protected override void _OnResult() {
        Debug.LogWarning("GameSkillFinishedHeal");
        // Once the stage has any clear state other than NONE, there is no healing and no duration
        // is consumed.
        if (GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.NONE) {
            return;
        }
        

		Vector3 effectPos = GameCommonReference.PlayerTransform.position;
		effectPos.y = 0.5f;
		effectPos.z += -1;
		
        string str = string.Empty;
        string convertString = "1";
		int healValue = 0;
		int limit = LOW_LIMIT;
		
        // With no recorded damage, healValue stays 0. Otherwise it is the share of TotalDamage, at
        // least 1; for example, 2500 times 0.2 gives 500.
        if(GameInGameDataManager.GetInGameDataRatio().TotalDamage > 0)
        {
            if(value1 > 0){
                healValue = Mathf.Max(1,Mathf.RoundToInt(GameInGameDataManager.GetInGameDataRatio().TotalDamage * value1));
            }else{
                healValue = Mathf.Max(1,Mathf.RoundToInt(GameInGameDataManager.GetInGameDataRatio().TotalDamage * skillAmountList[this.AmountIndex].Amount));
            }
        }

		//割合ヒールに割合で0かかったら発動しないようにする
        if (healValue <= 1 && GameCommonStatus.IsPercentSkillHit) {
			// Leaving here skips the duration consumption below, so the skill stays active.
			return;
		}
		
        if (value1 > 0) {
            // Takes the character after "0." in the share's text; for example, 0.2 gives "2", and
            // 0.25 also gives "2".
            convertString = this.value1.ToString().Substring(2, 1);
        }
        else {
            convertString = this.skillAmountList[this.AmountIndex].Amount.ToString().Substring(2, 1);
        }

        // Digit 1 gives rank C with cap 400, 2 gives B with cap 800, and 3 gives A with cap 1500;
        // anything else falls back to C.
        switch (convertString) {
            case "1":
                str = "C";
                limit = LOW_LIMIT;
                break;
            case "2":
                str = "B";
                limit = MID_LIMIT;
                break;
            case "3":
                str = "A";
                limit = HIGH_LIMIT;
                break;
            default:
                str = "C"; 
                limit = LOW_LIMIT;
                break;
        }

		// For example, 5000 damage at 0.2 gives 1000, which is cut to the B cap of 800.
		healValue = Mathf.Min(healValue,limit);
		GameInGameDataManager.PlayerHP(healValue);

		string efName = "FxHeal_" + str;
		
		GameCommonAnimation.GetEffectPool(efName, GameCommonReference.FxSkillPath).PlayEffect(effectPos);

		SoundManager.PlaySE("Game","player_recover",false);

		// Duration consumption is told whether this turn's attack pattern was ALL_HIT.
		bool isTap = (GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT)? true :false;
		//スキルカウントの消費
		this.SubTempSkillDuration (this.subSkillPoint, isTap);
		this.StopSkillFunc ();
	}

	/// <summary>
	/// OnStopSkill
	/// </summary>
	protected override void StopSkillFunc() {

		//スキルカウンターのフェイスUI
		GameNGUIManager.PrincessSetSkillCounter(this.GetTempSkillDuration (), this.SerialNumber);
		if (this.GetTempSkillDuration () == 0) {
			this.EnableSkill();//自爆並び禁止解除
			this.isRun = false;
			Debug.Log("isRun = false;");
		}
	}
	
	/// <summary>
	/// OnDamaged
	/// </summary>
	protected override void _OnDamaged() {
		
		
		
	}
	

}
