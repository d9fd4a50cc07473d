/*
 * Runs a full-field attack skill and provides the pipeline its subclasses override. _OnRun clears
 * the target list, sets the duration and calls AllAttack, which fixes the attribute, picks an
 * effect rank and colour, plays the effect and sound, starts PlayingCheck and shakes the
 * background. PlayingCheck waits for the particles to stop. Hit then computes damage from tap
 * strength, the level Amount or value1, and the combo ratio, and AttackDamage applies it to live
 * visible monsters and the boss. _OnResult unloads the sound group named from the rare and color
 * fields that GetEffectAndPlaySE set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalsaRa;
using Holoville.HOTween;

/// <summary>
/// 全体攻撃スキル
/// </summary>
public class GameSkillAllAttack : GameSkillAttackBase
{
    /// <summary>
    /// オブジェクトコンテナ
    /// </summary>
    protected List<GameBattleObjectBase> objContainer;

    /// <summary>
    /// 属性タイプ
    /// </summary>
    protected GameDefine.AttributeType attributeType;

    /// <summary>
    /// レア度
    /// </summary>
    protected string rare = string.Empty;

    /// <summary>
    /// 属性色
    /// </summary>
    protected string color = string.Empty;

    /// <summary>
    /// プレファブ名
    /// </summary>
    protected string prefabName = string.Empty;

    /// <summary>
    /// OnUpdate
    /// </summary>
    protected override void OnUpdate() { }

    /// <summary>
    /// アトリビュート初期化
    /// </summary>
    protected virtual void AttributeInit()
    {
        // By default the princess's own attribute is used; the attribute subclasses replace this
        // with a fixed value.
        attributeType = princessAttribute;
    }

    /// <summary>
    /// スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {

        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        // Amount values 1 to 9 serve as strength multipliers in Hit and as the rank source in
        // GetEffectAndPlaySE.
        skillAmountList.Add(new SkillAmount<float>(0, 1.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 2.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 3.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 4.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 5.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 6.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 7.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 8.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 9.0f));

        MaxCapacity = skillAmountList.Count;
    }

    /// <summary>
    /// 子クラススキル実行
    /// </summary>
    protected override void _OnRun()
    {
        Debug.Log(InGameLogUtility.HimeSkill("AllAttack_OnRun  turn:" + turn + " value1:" + value1 + " value2:" + value2 + " value3:" + value3));
        objContainer = new List<GameBattleObjectBase>(); // 毎回初期化
        // A positive turn overrides the table; for example, turn 3 gives a duration of 3
        // regardless of AmountIndex.
        if (turn > 0)
        {
            SetTempSkillDuration(turn);
        }
        else
        {
            SetTempSkillDuration(skillAmountList[AmountIndex].Count);
        }
        AllAttack();

        // The enemy parameter UI stays hidden during the effect and is shown again by PlayingCheck
        // just before Hit.
        GameNGUIManager.GetEnemyParameterUIController().SetDisable();
        GameCommonReference.BattleObjectController.HideEnemyIcon();
    }

    /// <summary>
    /// 処理なし
    /// </summary>
    protected override void _OnShot() { }

    /// <summary>
    /// 処理なし
    /// </summary>
    protected override void _OnShotComp() { }


    /// <summary>
    /// 効果終わった時
    /// </summary>
    protected override void _OnResult()
    {
        // Rebuilt from the same fields used in GetEffectAndPlaySE, so the group unloaded here is
        // the one loaded there.
        string seName = "skill_all_hit_" + rare + "_" + color;
        SoundManager.UnLoadSEGroup("Game_" + seName);

        isRun = false;
    }


    /// <summary>
    /// 処理なし
    /// </summary>
    protected override void _OnDamaged() { }

    /// <summary>
    /// 全体攻撃(エフェクト読み込み再生→バトルオブジェクトへダメージ)
    /// (他のスキルでもオーバーライドして使ってるから、privateにしない。)
    /// </summary>
    protected virtual void AllAttack()
    {
        // Must run before GetEffectAndPlaySE, which derives the colour and prefab name from
        // attributeType.
        AttributeInit();
        Debug.Log(InGameLogUtility.HimeSkill("attributeType: " + attributeType + " /princessRarelity: " + princessRarelity + " /index: " + AmountIndex));
        GameEffectObjectBase effect = GetEffectAndPlaySE();

        //  All系スキル攻撃パターン登録.
        GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

        // Started by name so that PlayingCheck can stop itself with StopCoroutine using the same
        // string.
        StartCoroutine("PlayingCheck", effect);

        List<float> powerList = new List<float>(3);
        powerList.Add(0.3f);
        powerList.Add(0.2f);
        powerList.Add(0.1f);

        GameCommonAnimation.ShakeBackgroundLoop(powerList, 0);
    }

    /// <summary>
    /// エフェクトを取得して再生し、SEを鳴らす
    /// </summary>
    /// <returns></returns>
    protected virtual GameEffectObjectBase GetEffectAndPlaySE()
    {
        rare = "C";
        int amount = Mathf.Max(0, (int)value1);
        // The rank comes from the larger of value1 (clamped to at least 0) and the level Amount,
        // both truncated to int. Amount 2 gives B, Amount 5 falls to the default and gives A, and
        // 0 or 1 gives C.
        int rareCount = Mathf.Max(amount, (int)skillAmountList[AmountIndex].Amount);

        switch (rareCount)
        {
            case 0:
            case 1:
                rare = "C";
                break;
            case 2:
                rare = "B";
                break;
            case 3:
            case 4:
            default:
                rare = "A";
                break;
        }
        color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(attributeType);
        prefabName = "FxAllHit_" + rare + "_" + color;

        Debug.Log(InGameLogUtility.HimeSkill(color + " Attribute: " + attributeType + " / " + prefabName + "  /rare: " + rare));

        GameEffectObjectBase effect = GameCommonAnimation.GetEffectPool(prefabName, GameCommonReference.FxStagePath).PlayEffect();
        Vector3 pos = effect.transform.localPosition;
        pos.y = 6.0f;
        effect.transform.localPosition = pos;

        // SE
        string seName = "skill_all_hit_" + rare + "_" + color;
        // The group is loaded first, and the sound plays 0.1 seconds later through
        // Delayed.Execute.
        SoundManager.LoadSEGroup("Game_" + seName);
        Delayed.Execute(() =>
        {
            SoundManager.PlaySE("Game_" + seName, seName);
        },
        0.1f);

        return effect;
    }

    /// <summary>
    /// エフェクトが再生し終えたか判定
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator PlayingCheck(GameEffectObjectBase effect)
    {
        Debug.Log(InGameLogUtility.HimeSkill("effect: " + effect));
        bool isChecking = true;

        while (isChecking)
        {
            // Yields before the first check, so the particle state is read at least one frame
            // after the effect starts.
            yield return 0;
            if (effect.particleSystem.isPlaying == false)
            {
                GameNGUIManager.GetEnemyParameterUIController().SetActive();
                // Runs once, because isChecking becomes false and the loop ends.
                Hit();
                GameNGUIManager.RefreshAllSTRLabel();
                isChecking = false;
                StopCoroutine("PlayingCheck");
            }
        }
    }

    /// <summary>
    /// 全体攻撃のコンボ加算値を登録
    /// </summary>
    protected virtual float GetAllAttackComboRatio()
    {
        float ratio = 1.0f;

        // スキルレベルが0の場合はコンボしない
        if (GameCommonStatus.AllAttackComboLv > 0)
        {
            List<float> ratioList = GameInGameDataManager.GetInGameDataRatio().GetAllAttackComboRatioList(GameCommonStatus.AllAttackComboLv);

            // 加算.
            int comboCount = GameInGameDataManager.GetTempQuestStatus().GetAllAttackComboCount() > 4 ? 4 : GameInGameDataManager.GetTempQuestStatus().GetAllAttackComboCount();
            ratio = ratioList[comboCount];
        }
        // The counter rises after it is read, even at level 0, so an all-attack made while the
        // count is 0 reads index 0.
        GameInGameDataManager.GetTempQuestStatus().AddAllAttackComboCount();
        return ratio;
    }


    /// <summary>
    /// バトルオブジェクトへダメージ(上の再生終了時に始める)
    /// </summary>
    protected virtual void Hit()
    {
        int tempPlayerStrPoint = GameInGameDataManager.GetTapPlayerSTR();
        // Amount is truncated to int before multiplying. Strength 100 with Amount 3 gives 300, and
        // a combo ratio of 1.2 then makes it 360.
        int tempPoint = AngryAttack(tempPlayerStrPoint * (int)skillAmountList[AmountIndex].Amount);
        // A positive value1 replaces the table product entirely.
        if (value1 > 0) tempPoint = AngryAttack(tempPlayerStrPoint * (int)value1); // セットされている場合はover_rideで取得した値のみを押しあげる。
        tempPoint = (int)((float)tempPoint * GetAllAttackComboRatio());
        Debug.Log(InGameLogUtility.HimeSkill("AllHit playerStr: " + tempPlayerStrPoint + "  /Amount: " + (int)skillAmountList[AmountIndex].Amount
                            + "  /damagePoint: " + tempPoint));
        AttackDamage(tempPoint);
        GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0.0f);
    }


    /// <summary>
    /// バトルオブジェクトへのダメージ（スキルデータに移動するかも）
    /// </summary>
    /// <param name="damagePoint"></param>
    protected void AttackDamage(int damagePoint)
    {
        foreach (GameBattleObjectBase bObj in GetBattleObjectController().BattleObjects)
        {
            // Collects only monsters that have HP left and are not hidden.
            if (bObj.GetTempBattlePlaceStatus().hp > 0 && bObj.IsMonster() == true && bObj.IsHidden == false)
            {
                objContainer.Add(bObj);
            }
        }

        // The boss is added separately. If it blocks all-attacks, it plays a miss swing and is not
        // added.
        if (GetBattleObjectController().BossObject != null)
        {
            if (GetBattleObjectController().BossObject.GetTempBattlePlaceStatus().isDisableAllAttack)
            {// ボスが全体攻撃無効状態だったら、鎖攻撃ミス演出をしておく
                GetBattleObjectController().BossObject.ShowAttackMissSwing();
            }
            else
            {
                objContainer.Add(GetBattleObjectController().BossObject);//  ボス存在した場合はボスもモンスター扱い
            }
        }

        foreach (GameBattleObjectBase bObj in objContainer)
        {
            if (bObj == null)
            {
                Debug.LogError("AllAttack Object is Null!");
                continue;
            }

            // Targets whose SkillResistAllAttack has noDamage go through NoDamage; every other
            // target takes the full damage.
            SkillResistAllAttack allAttackResist = bObj.GetComponent<SkillResistAllAttack>();
            if (allAttackResist != null)
            {
                if (allAttackResist.noDamage)
                {
                    NoDamage(bObj);
                }
                else
                {
                    Damage(bObj, damagePoint);
                }
            }
            else
            {
                Damage(bObj, damagePoint);
            }
        }
    }


    /// <summary>
    /// ヒット対象攻撃属性取得（スキルデータ登録）
    /// </summary>
    /// <param name="bObj"></param>
    /// <param name="damage"></param>
    protected virtual void Damage(GameBattleObjectBase bObj, int damage)
    {
        bObj.Hit(damage, attributeType, princessRarelity, false);
    }

    /// <summary>
    /// No Damage
    /// </summary>
    /// <param name="bObj"></param>
    protected virtual void NoDamage(GameBattleObjectBase bObj)
    {
        // The flag is set before the zero-damage Hit call, whose last argument is true here and
        // false in Damage.
        bObj.FixedDamageHit = true;
        bObj.Hit(0, attributeType, princessRarelity, true);
    }

    /// <summary>
    /// 怒り属性補正
    /// </summary>
    /// <param name="attackPoint"></param>
    /// <returns></returns>
    protected virtual int AngryAttack(int attackPoint)
    {
        // An identity hook; Hit passes both the table product and the value1 product through it so
        // that subclasses can adjust them.
        return attackPoint;
    }
}
