/*
 * Runs one boss enemy from creation to reward drop. Generate leaves the boss hidden and shrunk.
 * ActionDisplay either plays the entrance (background shake, then a scale-up and appeal after 1.3
 * s) or, after a continue, restores the saved state through a coroutine. The action overrides
 * handle idle, damage, death and hit effects. ActionDamage, ActionDeath and LastHitSequence write
 * hitEffectRare and hitEffectColor, and HitEffect later reads them to build an effect name. On
 * defeat, HitObjectToStrike sinks the boss and, after a delay, runs FxDropObject, which picks one
 * drop routine from the treasure and visual type, moves the quest camera, and times the drop with
 * CalcDropWaitTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// ゲームのボス用バトルオブジェクト(親)クラス
/// 2014.03.12
/// </summary>
public class GameBattleObjectBoss : GameBattleObjectEnemy
{
    /// <summary>
    /// Animation on the child body that Generate finds; the idle, dead and appeal stop calls use
    /// it, while AppealPlay starts its clips through enemyAnim.
    /// </summary>
    private UnityEngine.Animation targetAnim;
    // スキルが発動するか
    private bool isBossSkill;
    // 強化状態かどうか
    private bool isEnhancedEffect;
    // 強化状態のパーティクル
    private GameObject enhancedEffectObj;
    // エネミー出現時のアピール時間(硬直時間)
    private float appearWatiTime;
    //=================================================
    // 追加 2014.12.19

    // エネミーのHitエフェクトレア
    private string hitEffectRare = string.Empty;
    // エネミーのHitエフェクト色
    private string hitEffectColor = string.Empty;
    // エネミーのHitエフェクトサイズ
    private string hitEffectSize = "L";
    //=================================================

    //=================================================
    // 追加 2015.02.20

    /// <summary>
    /// エネミーを強化状態に変更する
    /// state:true 強化状態にする state:false 強化状態を解除する
    /// </summary>
    /// <param name="isFlag"></param>
    public void SetEnhancedEffect(bool isFlag)
    {
        // The particle object is built only on the first enable and reused on later enables by
        // reactivating it and replaying its particle system.
        if (isFlag)
        {
            // The same type string picks both the prefab name and the sound cue sheet, so both
            // must exist under matching names.
            string type = "DARK";

            string fxName = "FxBossPowerObject_" + type;
            // On the first call the prefab is loaded from the stage effect path and attached as a
            // child at the boss's world position.
            if (enhancedEffectObj == null)
            {
                //=================================================
                // 修正 2014.12.11
                // リソースを画像からデータ込に変更
                var effectObj = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + fxName);
                enhancedEffectObj = InGameUtility.InstantiateAddChild(gameObject, effectObj, transform.position, Quaternion.identity);
                //=================================================
            }
            else
            {
                enhancedEffectObj.SetActive(true);
                enhancedEffectObj.particleSystem.Play();
            }

            // 強化状態は10ターン継続
            if (GetTempBattlePlaceStatus().extraParam < 10)
            {
                // Adds 10 only when the counter is below 10, so 3 becomes 13 while 12 stays 12;
                // enabling again at 10 or more adds nothing.
                GetBattleObjectData().BattlePlaceStatus.extraParam += 10;
            }

            string seCueSheetName = "skill_all_hit_A_" + type;
            SoundManager.PlaySE("Game_" + seCueSheetName, seCueSheetName, false);
        }
        else
        {
            // Disabling before any enable finds no object and only clears the flag below.
            if (enhancedEffectObj != null)
            {
                enhancedEffectObj.particleSystem.Stop();
                enhancedEffectObj.SetActive(false);
            }
        }

        // 強化状態のフラグをセットする
        isEnhancedEffect = isFlag;
    }
    /// <summary>
    /// エネミーの強化状態をチェックする
    /// true:強化状態 false:強化状態解除
    /// </summary>
    public bool IsEnhancedEffect()
    {
        return isEnhancedEffect;
    }
    //=================================================

    public override void SetPenetration(bool isPenetration)
    {
    }

    /// <summary>
    /// Creates the boss parameter UI on the first call and caches it in paramUI; every later caller
    /// gets the same instance.
    /// </summary>
    protected override GameEnemyParameterUI GetParamUI()
    {
        if (paramUI == null)
        {
            paramUI = GameNGUIManager.CreateEnemyParameterUI(this, "EnemyBossParameter", true);
        }
        return paramUI;
    }

    protected override void InitMeter()
    {
        // Without a UI there is nothing to place or animate, so the meter setup is skipped
        // entirely.
        if(GetParamUI()==null)
        {
            return;
        }


        // ボスは右に出す(メーターだけ右に寄せる) INN_BAR_HP   INN_ENE_IMG_MML_ICON
        GetParamUI().transform.localPosition = new Vector3(193, -137, 0);

        // Turn display is refreshed before the scale-in starts, so the meter shows current values
        // when it appears.
        TurnDisplayUpdate();

        // Not Flipper
        GetParamUI().transform.localScale = Vector3.one * 0.001f;
        // The meter grows from 0.001 to full size over 0.5 s after a 1.5 s delay, with an
        // overshoot ease, so it pops in after the entrance has started.
        HOTween.To(GetParamUI().transform, 0.5f, new TweenParms().Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).Delay(1.5f));
    }

    public override void AdjustMeter()
    {
    }

    /// <summary>
    /// Order matters here: the body and its animation are resolved, and the spawn position is
    /// saved, before base.Generate and the following steps use the object.
    /// </summary>
    public override void Generate(GameBattleObjectData data)
    {
        // The animated body is the child whose name equals this object's own name.
        target = transform.FindChild(transform.name);
        targetAnim = target.GetComponent<Animation>();
        
        
        // defaultPosition is the resting spot. ActionNormal tweens back to it, and the death sink
        // and every drop routine compute positions from it.
        defaultPosition = transform.localPosition;

        base.Generate(data);

        InGameUtility.Follow(target);

        ItemType();

        // Counts as a skill boss when either an active random skill or a passive skill is present;
        // only then is the appeal wait read from the reaction container's text duration.
        isBossSkill = GetTempBattlePlaceStatus().GetActiveRandomSkill() != null || GetTempBattlePlaceStatus().GetPassiveSkill() != null;
        if (isBossSkill)
        {
            appearWatiTime = GameNGUIManager.GetReactionObjectContainer().BossSkillTextAppearDurationTime();
        }

        // Scale 0.001 and inactive keep the boss invisible until ActionDisplay; its delayed
        // callback restores full scale.
        ColliderIsTrigger = false;
        transform.localScale = Vector3.one * 0.001f;
        isEnhancedEffect = false;
        // 出現まで非表示にしておく
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the boss when its turn to appear comes. An escaped boss stays inactive with its
    /// collider off, and a continued game skips the entrance and restores state instead.
    /// </summary>
    protected override void ActionDisplay()
    {
        if (GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
        {
            ColliderEnable = false;
            return;
        }
        this.gameObject.SetActive(true);

        if (GameCommonStatus.IsContinue)
        {
            // Continue starts a coroutine, so the restore finishes a frame or two after this
            // return.
            Continue();
            InGameUtility.Follow(target);
            return;
        }

        GameCommonAnimation.BossBackground(1.5f);
        // エネミーが揺れる処理。
        List<float> shakeTime = new List<float>();
        shakeTime.Add(0.1f);
        shakeTime.Add(0.05f);
        shakeTime.Add(0.025f);
        shakeTime.Add(0.3f);
        GameCommonAnimation.ShakeBackgroundLoop(shakeTime, 0);
        SoundManager.PlaySE("Game", "boss_appeal");

        GameBattleObjectController.EnemyAppealType appealType = GameBattleObjectController.EnemyAppealType.APPEAL;
        Animation anim = target.GetComponent<Animation>();
        // The Animation indexer returns null for a missing clip, so bosses without an "appearance"
        // clip fall back to the plain appeal.
        if (anim["appearance"] != null)
        {
            appealType = GameBattleObjectController.EnemyAppealType.APPEARANCE;
        }

        // 出現した時に敵のパラメータを登録
        InitParamUI();

        // The scale jump and appeal wait 1.3 s so they land inside the 1.5 s boss background
        // effect started above.
        Delayed.Execute(() =>
        {
            transform.localScale = Vector3.one;
            OnAppeal(appealType);
        }, 1.3f);
    }

    // ボス状態のため必要なさそう
    protected override void Appearance(Action callback)
    {
        // Bosses have no separate appearance step, so the callback runs at once and callers
        // continue immediately.
        callback();
    }

    /// <summary>
    /// Stays zero unless Generate found a boss skill and set it from the skill text duration.
    /// </summary>
    public float GetAppearWaitTime()
    {
        return appearWatiTime;
    }

    /// <summary>
    /// Returns the boss to idle: restarts the idle loop, shows any charge or guard pose, refreshes
    /// HP, eases back to defaultPosition over 0.25 s, and resumes the idle attack turn.
    /// </summary>
    protected override void ActionNormal()
    {
        // そもそも止まっていたら動かさない
        if (isStop)
        {
            return;
        }

        IdlePlay();
        SkillIdlePlay();
        HPDisplayUpdate();

        HOTween.To(transform, 0.25f
                , new TweenParms()
                .Prop("localPosition", defaultPosition)
                .Ease(EaseType.EaseOutSine)
            );

        IdleAttackTurn();
    }

    protected override void ActionAttack()
    {
    }

    public override void ActionAttackCompFunc()
    {
    }

    /// <summary>
    /// The rarity and colour strings are refreshed from the current princess before DamageEffects,
    /// because HitEffect builds its effect name from them.
    /// </summary>
    protected override void ActionDamage()
    {
        hitEffectRare = GameInGameDataManager.GetInGameChecker().GetRarelityConvertString(princessRarelity);
        hitEffectColor = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(princessAttribute);

        DamageEffects();
    }

    /// <summary>
    /// Same string refresh as damage, after the meter is cleared, so the death hit uses the current
    /// princess's rarity and colour.
    /// </summary>
    protected override void ActionDeath()
    {
        Debug.LogWarning("Boss ActionDeath");
        MeterClear();
        
        hitEffectRare = GameInGameDataManager.GetInGameChecker().GetRarelityConvertString(princessRarelity);
        hitEffectColor = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(princessAttribute);
        
        // ヒットエフェクト呼び出し
        DamageEffects();
    }

    /// <summary>
    /// アクティブスキル(攻撃処理)
    /// </summary>
    public int ActiveSkill()
    {
        // Returns the attack duration in seconds, or 0 when abilities are stopped or the boss is
        // not attacking.
        if (IsStopAbility())
        {
            return 0;
        }

        int totalTime = 0;
        if (IsAttack)
        {
            // 自身のターン回数を足す
            GetBattleObjectController().BossTurnOkawari();
            // The extra boss turn is registered before the skill runs; the returned time drives
            // the switch below.
            totalTime = GetSkillController().ActionAttackExe();
        }

        if (totalTime > 0)
        {
            // The ATTACK pattern is entered only when a skill actually takes time, so a
            // zero-length result leaves the current pattern alone.
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.ATTACK);
        }
        return totalTime;
    }

    /// <summary>
    /// パッシブスキル(エネミー側)(サポートスキル)
    /// </summary>
    public override int PassiveSkill(bool isFirst = false)
    {
        // Only the object the checker recognises as the boss runs passive skills; any other object
        // returns 0 at once.
        if (!GameInGameDataManager.GetInGameChecker().IsBossObject(this))
        {
            return 0;
        }

        if (IsStopAbility())
        {
            return 0;
        }

        // Each skill gets a 1.7 s slot; the camera return below waits 1.7 × skill count.
        float oneActionTime = 1.7f;
        float nextTurnTime = 0.0f;

        int totalTime = 0;
        
        // 通常撃破　または途中でアプリを閉じた時の動作
        if (GameCommonStatus.LocalThrowCount <= 0 && enemySkillController.GetCurrentPassiveList() != null && enemySkillController.GetCurrentPassiveList().Count > 0)
        {
            Debug.Log("途中でアプリを終了させた時");
            foreach (var eSkill in enemySkillController.GetCurrentPassiveList())
            {
                if (!eSkill.EnemySkillData.IsRun)
                {
                    // totalTime doubles as the skill's ordinal here. For example, the third unrun
                    // skill fires at 1.7 × 3 = 5.1 s.
                    totalTime++;
                    var skillName = eSkill.EnemySkillData.SkillName;

                    //=================================================
                    // 修正 2015.03.19
                    // ダメージを表示するターン数を加算する
                    nextTurnTime = oneActionTime * totalTime;
                    // ヒットストップ処理
                    var runSkill = eSkill;
                    // The loop variable is copied into runSkill so each callback marks its own
                    // skill as run, not the last one iterated.
                    eSkill.AttackExecute(nextTurnTime, skillName, () => runSkill.EnemySkillData.SetRunFlag(true));
                    //=================================================
                }
            }
        }
        // 通常の攻撃演出
        else
        {
            // In the normal path the controller reports the skill count, and the same wait is
            // stored in delayTime, which the drop routines also pass to PlayEffect.
            totalTime = enemySkillController.PassiveSkillExe(isFirst);
            nextTurnTime = oneActionTime * totalTime;
            delayTime = nextTurnTime;
        }
        // Skills are already scheduled at this point; a hidden boss only reports no wait and skips
        // the camera.
        if (IsHidden)
        {
            return 0;
        }
        //=================================================
        // 修正 2015.03.20
        // クエストクリアをボス攻撃リザルトの直後にしているため、
        // ForgroundCameraをスキップしている
        if (totalTime > 0)
        {
            // The camera zooms to BOSS_DAMAGE in 0.5 s, then returns to PLAYER_TURN so that it
            // finishes at nextTurnTime. With 2 skills that is 3.4 s, so the return starts after a
            // 2.9 s delay.
            float duration = 0.5f;
            GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseOutCubic);
            GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.BOSS_DAMAGE, duration, 0f,
                () =>
                {
                    GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseInOutQuart);
                    GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, duration, nextTurnTime - duration,
                        () =>
                        {
                            // 使用済みのリストをクリアして、再度利用できるようにしておく
                            if (enemySkillController.GetCurrentPassiveList() != null)
                            {
                                // The queued passive list is emptied only after the camera is
                                // back, so the replay branch above will not repeat these skills.
                                enemySkillController.GetCurrentPassiveList().Clear();
                            }
                        }
                      );
                }
              );
        }
        //=================================================
        return totalTime;
    }

    /// <summary>
    /// 毎ターン行われるエネミーのスキル処理
    /// </summary>
    public float EveryTurnSkill()
    {
        // Returns the duration of the per-turn skill, or 0 when abilities are stopped.
        float totalTime = 0;
        if (IsStopAbility())
        {
            return totalTime;
        }

        // ダメージを与えた後は毎ターンスキルは行われない
        switch (GameCommonStatus.AttackPattern)
        {
            // A slash hit or all hit this turn suppresses the per-turn skill, and 0 is returned.
            case GameCommonStatus.GameAttackPattern.SLASH_HIT:
            case GameCommonStatus.GameAttackPattern.ALL_HIT:
                break;
            default :
                totalTime = enemySkillController.EveryTurnSkillExe();
                break;
        }

        return totalTime;
    }

    /// <summary>
    /// Spawns one pooled hit effect near the boss and shakes the body, then eases it back to its
    /// local origin.
    /// </summary>
    protected override void HitEffect()
    {
        Vector3 pos = transform.position;
        
        // Normal hits scatter 3–5 units up and ±4 sideways so repeated hits don't stack on one
        // spot.
        pos.y += UnityEngine.Random.Range(3f, 5f);
        pos.x += UnityEngine.Random.Range(-4f, 4f);
        
        // A critical hit overwrites hitEffectRare with "Critical" and uses a fixed point 2 units
        // up. The string stays that way until ActionDamage, ActionDeath or LastHitSequence
        // rewrites it.
        if (isCritical)
        {
            hitEffectRare = "Critical";
            pos = transform.position;
            pos.y += 2f;
        }
        // Pulls the effect 7 units toward negative z, in front of the model.
        pos.z = pos.z - 7f;

        string hitEffectSizeTemp = hitEffectSize;
        // Uses size "M" when defence is at least 1% of base defence; for example, with baseDef 500
        // any defence of 5 or more gives "M". Otherwise the size stays "L".
        if (defence >= GetTempBattlePlaceStatus().baseDef * 0.01f)
        {
            hitEffectSizeTemp = "M";
        }

        string fxHitEffectName = "FxHit_" + hitEffectSizeTemp + "_" + hitEffectRare + "_" + hitEffectColor;

        // Jump, back or boss-killer attacks take the SpecialHit effect in place of the rarity
        // variant.
        if (GameInGameDataManager.GetInGameChecker().IsJumpAttack() ||
                   GameInGameDataManager.GetInGameChecker().IsBackAttack() ||
                   GameInGameDataManager.GetInGameChecker().IsBossKiller())
        {
            // 条件を満たしている時は タップ連打を回数を反映したエフェクト発生を可能にする
            fxHitEffectName = "FxHit_" + hitEffectSizeTemp + "_SpecialHit_" + hitEffectColor;
        }
        else if (isJustFirstEffectFlg)
        {
            // The first-just flag is consumed here, so only one hit gets the special effect
            // through this branch.
            isJustFirstEffectFlg = false;
            fxHitEffectName = "FxHit_" + hitEffectSizeTemp + "_SpecialHit_" + hitEffectColor;
        }

        // The name combines size, rarity and colour, for example "FxHit_L_" followed by the rarity
        // and colour strings; that effect must exist in the damage pool.
        GameCommonAnimation.GetEffectPool(fxHitEffectName, GameCommonReference.FxDamagePath).PlayEffect(pos);

        GameCommonAnimation.Shake(target, 3f, () =>
            {
                HOTween.To(target, 0.1f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutSine));
            }
        );
    }

    // ボス撃破
    public void LastHitSequence()
    {
        // Plays the final four-hit finisher. Idle stops and the hit strings refresh first, and
        // isCritical starts false so the first three hits use normal variants.
        IdlePause();
        isCritical = false;
        hitEffectRare = GameInGameDataManager.GetInGameChecker().GetRarelityConvertString(princessRarelity);
        hitEffectColor = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(princessAttribute);

        Sequence sequence = new Sequence();

        // Hits land at 0.1, 0.6, 0.75 and 1.25 s. The sequence ends 0.5 s later, at 1.75 s.
        sequence.AppendInterval(0.1f);
        sequence.AppendCallback(delegate()
        {
            HitEffect();
            SoundManager.PlaySE("Game", "common_damage_M");
            GameCommonAnimation.ShakeBackground();
        });

        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(delegate()
        {
            HitEffect();
            SoundManager.PlaySE("Game", "common_damage_M");
            GameCommonAnimation.ShakeBackground();
        });

        sequence.AppendInterval(0.15f);
        sequence.AppendCallback(delegate()
        {
            HitEffect();
            SoundManager.PlaySE("Game", "common_damage_M");
            GameCommonAnimation.ShakeBackground();
        });

        sequence.AppendInterval(0.5f);
        sequence.AppendCallback(delegate()
        {
            // Only the last hit is critical, with the large damage sound; isCritical is left true
            // afterwards.
            isCritical = true;
            HitEffect();
            SoundManager.PlaySE("Game", "common_damage_L");
            GameCommonAnimation.ShakeBackground();
        });

        sequence.AppendInterval(0.5f);
        sequence.Play();
    }

    /// <summary>
    /// When set, the wait before the drop is cut from 5.5 s to 3.5 s; HitObjectToStrike clears it
    /// after use.
    /// </summary>
    public bool IsJustNextHitObjectToStrike
    {
        get; protected set;
    }

    public void SetJustNextHitObjectToStrike(bool isFlag)
    {
        IsJustNextHitObjectToStrike = isFlag;
    }

    /// <summary>
    /// Runs the defeat: endless shaking and the dead animation, removal of the miss-swing label,
    /// skill turn reset and collider off, then a 6 s sink and a delayed drop.
    /// </summary>
    public override void HitObjectToStrike()
    {
        ShakeLoop();
        DeadPlay();
        // BOSS戦闘中計算の途中で勝利がきた場合missSwing削除してないので、
        // クラッシュするので修正。
        if (missSwingLabel != null)
        {
            // The label must be destroyed here, because a victory in the middle of the boss
            // calculation would otherwise leave it behind.
            missSwingLabel.GetComponent<GameEnemyDrawMissSwing>().DestroyLetter();
        }
        // リザルトが飛ばないようにHIDE解除しておく。。
        enemySkillController.TurnReset();

        // 判定ゾーンにいるときに攻撃をうけてもダメージをくらわないように
        ColliderEnable = false;

        // The boss sinks to y = -16 from its resting position over 6 s, with sound.
        Vector3 pos = defaultPosition;
        pos.y = -16f;

        SoundManager.PlaySE("Game", "boss_ending");
        HOTween.To(transform, 6.0f, new TweenParms().Prop("localPosition", pos));

        Sequence seqdeath= new Sequence();

        // The drop fires 3.5 s or 5.5 s in, while the 6 s sink is still running.
        if (IsJustNextHitObjectToStrike)
        {
            IsJustNextHitObjectToStrike = false;
            seqdeath.AppendInterval(3.5f);
        }
        else
        {
            seqdeath.AppendInterval(5.5f);
        }
        // Drop effects are scheduled before the object is disabled and destroyed. The drop
        // routines run later through Delayed and read only fields and static managers.
        seqdeath.AppendCallback(FxDropObject);
        seqdeath.AppendCallback(DisableObject);
        seqdeath.AppendCallback(DestroyBattleObject);
        seqdeath.Play();
    }

    /// <summary>
    /// カメラ演出をするかの判定を行います
    /// </summary>
    /// <returns>カメラ演出をスキップするならtrue</returns>
    private bool GetIgnoreCameraMove()
    {
        // Only guerrilla battles can skip the camera. This needs a rare boss appearance, turn 0,
        // the current encounter timing, and no attack yet.
        bool ignoreMove = false;
        var battleStatus = GameInGameDataManager.GetTempBattleStatus() as TempGuerrillaStatus;
        if (battleStatus != null)
        {
            ignoreMove = GameCommonStatus.IsAppearRareBoss &              // レア出現しているか
                          GameInGameDataManager.GetTempQuestStatus().turnNo == 0 && // ボス倒しターン
                          battleStatus.encountTiming == GameDefine.EncountTiming.THIS && // この出会い
                          GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.NONE; // 攻撃してない
        }

        return ignoreMove;
    }

    /// <summary>
    /// ドロップエフェクトを実行する
    /// </summary>
    protected override void FxDropObject()
    {
        // Chooses and schedules the reward presentation once the boss is gone. A missing treasure
        // counts as item type NONE, and the visual type then decides in the default branch.
        Debug.Log(InGameLogUtility.Log("Boss FxDropObject  itemType: " + itemVisualType));
        GameDefine.ItemType itemType = GameDefine.ItemType.NONE;
        if (GetTempBattlePlaceStatus().treasure != null)
        {
            itemType = GetTempBattlePlaceStatus().treasure.type;
        }
        Debug.Log(InGameLogUtility.UpdateValue("drop itemType : " + itemType));

        // カメラ制御に使うパラメータ
        float cameraDuration = 0.4f;
        float cameraDelay = 0.8f;
        bool ignoreCameraMove = GetIgnoreCameraMove();
        float crystalChaseTime = 0f;

        // ドロップアイテムの演出時間を待って、報酬表示を始めておきます
        float dropAnimationDurationTime = CalcDropWaitTime(ignoreCameraMove, itemType, itemVisualType, cameraDuration, cameraDelay);

        int maxNum = 8;
        switch (itemType)
        {
            // Tower items drop only inside a tower quest; otherwise this case schedules nothing.
            case GameDefine.ItemType.TOWER_ITEM:
                if (DataManager.IsQuestTower())
                {
                    maxNum = Mathf.Min(10, maxNum);
                    if (maxNum > 0)
                    {
                        Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                        if (!ignoreCameraMove)
                        {
                            GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                            GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                        }
                        Delayed.Execute(TowerItemDrop,dropAnimationDurationTime);
                    }

                }
                break;
            case GameDefine.ItemType.QUEST_SCORE:
                maxNum = Mathf.Min(10, maxNum);
                if (maxNum > 0)
                {
                    Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                    if (!ignoreCameraMove)
                    {
                        GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                        GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                    }
                    Delayed.Execute(QuestScoreDrop, dropAnimationDurationTime);
                }
                break;
            default:
                switch (itemVisualType)
                {
                    case GameDefine.ItemVisualType.G1:
                        // Coins drop only when the treasure count is positive.
                        if (GetTempBattlePlaceStatus().treasure.num > 0)
                        {
                            Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                            if (!ignoreCameraMove)
                            {
                                GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                                GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                            }

                            Delayed.Execute(CoinDrop, dropAnimationDurationTime);
                        }
                        break;

                    case GameDefine.ItemVisualType.C1:
                    case GameDefine.ItemVisualType.C2:
                    case GameDefine.ItemVisualType.C3:
                    case GameDefine.ItemVisualType.C4:
                        // The crystal chase time is 1.75 s on a stage clear, 1.15 s in boss modes
                        // when EnemyZeroCheck passes, and 0 otherwise.
                        if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.CLEAR)
                        {
                            crystalChaseTime = 1.75f;
                        }
                        else if (GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS ||
                                 GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS)
                        {
                            if (GetBattleObjectController().EnemyZeroCheck())	// ターンに余裕をもって撃破出来たか
                            {
                                crystalChaseTime = 1.15f;
                            }
                        }

                        Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                        if (!ignoreCameraMove)
                        {
                            GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                            GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                        }
                        Delayed.Execute(() => CrystalDrop(crystalChaseTime), dropAnimationDurationTime);
                        break;

                    case GameDefine.ItemVisualType.R1:
                        // 体力小回復
                        int curePoint = Mathf.RoundToInt(GameInGameDataManager.GetInGameDataRatio().GetTopRatio(GetInGamePlayerData().GetPlayerMaxHp() * GetTempBattlePlaceStatus().str) / 100.0f);
                        GameInGameDataManager.PlayerHP(curePoint);
                        DelayPlaySE("player_recover", 0.3f, 9);
                        Debug.LogWarning(itemVisualType + "===== Recover =====  curePoint: " + curePoint + "  MaxHP:" + GetInGamePlayerData().GetPlayerMaxHp() + "   str: " + GetTempBattlePlaceStatus().str);
                        if (GetTempBattlePlaceStatus().gameMoney > 0)
                        {
                            GameNGUIManager.SetMoneyCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().gameMoney);
                        }
                        break;

                    // An ITEM visual has no presentation here.
                    case GameDefine.ItemVisualType.ITEM:
                        break;

                    case GameDefine.ItemVisualType.LIN:
                    case GameDefine.ItemVisualType.LIA:
                    case GameDefine.ItemVisualType.LIB:
                    case GameDefine.ItemVisualType.LIC:
                        {
                            // Tickets use the same chase-time rules as crystals.
                            float chaseTime = 0f;
                            if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.CLEAR)
                            {
                                chaseTime = 1.75f;
                            }
                            else if (GameCommonStatus.ModeState == GameCommonStatus.GameModeState.BOSS ||
                                     GameCommonStatus.ModeState == GameCommonStatus.GameModeState.RARE_BOSS)
                            {
                                if (GetBattleObjectController().EnemyZeroCheck())	// ターンに余裕をもって撃破出来たか
                                {
                                    chaseTime = 1.15f;
                                }
                            }

                            Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                            if (!ignoreCameraMove)
                            {
                                GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                                GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                            }
                            Delayed.Execute(() => TicketDrop(chaseTime), dropAnimationDurationTime);
                        }
                        break;

                    case GameDefine.ItemVisualType.NONE:
                    default:
                        // Without a dedicated visual, coins appear only when the place has game
                        // money.
                        if (GetTempBattlePlaceStatus().gameMoney > 0)
                        {
                            Delayed.Execute(() => GameNGUIManager.CallClearHide(null), cameraDelay);
                            if (!ignoreCameraMove)
                            {
                                GetQuestCamera().SetEaseType(EaseType.EaseOutQuart);
                                GetQuestCamera().CameraMove(GameCameraContainer.CameraMode.STAGE_REWARD_ZOOM, cameraDuration, cameraDelay, null);
                            }
                            Delayed.Execute(CoinDrop, dropAnimationDurationTime);

                        }
                        break;
                
                }
                break;
        }
    }

    /// <summary>
    /// ドロップ演出の開始時間を計算します
    /// </summary>
    /// <returns>カメラ設定に消えるまでの時間を考慮したドロップ演出（以後）の開始時間</returns>
    float CalcDropWaitTime(bool ignoreCameraMove, GameDefine.ItemType itemType, GameDefine.ItemVisualType itemVisualType, float duration, float delayTime)
    {
        // Returns the delay before a drop starts. Any camera skip gives 0.2 s; otherwise the
        // camera zoom (0.4 + 0.8 s with the values FxDropObject passes) plus a settle time.
        var isLastField = GameInGameDataManager.IsLastField();

        // 演出はゼロ秒にしない
        float shortWaitTime = 0.2f;
        float waitTime_1 = 0.8f;
        float waitTime_2 = 1.6f;

        switch (itemVisualType)
        {
            // 結晶ドロップ
            case GameDefine.ItemVisualType.C1:
            case GameDefine.ItemVisualType.C2:
            case GameDefine.ItemVisualType.C3:
            case GameDefine.ItemVisualType.C4:
                if (ignoreCameraMove)
                { return shortWaitTime; }
                
                // rank is the enum's integer value. With the usual camera values, a last field
                // gives 2.8 + 0.2 × rank s and any other field 2.0 s.
                int rank = (int)itemVisualType;
                return duration + delayTime + (isLastField ? waitTime_2 + (rank * 0.2f) : waitTime_1);

            case GameDefine.ItemVisualType.LIN:
            case GameDefine.ItemVisualType.LIA:
            case GameDefine.ItemVisualType.LIB:
            case GameDefine.ItemVisualType.LIC:
                if (ignoreCameraMove)
                { return shortWaitTime; }

                // Tickets ignore the field: 0.4 + 0.8 + 1.6 + 0.2 = 3.0 s.
                return duration + delayTime + waitTime_2 + 0.2f;
                

            default:
                if (ignoreCameraMove)
                { return shortWaitTime; }

                // Other drops: 2.8 s on the last field, 2.0 s elsewhere.
                return duration + delayTime + (isLastField ? waitTime_2 : waitTime_1);
        }

    }

    /// <summary>
    /// スコアアイテムドロップ
    /// </summary>
    void QuestScoreDrop()
    {
        // The score uses the raw treasure count, ceiling-rounded after the ratio; for example, 3 ×
        // 1.5 = 4.5 gives 5. The checker then adjusts only the number of visible items.
        int num = GetTempBattlePlaceStatus().treasure.num;
        int score = Mathf.CeilToInt(GetTempBattlePlaceStatus().treasure.num * GameInGameDataManager.ScoreRatio);
        num = GameInGameDataManager.GetInGameChecker().ScoreItemCheck(num);

        Vector3 pos = defaultPosition;
        pos.x = 0f;
        pos.y = pos.y + 1.5f;
        pos.z = 20f;

        // エネミーの死亡時に呼ばれる
        for (int i = 0; i < num; ++i)
        {

            // Items pop every 0.1 s, each with a coin sound 0.3 s after its effect.
            Delayed.Execute(() =>
                {
                    GameCommonAnimation.GetEffectPool("FxScoreItem", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime);
                    GameCommonAnimation.GetEffectPool("FxShinyStars", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime, 1f, 1.2f);

                }, i * 0.1f
            );
            DelayPlaySE("reward_coin", i * 0.1f + 0.3f);
        }

        // The score is added to the counter once, not per item.
        GameNGUIManager.AddTowerItemCounter((int)score);
    }
    /// <summary>
    /// タワーのアイテムドロップ
    /// </summary>
    void TowerItemDrop()
    {
        int num = GetTempBattlePlaceStatus().treasure.num;
        // The checker's adjusted count sets the number of visuals, and the counter is set to the
        // timeline total below.
        num = GameInGameDataManager.GetInGameChecker().TowerItemCheck(num);

        Vector3 pos = defaultPosition;
        pos.x = 0f;
        pos.y = pos.y + 1.5f;
        pos.z = 20f;

        // エネミーの死亡時に呼ばれる
        for (int i = 0; i < num; ++i)
        {
            Delayed.Execute(() =>
            {
                GameCommonAnimation.GetEffectPool("FxTowerItem", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime);
                GameCommonAnimation.GetEffectPool("FxShinyStars", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime, 1f, 1.2f);

            }, i * 0.1f
            );
            DelayPlaySE("reward_coin", i * 0.1f + 0.3f);
        }

        // 擬似データを渡す
        GameNGUIManager.SetTowerItemCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().GetTowerItem());
    }

    /// <summary>
    /// コインドロップ
    /// </summary>
    void CoinDrop()
    {
        // Coins burst seven times, at 0 s and then every 0.1 s up to 0.6 s, 1.5 units above the
        // resting height at z 21.
        Vector3 pos = defaultPosition;
        pos.x = 0.0f;
        pos.y = pos.y + 1.5f;
        pos.z = 21f;

        // エネミーの死亡時に呼ばれる
        GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
                0.1f);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
                     0.2f);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
                    0.3f);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
            0.4f);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
            0.5f);
        Delayed.Execute(() => GameCommonAnimation.GetEffectPool("FxCoins", GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime),
            0.6f);

        // Six coin sounds trail the bursts by 0.3 s.
        DelayPlaySE("reward_coin", 0.3f);
        DelayPlaySE("reward_coin", 0.4f);
        DelayPlaySE("reward_coin", 0.5f);
        DelayPlaySE("reward_coin", 0.6f);
        DelayPlaySE("reward_coin", 0.7f);
        DelayPlaySE("reward_coin", 0.8f);

        // The money counter is set to the timeline's total rather than incremented, so repeated
        // calls do not double-count.
        GameNGUIManager.SetMoneyCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().gameMoney);
    }

    /// <summary>
    /// クリスタルドロップ
    /// </summary>
    void CrystalDrop(float chaseTime)
    {
        Vector3 pos = defaultPosition;
        pos.x = 0.0f;
        pos.y = pos.y + 3.0f;
        pos.z = 20.5f;

        // エネミーの死亡時に呼ばれる
        // 2階層の上位のパーティクルから始めること
        GameCommonAnimation.GetEffectPool("FxCrystal" + itemVisualType, GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime, 1f, chaseTime);
        DelayPlaySE("reward_crystal", 0.3f, 10);

        // The money counter is updated only when this place also carries game money.
        if (GetTempBattlePlaceStatus().gameMoney > 0)
        {
            GameNGUIManager.SetMoneyCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().gameMoney);
        }
    }

    /// <summary>
    /// Plays the ticket effect for the current visual type and adds one ticket after delayTime, as
    /// long as the count stays within the timeline maximum.
    /// </summary>
    void TicketDrop(float chaseTime)
    {
        Vector3 pos = defaultPosition;
        pos.x = 0.0f;
        pos.y = pos.y + 3.0f;
        pos.z = 20.5f;

        // 2階層の上位のパーティクルから始めること
        GameCommonAnimation.GetEffectPool("FxPrinceTicket_" + itemVisualType, GameCommonReference.FxRewardPath).PlayEffect(pos, delayTime, 1f, chaseTime);
        DelayPlaySE("reward_crystal", 0.3f, 10);

        Delayed.Execute(() =>
            {

                // 上限チェックを行いつつ加算進行
                int max_ticket_num = GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().GetPrinceTicket();
                Debug.Log(InGameLogUtility.Log("max tickey : " + max_ticket_num) +  " current Ticket :" + GameNGUIManager.GetTicketCount());
                // The count goes up only when the result does not exceed the maximum; for example,
                // with a maximum of 3 and a current 3, nothing is added.
                if (GameNGUIManager.GetTicketCount() + 1 <= max_ticket_num)
                {
                    GameNGUIManager.AddPrinceTicketCounter(1);
                }
            }, delayTime
        );

        if (GetTempBattlePlaceStatus().gameMoney > 0)
        {
            GameNGUIManager.SetMoneyCounter(GameInGameDataManager.GetTempQuestStatus().GetTimelineReward().gameMoney);
        }
    }    

    //=================================================
    // ボス専用に置き換え 2014.04.11

    /// <summary>
    /// アピール(出現・撃破)
    /// </summary>
    /// <param name="type"></param>
    public void OnAppeal(GameBattleObjectController.EnemyAppealType type)
    {
        // エネミーのスキル発動中なら、「BOSS SKILL」テキストを表示する。
        if (isBossSkill)
        {
            // The skill text starts 0.2 s after the appeal begins, and only for bosses flagged as
            // skill bosses in Generate.
            Delayed.Execute(delegate { GameNGUIManager.GetReactionObjectContainer().BossSkillTextAppearMotion(null); }, 0.2f);
        }
        AppealPlay(type);
    }

    public override void MeterReset(int resetNum = 0)
    {
        // Resets the boss parameter UI with the given count.
        ResetParamUI(resetNum);
    }

    /// <summary>
    /// A boss does not leave the field when an escape is triggered; only a log line is written.
    /// </summary>
    protected override void Escape()
    {
        // 何もしない
        Debug.Log("Boss_Escape!!!");
    }

    private void ShakeLoop()
    {
        // 揺れる処理。
        GameCommonAnimation.Shake(target, 1f, ShakeLoop);
    }
    //=================================================

    protected override void IdlePlay()
    {
        // Any running idle sequence is removed first, so repeated calls do not stack tweens.
        RemoveIdleSequence();

        // A dead or escaping boss gets no idle loop.
        if (!IsAlive || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
        {
            return;
        }

        // Eases the body back to its local origin, then loops the idle clip at idleSpeed with a
        // crossfade.
        HOTween.To(target, 0.1f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseOutSine));
        targetAnim["idle"].speed = idleSpeed;
        targetAnim["idle"].wrapMode = WrapMode.Loop;
        targetAnim.CrossFade("idle");
    }

    protected override void IdlePause()
    {
        // Stops the current appeal clip as well as idle before the finisher or other poses.
        AppealPause();
        targetAnim.Stop("idle");
    }

    //=================================================
    // 2014.11.07 追加

    /// <summary>
    /// アピールの情報をゲーム開始時に生成する
    /// </summary>
    public override List<GameBattleObjectController.EnemyAppealType> GetEnemyAppealType()
    {
        // On the first call an empty list is stored in both appealTypeList and the place status;
        // later calls return the status list.
        if (GetTempBattlePlaceStatus().skillMotionList == null)
        {
            appealTypeList = new List<GameBattleObjectController.EnemyAppealType>();
            GetTempBattlePlaceStatus().SetSkillMotionList(appealTypeList);
        }

        return GetTempBattlePlaceStatus().skillMotionList;
    }

    public override void AddEnemyAppealType(GameBattleObjectController.EnemyAppealType type)
    {
        // appealTypeList must already hold a list; GetEnemyAppealType assigns one when the status
        // list is missing.
        appealTypeList.Add(type);
        GetTempBattlePlaceStatus().SetSkillMotionList(appealTypeList);
    }
    //=================================================
    /// <summary>
    /// スキル要素をアイドル状態に表示する
    /// </summary>
    void SkillIdlePlay()
    {
        // Walks the appeal list from newest to oldest and plays at most one pose: charge when
        // charge strength is positive, or guard when guarding and defence exceeds base defence.
        int length = GetEnemyAppealType().Count;
        int i = length - 1;
        for (int count = 0; count < length; ++count)
        {
            Debug.Log("SkillIdlePlay +++ " + GetEnemyAppealType()[i]);
            if (GetEnemyAppealType()[i] == GameBattleObjectController.EnemyAppealType.CHARGE && GetTempBattlePlaceStatus().chargeStr > 0)
            {
                ChargePlay();
                Debug.Log("############## SkillIdlePlay Charge ##############");
                break;
            }
            else if (GetEnemyAppealType()[i] == GameBattleObjectController.EnemyAppealType.GUARD && GetTempBattlePlaceStatus().isGuard && GetTempBattlePlaceStatus().baseDef < GetTempBattlePlaceStatus().def)
            {
                GuardPlay();
                Debug.Log("############## SkillIdlePlay Guard ##############");
                break;
            }
            --i;
        }
    }

    /// <summary>
    /// Plays the appeal for the given type through enemyAnim. Guard and charge return early,
    /// without scheduling a return to NORMAL; every other type goes back to NORMAL after its clip
    /// length.
    /// </summary>
    public override void AppealPlay(GameBattleObjectController.EnemyAppealType type)
    {
        SoundManager.PlaySE("Game", "boss_appeal");
		appealClipName = "appeal";
		switch (type)
		{
            case GameBattleObjectController.EnemyAppealType.APPEAL:
            default:
                appealClipName = "appeal";
                enemyAnim.CrossFade(appealClipName);
                tempAppealLength = appealLength;
				break;
            // If the boss has no appeal2 clip, nothing plays and tempAppealLength keeps its
            // previous value, which then times the return to NORMAL.
            case GameBattleObjectController.EnemyAppealType.APPEAL2:
                appealClipName = "appeal2";
                // 2の無いエネミーの対策
                if (enemyAnim["appeal2"] != null)
                {
                    enemyAnim.CrossFade(appealClipName);
                    tempAppealLength = appeal2Length;
                }
				break;
            case GameBattleObjectController.EnemyAppealType.APPEARANCE:
                appealClipName = "appearance";
                // The appearance clip uses Play rather than CrossFade, so it starts at once
                // without blending.
                enemyAnim.Play(appealClipName);
                tempAppealLength = appearanceLength;
				break;
            case GameBattleObjectController.EnemyAppealType.GUARD:
                appealClipName = "guard";
                tempAppealLength = guardLength;
                GuardPlay();
				return;
            case GameBattleObjectController.EnemyAppealType.CHARGE:
                appealClipName = "charge";
                tempAppealLength = chargeLength;
                ChargePlay();
				return;
		}

        Delayed.Execute(() =>
            {
                ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);

            }, tempAppealLength);
    }

    public override void AppealPause()
    {
        // appealClipName holds the last clip that AppealPlay chose, so only that clip is stopped.
        targetAnim.Stop(appealClipName);
    }

    public override void GuardPlay()
    {
        base.GuardPlay();
        SoundManager.PlaySE("Game", "boss_appeal");
    }

    public override void ChargePlay()
    {
        base.ChargePlay();
        SoundManager.PlaySE("Game", "boss_appeal");
    }

    public override void DeadPlay()
    {
        // ボスがやられる音がアナウンスに0.3秒ほど被るので調整
        Delayed.Execute(() =>
            {
                SoundManager.PlaySE("Game", "boss_appeal");
            }, 0.2f);
        // The dead clip replaces idle, and the idle attack turn is halted so the boss stops
        // attacking while dying.
        targetAnim.CrossFade("dead");
        IdleAttackTurnStop();
    }

    public override void DeadPause()
    {
        targetAnim.Stop("dead");
    }

    protected override float Defence()
    {
        return base.Defence();
    }

    private void Continue()
    {
        // The restore runs as a coroutine so it can wait frames between steps.
        this.StartCoroutine(this._Continue());
    }

    private IEnumerator _Continue()
    {
        // One frame passes before the restore begins, and another before the state is decided.
        yield return 0;

        Debug.LogWarning("hp / " + GetTempBattlePlaceStatus().hp);

        transform.localScale = Vector3.one;

        IsAttack = false;
        // The attribute is read back from the saved place status, and the meter is rebuilt around
        // it.
        EnemyAttribute = GameInGameDataManager.GetInGameChecker().GetEnemyAttribute(GetTempBattlePlaceStatus().attributeType);

        // ここで一回初期化する必要がある。paramUIがnullなだけ
        if (GetParamUI() != null)
        { 
            GetParamUI().SetAttribute(EnemyAttribute);
        }
        
        InitMeter();
        
        yield return 0;

        // 死んでいた場合死亡状態に戻す
        if (IsHidden)
        {
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.DEATH);
            GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.BOSS_DEATH);
            GameCommonStatus.IsContinue = false;
            
            // ゲーム終了 プレイヤー攻撃オブジェクトをボス討伐Clear専用演出に繋げる
            GameCommonReference.PlayerController.GetPlayerAttackSequence().BossCompShort();
        }
        else
        {
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);
        }
        // A 20 s boss background replaces the 1.5 s one used for the normal entrance.
        GameCommonAnimation.BossBackground(20f);
        GameCommonAnimation.ShakeBackground();
    }

    protected override void AddConditionEffect(string state)
    {
        // A prefab with a "Boss" suffix is used when it exists; otherwise the common status effect
        // is used. The result is attached and stored under the state key.
        string effectName = "FxStatus" + state;
        // 特殊パターンを存在確認してから生成する。
        var statusPrefab = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + effectName + "Boss");
        if (statusPrefab == null)
        {
            statusPrefab = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + effectName);
        }
        var go = InGameUtility.InstantiateAddChild(gameObject, statusPrefab);
        
        // エネミーのターゲットを参照して、posを合わせる。
        go.transform.localPosition = GetConditionDisplayEffectPos();
        conditionDictionary.Add(state, go);
    }

    /// <summary>
    /// The status icon sits 3 units up and in front of the collider. For example, colliderSizeZ 10
    /// gives z = -9.
    /// </summary>
    protected override Vector3 GetConditionDisplayPos()
    {
        // 上
        return new Vector3( 0f, 3f, -colliderSizeZ / 2f - 4f);
    }

    /// <summary>
    /// Status effects sit hitEffectZ units toward the camera, at the body's height.
    /// </summary>
    public override Vector3 GetConditionDisplayEffectPos()
    {
        // やや手前
        return new Vector3(0f, 0f, -hitEffectZ);
    }

    /// <summary>
    /// 動作確認
    /// </summary>
    protected override void TestAnimation()
    {
        // Keys A to D trigger charge, appeal2, appearance and guard, in that order.
        base.TestAnimation();
        
        // == テスト用 ==
        if (Input.GetKeyUp(KeyCode.A))
        {
            ChargePlay();
        }
        if (Input.GetKeyUp(KeyCode.B))
        {
            AppealPlay(GameBattleObjectController.EnemyAppealType.APPEAL2);
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            AppealPlay(GameBattleObjectController.EnemyAppealType.APPEARANCE);
        }
        if (Input.GetKeyUp(KeyCode.D))
        {
            AppealPlay(GameBattleObjectController.EnemyAppealType.GUARD);
        }
    }

    /// <summary>
    /// Chooses the state after a hit. Above 0 HP the boss passes briefly through DAMAGE, then
    /// NORMAL, and a frozen boss is notified. At 0 HP with a final passive skill nothing happens
    /// here; otherwise the knockout is counted and DEATH begins.
    /// </summary>
    protected override void HitChangeState()
    {
        if (GetTempBattlePlaceStatus().hp > 0)
        {
            // ダメージに入ったのをとるためにいったんダメージに切り替え
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.DAMAGE);
            // The brief DAMAGE step is there so that entering damage is registered before the
            // return to normal.
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.NORMAL);
            if (IsStatusFreeze)
            {
                var script = gameObject.GetComponent<GameStatusFreezeEnemy>();
                if (script != null)
                {
                    script.OnEnemyDamaged();
                }
            }
        }
        else if( GetSkillController().HasFinalPassiveSkill() )
        {
            // 終盤スキルを持つ場合はここでは撃破しない
        }
        else
        {
            GameCommonReference.BattleObjectController.SetKnockOutCount(this);
            ChangeActionPattern(GameBattleObjectBase.ActionPattern.DEATH);
        }
    }
    
    public void FinalSkillReady()
    {
        // Does nothing unless the boss has a final passive skill.
        if (!GetSkillController().HasFinalPassiveSkill())
        {
            return;
        }

        // キャンセラスキルとヒールエフェクトが重なって見えなくなるので、
        // 回復数字だけにする。
        var damageStyle = InGameTextPool.DamagePattern.BLINK;

        string type = "C";
        string effectName = "FxHeal_" + type;

        // ヒールエフェクトを生成する。
        // 間違っても共通処理から作成しないこと。
        var effectObj = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxSkillPath + effectName);
        var obj = InGameUtility.InstantiateAddChild(gameObject, effectObj, new Vector3(0f, 15f, -15f), Quaternion.identity);

        Object.Destroy(obj,3f);

        // Passes -1 to HPMeter, refreshes the display, then shows a green "1" at the same spot as
        // the heal effect.
        HPMeter(-1);
        HPDisplayUpdate();

        // 回復表示
        GameNGUIManager.NumberRequestDrawValueCritical(1, new Vector3(0f, 15f, -15f), 1.5f, new Color32(0, 255, 0, 255), damageStyle);
    }

}
