/*
 * Applies a critical ratio from a ten-entry table over several turns. _OnRun sets the duration
 * from the entry at AmountIndex and calls DisableSkill. Each _OnShot writes that entry's Amount
 * into the shared in-game ratio data. Each _OnResult spends duration and calls StopSkillFunc,
 * which resets the ratio again. The ratio therefore holds only from shot to result in each turn
 * and is reapplied on the next shot until the duration reaches 0.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// クリティカル効果
/// </summary>
public class GameSkillCriticalRatio : GameSkillAttackBase {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GameSkillCriticalRatio() {
    }

    /// <summary>
    /// OnLoading
    /// </summary>
    protected override void _OnInitialize() {

        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.1));    //critf2
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.15));   //critf2
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.2));    //critf2
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)0.25));   //critf2
        skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.1));    //critf3
        skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.15));   //critf3
        skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.2));    //critf3
        skillAmountList.Add(new SkillAmount<float>((int)3, (float)0.25));   //critf3
        skillAmountList.Add(new SkillAmount<float>((int)4, (float)0.3));    //critf4
        skillAmountList.Add(new SkillAmount<float>((int)5, (float)0.35));   //critf5

        // Ten entries give a MaxCapacity of 10, so AmountIndex must be 0 to 9.
        this.MaxCapacity = this.skillAmountList.Count;

        this.DisableSkillInit();
    }


    /// <summary>
    /// disableSkill
    /// </summary>
    protected override void DisableSkillInit() {

        // Registers CRITICAL as this skill's group at the end of _OnInitialize.
        this.SetDisableList(GameSkillCommonData.SkillGroupType.CRITICAL);
    }

    /// <summary>
    /// OnLaunch
    /// </summary>
    protected override void _OnRun() {

        Debug.Log("Critical_OnRun");
        // Only the duration is set here; the ratio is not applied until each _OnShot.
        this.SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);

        //自爆並び禁止
        this.DisableSkill();
    }

    /// <summary>
    /// OnLaunch
    /// </summary>
    protected override void _OnShot() {

        // Overwrites whatever critical ratio the shared data held, using the entry's Amount, for
        // example 0.25 at index 3.
        GameInGameDataManager.GetInGameDataRatio().SetCriticalRatio(this.skillAmountList[this.AmountIndex].Amount);
        Debug.LogWarning("Critical_Execute " + GameInGameDataManager.GetInGameDataRatio().CriticalRatio);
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

        //スキルカウントの消費
        this.SubTempSkillDuration(this.subSkillPoint, false);
        this.StopSkillFunc();
    }

    /// <summary>
    /// OnStopSkill
    /// </summary>
    protected override void StopSkillFunc() {

        // The reset runs on every result, not only at the last turn, which is why _OnShot must set
        // the ratio again each turn.
        GameInGameDataManager.GetInGameDataRatio().ResetCriticalRatio();
        //スキルカウンターのフェイスUI
        GameNGUIManager.PrincessSetSkillCounter(this.GetTempSkillDuration (), this.SerialNumber);
        Debug.LogWarning("Critical_Finish " + GameInGameDataManager.GetInGameDataRatio().CriticalRatio);
        // At 0 the skill is re-enabled and isRun cleared; with turns left it stays running and the
        // next shot reapplies the ratio.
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
