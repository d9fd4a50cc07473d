/*
 * Runs a whole-field lightning attack that also paralyses every monster. _OnInitialize sets five
 * amount tiers, lowers turn by one and picks a prefab name from value1. _OnRun clears the target
 * container and calls AllAttack, which builds a HOTween Sequence: a wind-up pose, thunder effects
 * with sound and a background shake, then damage, palsy, effect cleanup and a save. PlayThunder
 * fills the effects list and the final callback empties it, so every spawned effect lives only
 * until the hit lands.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System;
using TalsaRa;

/// <summary>
/// 麻痺を追加する全体攻撃.
/// </summary>
public class GameSkillAllAttackThunder : GameSkillAllAttack
{
    /// <summary>
    /// 麻痺解除の確率.
    /// </summary>
    private const float PALSY_RELEASE_RATE = 0.5f;

    /// <summary>サンダーエフェクト(小).</summary>
    private const string THUNDER_S_ANIM = "FxKaminari_C_LIGHT";

    /// <summary>サンダーエフェクト(中).</summary>
    private const string THUNDER_M_ANIM = "FxKaminari_B_LIGHT";

    /// <summary>サンダーエフェクト(大).</summary>
    private const string THUNDER_L_ANIM = "FxKaminari_A_LIGHT";

    /// <summary>サンダーエフェクト(特大).</summary>
    private const string THUNDER_XL_ANIM = "fx_gigabreak";

    private GameObject effectObj;

    private static TweenDelegate.TweenCallback brq;

    /// <summary>
    /// Used both to play the wind-up pose and to measure its length, so the sequence waits exactly
    /// as long as the pose runs.
    /// </summary>
    private string READY_ANIM = "appeal_arms";

    [SerializeField]
    private Vector3 magicPos = new Vector3(0, -4, 5);

    /// <summary>
    /// Spawned thunder objects, kept until the hit callback stops and destroys them.
    /// </summary>
    private List <GameObject> effects = new List<GameObject>();

    /// <summary>
    /// 麻痺を付与します。
    /// </summary>
    private void AddPalsy()
    {
        // An empty monster list applies no status at all.
        List<GameBattleObjectBase> monsterList = GameBattleObjectUtility.GetMonsterList();
        int listCount = monsterList.Count;

        for (int i = 0; i < listCount; i++)
        {
            GameBattleObjectBase bObj = monsterList[i];

            Debug.Log("<color=green>turn</color> "+ turn);
            // Passes the already-decremented turn as the duration, a fixed 0.5 release rate,
            // value2 as persistence and a 0.01 activation rate.
            MonoBehaviourExtendSingleton<GameStatusController>.Instance.ExecuteStatus(
                bObj.gameObject
                , GameDefine.AbilityType.Palsy                      //  状態異常指定.
                , GameStatusController.TargetEnum.Enemy             //  バフの対象を敵ユニット.
                , bObj                                              //  バトルオブジェクト.
                , GameNGUIManager.GetPrincessCount()                //  パーティ内の姫枚数.
                , turn                                      //  持続ターン数.
                , 0f, 0f                                            //  追加、時間アビ用.
                , 0.5f                                              //  解除率.
                , 0                                                 //  スコア.
                , value2                                            //  持続.
                , 0.01f                                            //  発動率.
                );
        }
    }

    /// <summary>
    /// スキルデータインスタンス初期化
    /// </summary>
    protected override void _OnInitialize()
    {
        Debug.Log(InGameLogUtility.HimeSkill("GameSkillAllAttackPalsy._OnInitialize"));

        //  Skill_DetailデータのAmountをAdd.
        skillAmountList = new List<SkillAmount<float>>();
        // Five tiers with amounts 1 to 5, so MaxCapacity becomes 5.
        skillAmountList.Add(new SkillAmount<float>(0, 1.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 2.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 3.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 4.0f));
        skillAmountList.Add(new SkillAmount<float>(0, 5.0f));

        MaxCapacity = skillAmountList.Count;

        //  スキルコストエリアにスキルを登録.
        DisableSkillInit();
        // Runs after DisableSkillInit, and each call lowers turn again, e.g. turn 3 becomes 2
        // before AddPalsy uses it.
        turn = turn - 1;

        // Tier choice by value1: 6 or more gives XL, 5 up to 6 gives L, 4 up to 5 gives M,
        // anything lower gives S; value1 4.5 picks THUNDER_M_ANIM.
        if (value1>=6.0f)
        {
            this.prefabName = THUNDER_XL_ANIM;
        }
        else if (value1>= 5.0f)
        {
            this.prefabName = THUNDER_L_ANIM;
        }
        else if (value1 >= 4.0f)
        {
            this.prefabName = THUNDER_M_ANIM;
        }
        else
        {
            this.prefabName = THUNDER_S_ANIM;
        }
    }

    /// <summary>
    /// 発動
    /// </summary>
    protected override void _OnRun()
    {
        Debug.Log(InGameLogUtility.HimeSkill(this.SkillType + "_OnRun  isContinue:" + GameCommonStatus.IsContinue));
        // A fresh container per run keeps targets from a previous activation out of this one.
        objContainer = new List<GameBattleObjectBase>(); // 毎回初期化

        AllAttack();

        // Enemy parameters stay hidden during the animation and come back through SetActive in the
        // final callback.
        GameNGUIManager.GetEnemyParameterUIController().SetDisable();
        GameCommonReference.BattleObjectController.HideEnemyIcon();
    }

    /// <summary>
    /// 全体攻撃
    /// </summary>
    protected override void AllAttack()
    {
        this.AttributeInit();

        // The callback reassigns this captured variable, and the delayed sound playback reads the
        // new value.
        string seName = "A";

        rare = "A";
        // The LIGHT attribute color becomes part of the sound name, giving "skill_all_hit_A_" plus
        // that color.
        color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

        float motionLength = GameCommonAnimation.GetPlayerAnimationTime(this.READY_ANIM);

        //  All系スキル攻撃パターン登録.
        GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

        // Once the whole sequence completes, PlayerAngle is called twice with the 0.1 time, first
        // with a 360-degree X rotation, then with zero rotation.
        Sequence seq = new Sequence(new SequenceParms().OnComplete(() =>
        {
            float time = 0.1f;
            GameCommonAnimation.PlayerAngle(new Vector3(360.0f, 0.0f, 0.0f), time, 0f);
            GameCommonAnimation.PlayerAngle(Vector3.zero, 0.0f, time);
        }));

        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            Debug.Log(InGameLogUtility.HimeSkill(1));
            GameCommonAnimation.PlayerAnimation(this.READY_ANIM, true);
        });
        // The effect callback starts 0.5 + motionLength + 0.5 seconds into the sequence.
        seq.AppendInterval(motionLength);
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            Debug.Log(InGameLogUtility.HimeSkill(2));
            // Every tier plays two strikes 1.0s apart: 6+ plays M then XL, 5+ plays S then L, and
            // lower values play S then M. This pairing is separate from the prefabName chosen in
            // _OnInitialize.
            if (value1 >= 6.0f)
            {
                PlayThunder(THUNDER_M_ANIM);
                //  THUNDER_XL_ANIM
                Delayed.Execute(() =>
                {
                    PlayThunder(THUNDER_XL_ANIM);
                },
                    1.0f
                );
            }
            else if (value1 >= 5.0f)
            {
                PlayThunder(THUNDER_S_ANIM);
                //  THUNDER_L_ANIM
                Delayed.Execute(() =>
                {
                    PlayThunder(THUNDER_L_ANIM);
                },
                    1.0f
                );
            }
            else if (value1 >= 4.0f)
            {
                PlayThunder(THUNDER_S_ANIM);
                //  THUNDER_M_ANIM
                Delayed.Execute(() =>
                {
                    PlayThunder(THUNDER_M_ANIM);
                },
                    1.0f
                );
            }
            else
            {
                PlayThunder(THUNDER_S_ANIM);
                Delayed.Execute(() =>
                {
                    PlayThunder(THUNDER_M_ANIM);
                },
                    1.0f
                );
            }
            seName = "skill_all_hit_" + rare + "_" + color;
            SoundManager.LoadSEGroup("Game_" + seName);
            // The group is loaded first and played 0.2s later.
            Delayed.Execute(() =>
            {
                SoundManager.PlaySE("Game_" + seName, seName);
            },
                0.2f
            );

            // Six shake strengths falling from 0.5 to 0.05 make the shake decay.
            List<float> powerList = new List<float>(6);
            powerList.Add(0.5f);
            powerList.Add(0.4f);
            powerList.Add(0.3f);
            powerList.Add(0.2f);
            powerList.Add(0.1f);
            powerList.Add(0.05f);

            GameCommonAnimation.ShakeBackgroundLoop(powerList, 0);


        });//エフェクト+音再生。

        // The XL tier waits 3.0s before the hit, and every other tier waits 2.5s, both counted
        // from the start of the strikes. The second strike always spawns 1.0s in.
        if (value1>=6.0f)
        {
            seq.AppendInterval(3.0f);
        }
        else
        {
            seq.AppendInterval(2.5f);
        }
        seq.AppendCallback(() =>
        {
            Debug.Log(InGameLogUtility.HimeSkill(3));
            GameNGUIManager.GetEnemyParameterUIController().SetActive();
            // Damage comes first, then labels refresh, then palsy is applied to the surviving
            // monster list.
            Hit(); //バトルオブジェクトへダメージ
            GameNGUIManager.RefreshAllSTRLabel();
            AddPalsy();
            foreach (var item in effects)
            {
                // Particles stop before the object is destroyed, and the list is cleared
                // afterwards so it holds no destroyed references.
                item.particleSystem.Stop();
                UnityEngine.Object.Destroy(item);
            }
            effects.Clear();
            
            GameCommonAnimation.PlayerAnimation("appeal", true);
            // Saving last stores the state after both damage and palsy.
            DataManager.QuestGenericSave(); //スキルを使用したタイミングで自動保存
        });
        seq.Play();
    }

    /// <summary>
    /// サンダー演出
    /// </summary>
    /// <param name="anim">エフェクトのパス.</param>
    private void PlayThunder(string anim)
    {
        // The prefab path joins the FX root, the stage path and the effect name. The cast gives
        // null if the loaded asset is not a GameObject.
        GameObject effectObj = Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + anim) as GameObject;
        // The effect is spawned under the player's child transform at (0, 0, 5) with this object's
        // rotation.
        GameObject obj = InGameUtility.InstantiateAddChild(GameCommonReference.PlayerChildTransform.gameObject, effectObj, new Vector3(0f, 0f, 5.0f), this.transform.rotation);

        // 破棄前提に
        effects.Add(obj);
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void OnUpdate()
    {
        // The base update runs before the key check.
        base.OnUpdate();	//	基底アップデート.

        if (Input.GetKeyDown(KeyCode.E))
        {
            TestAnimation();
        }
    }

    /// <summary>
    /// テストアニメーション.
    /// </summary>
    private void TestAnimation()
    {
    }

}
