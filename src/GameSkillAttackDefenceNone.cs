/*
 * Applies an enemy-defence change for a number of turns. _OnRun plays a minus effect on each
 * living, active monster and on the boss, takes the duration and defence value from the entry at
 * AmountIndex, and calls DisableSkill. Each _OnResult spends duration, draining all of it once no
 * enemies remain, and then calls StopSkillFunc. StopSkillFunc refreshes the face counter and, at
 * zero, re-enables skills, resets enemy defence and clears isRun.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 全属性の防御無視
/// </summary>
public class GameSkillAttackDefenceNone : GameSkillAttackBase {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GameSkillAttackDefenceNone() {
    }

    /// <summary>
    /// OnLoading
    /// </summary>
    protected override void _OnInitialize() {

        // The five entries differ only in their integer; every float is 0.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)0));
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)0));
        skillAmountList.Add(new SkillAmount<float>((int)3, (float)0));
        skillAmountList.Add(new SkillAmount<float>((int)4, (float)0));
        skillAmountList.Add(new SkillAmount<float>((int)5, (float)0));

        this.MaxCapacity = this.skillAmountList.Count;

        this.DisableSkillInit();
    }


    /// <summary>
    /// disableSkill
    /// </summary>
    protected override void DisableSkillInit() {

        // Registers DEF_NONE as this skill's group; it runs as the last step of _OnInitialize.
        this.SetDisableList(GameSkillCommonData.SkillGroupType.DEF_NONE);
    }

    /// <summary>
    /// OnLaunch
    /// </summary>
    protected override void _OnRun() {

        // Only monsters with hp above 0 that are active in the hierarchy get the sound and effect;
        // the defence call below runs once regardless of how many matched.
        foreach(GameBattleObjectBase battleObj in GetBattleObjectController().BattleObjects){
            if( battleObj.GetTempBattlePlaceStatus().hp > 0
                && battleObj.IsMonster()
                && battleObj.gameObject.activeInHierarchy){
                Vector3 efPos = battleObj.transform.position;
                // The effect is placed 1 unit lower on z than the monster; the boss uses an offset
                // of 3.
                efPos.z -= 1;
                MinusSkillExe(battleObj,efPos);
            }
        }
        // The boss is checked only for null, not for hp or active state.
        if(GetBattleObjectController().BossObject != null){
            Vector3 efPos = GetBattleObjectController().BossObject.transform.position;
            efPos.z -= 3;
            MinusSkillExe(GetBattleObjectController().BossObject,efPos);
        }

        // Duration comes from the selected entry's Count. The (int) cast below truncates Amount,
        // so 2.9 would become 2.
        this.SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);
        //敵防御力ダウンスキル発動
        GetBattleObjectController().SetEnemyDefence((int)this.skillAmountList[this.AmountIndex].Amount);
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
        //全滅したときにはスキルカウントを全消し
        if (GetBattleObjectController().EnemyZeroCheck()) {
            // With all enemies gone, subSkillPoint takes the whole remaining duration, so 3 turns
            // left means 3 are spent and StopSkillFunc ends the skill in this same result.
            subSkillPoint = GetTempSkillDuration();
        }
        //スキルカウントの消費
        this.SubTempSkillDuration(this.subSkillPoint, false);
        // StopSkillFunc runs on every result, so the face counter is refreshed even while turns
        // remain.
        this.StopSkillFunc();
    }

    /// <summary>
    /// OnStopSkill
    /// </summary>
    protected override void StopSkillFunc() {

        //スキルカウンターのフェイスUI
        GameNGUIManager.PrincessSetSkillCounter(this.GetTempSkillDuration (), this.SerialNumber);
        // Only at exactly 0 are skills re-enabled, enemy defence reset and isRun cleared; a
        // positive remainder keeps the effect in place.
        if (this.GetTempSkillDuration () == 0) {
            this.EnableSkill();//自爆並び禁止解除
            GetBattleObjectController().ResetEnemyDefence();//防御ダウン解除
            this.isRun = false;
        }
    }


    /// <summary>
    /// OnDamaged
    /// </summary>
    protected override void _OnDamaged() {


    }


    /// <summary>
    /// Plays the skill_minus sound and a pooled FxMinus_Skill effect at pos; called once per
    /// matching monster and once for the boss.
    /// </summary>
    private void MinusSkillExe(GameBattleObjectBase obj, Vector3 pos){

        SoundManager.PlaySE("Game","skill_minus",true);

        GameCommonAnimation.GetEffectPool("FxMinus_Skill", GameCommonReference.FxCommonPath).PlayEffect(pos);
    }

}
