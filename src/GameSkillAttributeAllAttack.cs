/*
 * Specialises the all-attack skill through its overridable hooks. Five classes fix the attack
 * attribute. The current-HP variant bases damage on the player's HP and then lowers it, and the
 * HP-down variant spends a quarter of max HP before the normal hit. The money variant drains money
 * with a tween before starting the attack and bases damage on the saved amount. The obstacle
 * variant also strikes obstacle, recover and treasure objects. The recover family heals the player
 * after a delay alongside the normal hit, combining a fixed attribute with a 0.2 or 0.4 default
 * heal ratio.
 */
using System.Collections.Generic;
using TalsaRa;
using Holoville.HOTween;
using UnityEngine;


/// <summary>
/// スキル属性クラス「ダーク全体攻撃」
/// </summary>
public class GameSkillAllAttackDark : GameSkillAllAttack
{
    /// <summary>
    /// Overrides the princess attribute, so the effect colour, sound and Hit attribute all follow
    /// DARK; the four classes below follow the same pattern with their own attribute.
    /// </summary>
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.DARK; }   //  ダーク属性
}

/// <summary>
/// スキル属性クラス「ファイア全体攻撃」
/// </summary>
public class GameSkillAllAttackFire : GameSkillAllAttack
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.FIRE; }   //  ファイア属性
}

/// <summary>
/// スキル属性クラス「ライト全体攻撃」
/// </summary>
public class GameSkillAllAttackLight : GameSkillAllAttack
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.LIGHT; }   //  ライト属性
}

/// <summary>
/// スキル属性クラス「ウォーター全体攻撃」
/// </summary>
public class GameSkillAllAttackWater : GameSkillAllAttack
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.WATER; }   //  ウォーター属性
}

/// <summary>
/// スキル属性クラス「ウィンド全体攻撃」
/// </summary>
public class GameSkillAllAttackWind : GameSkillAllAttack
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.WIND; }   //  ウィンド属性
}



/// <summary>
/// 現在のＨＰへのダメージの全体攻撃
/// </summary>
public class GameSkillAllAttackCurrentHP1: GameSkillAllAttackHPDown
{
    /// <summary>
    /// スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        // Eight entries with Amount 2 to 9, which Hit uses as multipliers of current HP.
        skillAmountList.Add(new SkillAmount<float>(0, 2.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 3.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 4.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 5.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 6.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 7.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 8.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 9.0f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }

    /// <summary>
    /// バトルオブジェクトへダメージ(上の再生終了時に始める)
    /// </summary>
    protected override void Hit()
    {
        // The base value is current HP, not tap strength. HP 500 with Amount 2 gives 1000, or 500
        // × value1 when value1 is positive.
        int tempPlayerStrPoint = GameInGameDataManager.GetPlayerData().GetPlayerHp();
        int tempPoint = AngryAttack(tempPlayerStrPoint * (int)skillAmountList[AmountIndex].Amount);
        if (value1 > 0) tempPoint = AngryAttack(tempPlayerStrPoint * (int)value1); // セットされている場合はover_rideで取得した値のみを押しあげる。
        Debug.Log(InGameLogUtility.HimeSkill("AllHit currentHP playerStr: " + tempPlayerStrPoint + "  /Amount: " + (int)skillAmountList[AmountIndex].Amount + "  /damagePoint: " + tempPoint));


        int currentHp = GameInGameDataManager.GetPlayerData().GetPlayerHp();
        // Passes −(currentHp − 1) to PlayerHP, for example −499 at 500 HP, after the damage was
        // already computed from that same HP.
        GameInGameDataManager.PlayerHP(-(currentHp - 1), Color.red);
        GameCommonAnimation.PlayerIdleAnimation("idle_play");
        // Neither base.Hit nor GetAllAttackComboRatio is called here, so the parent's quarter-HP
        // cost and the combo ratio and counter do not apply.
        AttackDamage(tempPoint);
        GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0.0f);
    }
}


/// <summary>
/// HP消費系の全体攻撃
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackHPDown : GameSkillAllAttack
{
    /// <summary>
    /// HP減少量の割合
    /// </summary>
    private const float DOWN_HP_RATIO = 0.25f;

    /// <summary>
    /// スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>(0, 5.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 6.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 7.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 8.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 9.0f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }

    /// <summary>
    /// バトルオブジェクトへダメージ(上の再生終了時に始める)
    /// </summary>
    protected override void Hit()
    {
        // The cost is a rounded quarter of max HP: 1000 gives 250, and 999 gives 249.75, which
        // rounds to 250.
        int damage = Mathf.RoundToInt(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp() * DOWN_HP_RATIO);
        GameInGameDataManager.PlayerHP(-damage, Color.red);
        // Damage still comes from tap strength inside base.Hit, so the HP spent does not change
        // it.
        base.Hit();
    }
}

/// <summary>
/// 所持金に応じるダメージ全体攻撃
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackMoney : GameSkillAllAttack
{
    /// <summary>
    /// 現在の所持金を保存用
    /// </summary>
    protected int currentMoney;

    /// <summary>
    /// スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        skillAmountList.Add(new SkillAmount<float>(0, 1.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 1.5f));
        skillAmountList.Add(new SkillAmount<float>(0, 2.0f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
    }

    /// <summary>
    /// 子クラススキル実行
    /// </summary>
    protected override void _OnRun()
    {
        // Money is read before the counter is zeroed, because Hit later bases damage on this saved
        // value.
        currentMoney = GameNGUIManager.GetMoneyCount();
        GameInGameDataManager.GetTempBattleStatus().AddMinusMoney(-currentMoney);

        UIDrawNumber uiMoney = GameNGUIManager.GetHeaderPanel().GetMoneyLabel().GetUIDrawNumber();

        // 所持金をアニメーション
        Sequence action = new Sequence(new SequenceParms().OnComplete(() =>
        {
            // Runs after about 0.9 seconds of tweens (0.2 + 0.5 + 0.2), so the base duration,
            // effect and attack start only once the counter shows 0.
            GameNGUIManager.SetMoneyCounter(0);
            base._OnRun();
        }));
        // In order, the steps scale the label up, count the displayed number down to 0, and then
        // scale it back.
        action.Append(HOTween.To(uiMoney.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(1.2f, 1.2f, 1f)).Ease(EaseType.EaseInBounce)));
        action.Append(HOTween.To(uiMoney, 0.5f, new TweenParms().Prop("_number", 0).Ease(EaseType.Linear)));
        action.Append(HOTween.To(uiMoney.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one)));
        action.Play();
    }

    /// <summary>
    /// バトルオブジェクトへダメージ
    /// </summary>
    protected override void Hit()
    {
        // Money times Amount, truncated; for example, 1234 × 1.5 gives 1851.
        int tempPoint = (int)(currentMoney * skillAmountList[AmountIndex].Amount);
        if (value1 > 0) tempPoint = (int)((float)currentMoney * value1); // セットされている場合はover_rideで取得した値のみを押しあげる。
        // Floored at 1, so an empty purse still deals 1. No combo ratio or sequence state change
        // happens in this override.
        tempPoint = Mathf.Max(tempPoint, 1);
        AttackDamage(tempPoint);
    }
}

/// <summary>
/// 障害物にアタックする全体攻撃
/// </summary>
public class GameSkillAllAttackObstacle : GameSkillAllAttack
{
    /// <summary>
    /// バトルオブジェクトへダメージ(上の再生終了時に始める)
    /// </summary>
    protected override void Hit()
    {
        int tempPlayerStrPoint = GameInGameDataManager.GetTapPlayerSTR();
        int tempPoint = AngryAttack(tempPlayerStrPoint * (int)skillAmountList[AmountIndex].Amount);
        if (value1 > 0) tempPoint = AngryAttack(tempPlayerStrPoint * (int)value1); // セットされている場合はover_rideで取得した値のみを押しあげる。
        tempPoint = (int)((float)tempPoint * GetAllAttackComboRatio());
        Debug.Log(InGameLogUtility.HimeSkill("AllHit playerStr: " + tempPlayerStrPoint + "  /Amount: " + (int)skillAmountList[AmountIndex].Amount + "  /damagePoint: " + tempPoint));

        // Objects of the three listed types that still have HP get SkillHit before AttackDamage,
        // which collects only monsters and the boss.
        foreach (GameBattleObjectBase bObj in GetBattleObjectController().BattleObjects)
        {
            if (bObj.GetTempBattlePlaceStatus().hp > 0)
            {
                if (bObj.BattleObjType == GameDefine.BattleObjType.OBSTACLE ||
                   bObj.BattleObjType == GameDefine.BattleObjType.RECOVER ||
                   bObj.BattleObjType == GameDefine.BattleObjType.TREASURE)
                {
                    bObj.SkillHit();
                }
            }
        }
        AttackDamage(tempPoint);
        GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0.0f);
    }
}

/// <summary>
/// 回復全体攻撃
/// </summary>
public class GameSkillAllAttackRecover : GameSkillAllAttack
{
    /// <summary>
    /// Recover Ratio List
    /// </summary>
    protected List<SkillAmount<float>> subAmountList;

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        base._OnInitialize();
    }

    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected virtual float GetRecoverAmount()
    {
        // A positive value2 overrides the default ratio of 0.2 of max HP.
        return (value2 > 0) ? value2 : 0.2f; // 回復量比率
    }

    /// <summary>
    /// バトルオブジェクトへダメージ(上の再生終了時に始める)
    /// </summary>
    protected override void Hit()
    {
        // The ratio is taken now, while max HP and current HP are read only when the delayed
        // action runs.
        var recoverRatio = GetRecoverAmount();
        Debug.LogWarning("@@@@@@@@@@@@ GetRecoverAmount:" + GetRecoverAmount());
        Debug.LogWarning("@@@@@@@@@@@@ GetRecoverAmount():" + GetRecoverAmount());
        Debug.LogWarning("@@@@@@@@@@@@ recoverRatio:" + recoverRatio);
        float delay = 0.5f;
        // The heal runs 0.5 seconds later while base.Hit below deals damage at once; for example,
        // 1000 max HP at 0.2 heals 200.
        Delayed.Execute(() =>
        {
            GameInGameDataManager.PlayerHP(Mathf.RoundToInt(GetMaxHP() * recoverRatio));
            GameNGUIManager.SetPlayerHP(GetHP(), GetMaxHP(), true);
            GameNGUIManager.SetPlayerHPDelay(0.0f);// 演出用設定(シリアスゲージ待ち時間)

            Vector3 effectStartPos = GameCommonReference.PlayerTransform.position;
            effectStartPos.y += 1.0f;
            // This local rare shadows the field, so the field that _OnResult uses to unload sound
            // stays untouched.
            const string rare = "C";
            string prefabName = "FxHeal_" + rare;
            GameCommonAnimation.GetEffectPool(prefabName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect(effectStartPos, 0f, 0.1f, 0f, 1);

            SoundManager.PlaySE("Game", "player_recover");
            // Quest data is saved after the heal has been applied and shown.
            DataManager.QuestGenericSave();
        },
        delay
        );
        base.Hit();
    }

    /// <summary>
    /// 姫のHPを返します。
    /// </summary>
    private int GetHP()
    {
        return GameInGameDataManager.GetPlayerData().GetPlayerHp();
    }

    /// <summary>
    /// 姫の最大HPを返します。
    /// </summary>
    private int GetMaxHP()
    {
        return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
    }
}

/// <summary>
/// 回復スキル[ダーク]
/// </summary>
public class GameSkillAllAttackRecoverDark : GameSkillAllAttackRecover
{
    /// <summary>
    /// Only the attribute changes here; the heal ratio keeps the parent's 0.2 default.
    /// </summary>
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.DARK; }

}

/// <summary>
/// スキル属性クラス「回復ダーク」
/// 単純に回復率が変わるだけなので 新規 GET の 姫には作らずに このクラスの Amount で 回復量比率を操作することにしました
/// </summary>
public class GameSkillAllAttackRecoverDark2nd : GameSkillAllAttackRecoverDark
{
    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected override float GetRecoverAmount()
    {
        // Doubles the default ratio to 0.4, so 800 max HP heals 320 unless value2 is positive.
        return (value2 > 0) ? value2 : 0.4f; // 回復量比率
    }
}

/// <summary>
/// 回復スキル[ファイヤ]
/// </summary>
public class GameSkillAllAttackRecoverFire : GameSkillAllAttackRecover
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.FIRE; }

}

/// <summary>
/// スキル属性クラス「回復ファイヤ」
/// </summary>
public class GameSkillAllAttackRecoverFire2nd : GameSkillAllAttackRecoverFire
{
    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected override float GetRecoverAmount()
    {
        return (value2 > 0) ? value2 : 0.4f; // 回復量比率
    }
}

/// <summary>
/// 回復スキル[ライト]
/// </summary>
public class GameSkillAllAttackRecoverLight : GameSkillAllAttackRecover
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.LIGHT; }
}

/// <summary>
/// Keeps LIGHT from its parent and only raises the default heal ratio to 0.4.
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在1姫にて使用中)")]
public class GameSkillAllAttackRecoverLight2nd : GameSkillAllAttackRecoverLight
{
    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected override float GetRecoverAmount()
    {
        return (value2 > 0) ? value2 : 0.4f; // 回復量比率
    }
}

/// <summary>
/// 回復スキル[ウォーター]
/// </summary>
public class GameSkillAllAttackRecoverWater : GameSkillAllAttackRecover
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.WATER; }
}

/// <summary>
/// Keeps WATER from its parent and only raises the default heal ratio to 0.4.
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在未使用)")]
public class GameSkillAllAttackRecoverWater2nd : GameSkillAllAttackRecoverWater
{
    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected override float GetRecoverAmount()
    {
        return (value2 > 0) ? value2 : 0.4f; // 回復量比率
    }
}

/// <summary>
/// 回復スキル[ウインド]
/// </summary>
public class GameSkillAllAttackRecoverWind : GameSkillAllAttackRecover
{
    protected override void AttributeInit() { attributeType = GameDefine.AttributeType.WIND; }
}

/// <summary>
/// Keeps WIND from its parent and only raises the default heal ratio to 0.4.
/// </summary>
[System.Obsolete("ver320リリース時にdeleteする(現在2姫にて使用中)")]
public class GameSkillAllAttackRecoverWind2nd : GameSkillAllAttackRecoverWind
{
    /// <summary>
    /// 自キャラ回復（全体攻撃後）
    /// </summary>
    protected override float GetRecoverAmount()
    {
        return (value2 > 0) ? value2 : 0.4f; // 回復量比率
    }
}
