/*
 * A counterattack skill. While it is active, each time the player is damaged it collects the
 * enemies currently attacking the player and, after a short delay, plays an all-hit effect and
 * then strikes each of those enemies. Damage is each enemy's own damage to the player times a
 * ratio fixed in _OnRun from value1 or the level table. AllAttack starts the effect, the
 * PlayingCheck coroutine waits for its particles to stop, and Hit launches homing effects and
 * applies damage once their flight time has passed. The player counter-attack flag set in
 * _OnDamaged is cleared at the end of Hit.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 反撃
/// </summary>
public class GameSkillAttackCounter : GameSkillAttackBase {

    /// <summary>
    /// Effect position before AllAttack lifts it; PlayingCheck restores it once the effect has
    /// finished.
    /// </summary>
    protected Vector3 defaultEffectPos;
    protected List<GameBattleObjectBase> objList;
    private float ratio;

    protected string rare = string.Empty;
    protected string color = string.Empty;
    protected string prefabName = string.Empty;

    [SerializeField]
    private float homingTime = 0.4f;
    [SerializeField]
    private float homingAngle = 60.0f;
    [SerializeField]
    private float homingSpeed = 1.0f;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GameSkillAttackCounter() {
    }

    /// <summary>
    /// OnLoading
    /// </summary>
    protected override void _OnInitialize() {

        skillAmountList = new List<SkillAmount<float>>();
        // Five levels of one turn each; the Amount is the damage multiplier, from 1x to 5x.
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)1)); //CT
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)2));// CT1倍
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)3));// CT2倍
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)4));
        skillAmountList.Add(new SkillAmount<float>((int)1, (float)5));   //CT
        this.MaxCapacity = this.skillAmountList.Count;

        this.DisableSkillInit();
    }


    /// <summary>
    /// disableSkill
    /// </summary>
    protected override void DisableSkillInit() {

        // Two skill groups are blocked while this skill runs.
        this.SetDisableList(GameSkillCommonData.SkillGroupType.COUNTER);
        this.SetDisableList(GameSkillCommonData.SkillGroupType.GUARD_NONE);
    }

    /// <summary>
    /// OnLaunch
    /// </summary>
    protected override void _OnRun() {

        // A value1 above zero takes priority over the table multiplier, and the ratio set here
        // holds for the whole run.
        if (value1 > 0) {
            ratio = value1;
        }
        else {
            ratio = this.skillAmountList[this.AmountIndex].Amount;
        }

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
        //スキルカウントの消費
        this.SubTempSkillDuration(this.subSkillPoint, false);
    }

    /// <summary>
    /// OnDamaged
    /// </summary>
    protected override void _OnDamaged() {

        // Enemies attacking the player right now. They are stored in a field because Hit reads
        // them later, inside delayed callbacks.
        objList = this.GetBattleObjectController().GetPlayerAttackEnemys();
        if (objList != null && objList.Count > 0) {
            GameCommonStatus.SetPlayerCounterAttackFlag(true);
            // The counter flag stays set until Hit's delayed callback clears it.
            Delayed.Execute(() => {AllAttack();} , (float)0.1 );
        }


        // Runs even when there are no attackers, so the skill counter UI refreshes on every hit
        // taken.
        StopSkillFunc();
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
        }
    }


    protected virtual void AllAttack() {

        string seName = string.Empty;
        rare = "C";
        // The level index picks the effect and sound rank: 0 gives C, 1 gives B, and 2 to 4 give
        // A; any other index keeps the default C. For example, index 3 builds FxAllHitSmall_A_
        // followed by the attribute colour.
        switch (AmountIndex) {
            case 0:
                rare = "C";
                break;
            case 1:
                rare = "B";
                break;
            case 2:
            case 3:
            case 4:
                rare = "A";
                break;
        }

        color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(this.princessAttribute);
        prefabName = "FxAllHitSmall_" + rare + "_" + color;

        GameEffectObjectBase effect = GameCommonAnimation.GetEffectPool(prefabName, GameCommonReference.FxStagePath).PlayEffect();
        Vector3 pos = effect.transform.localPosition;

        defaultEffectPos = pos;

        // The effect is raised two units while it plays.
        pos.y += 2;
        effect.transform.localPosition = pos;

        seName = "skill_all_hit_" + rare + "_" + color;
        // The sound group is loaded first, and the sound is played 0.1 seconds later.
        SoundManager.LoadSEGroup("Game_" + seName);
        Delayed.Execute(() =>
        SoundManager.PlaySE("Game_" + seName, seName,false)
        , 0.1f);
        
        // Started by name so that PlayingCheck can stop itself with StopCoroutine using the same
        // name.
        StartCoroutine("PlayingCheck", effect);
    }

    protected IEnumerator PlayingCheck(GameEffectObjectBase effect) {

        bool isChecking = true;

        while (isChecking) {
            // Polls once per frame until the particle system stops playing.
            yield return 0;

            if (effect.particleSystem.isPlaying == false) {
                GameNGUIManager.GetEnemyParameterUIController().SetActive();
                GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);
                Hit();
                effect.transform.localPosition = defaultEffectPos;
                isChecking = false;
                StopCoroutine("PlayingCheck");
            }
        }
    }


    protected virtual void Hit() {


        HomingEffect h = new HomingEffect();
        // Returns the homing flight time, and the damage below waits exactly that long before
        // applying.
        float time = h.HomingToEnemy(objList, this.princessAttribute,homingTime,homingAngle,homingSpeed);
        Delayed.Execute(() => {
            int num = 0;
            foreach (GameBattleObjectBase obj in objList) {
                // Each enemy takes its own damage to the player times the ratio, rounded; for
                // example, 30 with ratio 2 gives 60.
                int dmg = Mathf.RoundToInt(obj.ToPlayerDamage * ratio);
                obj.Hit(dmg, this.princessAttribute, GameDefine.RarelityType.SR1,false);
                num++;
            }

            GameCommonAnimation.PlayerAnimation("appeal");

            GetBattleObjectController().ResetAttackPlayerFlags();

            // Returns the game flow to parameter checking and clears the counter flag set in
            // _OnDamaged.
            GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK,0);
            GameCommonStatus.SetPlayerCounterAttackFlag(false);
        }, time);
    }

    protected override void OnUpdate() {

        this.TestAnimation();
    }

    /// <summary>
    /// テスト用アニメーション
    /// </summary>
    private void TestAnimation() {
        // Pressing the H key while the skill runs fires homing effects at the remaining enemies
        // without calling Hit.
        if (!isRun) {
            return;
        }
        if (Input.GetKeyDown(KeyCode.H)) {
                
            HomingEffect h = new HomingEffect();
            float time = h.HomingToEnemy(GetBattleObjectController().GetLeftEnemyScriptList(), this.princessAttribute,homingTime,homingAngle,homingSpeed);
        }
    }
}
