/*
 * Supplies the five-entry tuning table for this GameSkillAttackCounter variant; the rest of the
 * skill's behaviour is inherited. Each entry pairs the integer 2 with floats 1 to 5, and
 * MaxCapacity is set from the list before DisableSkillInit runs.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージ演出付き確定反撃
/// </summary>
public class GameSkillAttackCounterTwo : GameSkillAttackCounter {
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GameSkillAttackCounterTwo() {
    }


    /// <summary>
    /// OnLoading
    /// </summary>
    protected override void _OnInitialize() {

        // A new list is assigned each time, so re-running initialization replaces the table
        // instead of growing it.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)1));//CT ratio0.1up
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)2));// CT1倍 ratio0.1up
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)3));// CT2倍 ratio0.1up
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)4));
        skillAmountList.Add(new SkillAmount<float>((int)2, (float)5));   //CT
        // With five entries MaxCapacity becomes 5, so valid indexes are 0 to 4.
        this.MaxCapacity = this.skillAmountList.Count;

        this.DisableSkillInit();
    }
}
