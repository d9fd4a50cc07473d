/*
 * Raises the shared AttributeAddRatio by a level-dependent amount while a turn duration counts
 * down. _OnInitialize fills skillAmountList and registers the ATTRIBUTE disable group. _OnRun
 * starts the duration from the entry at AmountIndex and disables the group, and _OnShot adds that
 * entry's Amount to the ratio. _OnResult spends duration, refreshes the counter, zeroes the ratio
 * and re-enables the group once the duration reaches 0. The Two and Three variants change only the
 * shared first value of every entry.
 */
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;

/// <summary>
/// スキルクラス「属性加算」
/// 属性が同じプリンセスのスキル拡張ゲージ最大値が上昇する。
/// </summary>
public class GameSkillAddAttribute : GameSkillAttackBase
{
    /// <summary>
    ///スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        // All five entries share the first value and differ only in the second, which grows from
        // 0.125 to 0.400 as AmountIndex rises.
        skillAmountList.Add(new SkillAmount<float>(1, 0.125f));
        skillAmountList.Add(new SkillAmount<float>(1, 0.200f));
        skillAmountList.Add(new SkillAmount<float>(1, 0.300f));
        skillAmountList.Add(new SkillAmount<float>(1, 0.350f));
        skillAmountList.Add(new SkillAmount<float>(1, 0.400f));

        // AmountIndex must stay below this count (5), because the list indexer in _OnRun and
        // _OnShot throws otherwise.
        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }

    /// <summary>
    /// サブクラススキル無効化初期化
    /// </summary>
    protected override void DisableSkillInit()
    {
        SetDisableList(GameSkillCommonData.SkillGroupType.ATTRIBUTE);
    }

    /// <summary>
    /// 発動
    /// </summary>
    protected override void _OnRun()
    {
        Debug.Log("AddAttribute_OnRun");
        SetTempSkillDuration(skillAmountList[AmountIndex].Count);
        DisableSkill();
    }

    /// <summary>
    /// **当たり判定。
    /// Hit
    /// </summary>
    protected override void _OnShot()
    {
        // Adds rather than assigns, so repeated shots accumulate until _OnResult sets the ratio
        // back to 0.
        GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio += skillAmountList[AmountIndex].Amount;
        Debug.Log("AttributeAddRatio: " + GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio + " /Amount: " + skillAmountList[AmountIndex].Amount);
    }

    /// <summary>
    /// **当たり判定上がった時
    /// </summary>
    protected override void _OnShotComp()
    {
    }

    /// <summary>
    /// 効果終了処理
    /// </summary>
    protected override void _OnResult()
    {
        SubTempSkillDuration(subSkillPoint, false);
        GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
        // Zeroed on every result, not only the last one, so any bonus after this point comes from
        // a later _OnShot.
        GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio = 0.0f;
        // Only an exact 0 re-enables the group and clears isRun; until then the skill stays
        // running.
        if (GetTempSkillDuration() == 0)
        {
            EnableSkill();
            isRun = false;
        }
    }


    /// <summary>
    /// 処理なし
    /// </summary>
    protected override void _OnDamaged() { }
}

/// <summary>
/// スキルクラス「属性加算Ⅲ」
/// 属性が同じプリンセスのスキル拡張ゲージ最大値が上昇する。
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAddAttributeThree : GameSkillAddAttribute
{
    /// <summary>
    ///スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>(3, 0.125f));
        skillAmountList.Add(new SkillAmount<float>(3, 0.200f));
        skillAmountList.Add(new SkillAmount<float>(3, 0.300f));
        skillAmountList.Add(new SkillAmount<float>(3, 0.350f));
        skillAmountList.Add(new SkillAmount<float>(3, 0.400f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }
}

/// <summary>
/// スキルクラス「属性加算Ⅱ」
/// 属性が同じプリンセスのスキル拡張ゲージ最大値が上昇する
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在1姫にて使用中)")]
public class GameSkillAddAttributeTwo : GameSkillAddAttribute
{
    /// <summary>
    ///スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>(2, 0.125f));
        skillAmountList.Add(new SkillAmount<float>(2, 0.200f));
        skillAmountList.Add(new SkillAmount<float>(2, 0.300f));
        skillAmountList.Add(new SkillAmount<float>(2, 0.350f));
        skillAmountList.Add(new SkillAmount<float>(2, 0.400f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }
}
