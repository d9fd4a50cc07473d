/*
 * Manages the battle objects on the field: regular enemies and obstacles in BattleObjects, plus an
 * optional BossObject held apart from that list. Each battle phase (display, shot
 * start/comp/result, turn checks, turn execution, skills) loops over the list, filters by hp,
 * IsMonster, escape status, hidden or active state, and hands off to each object's own handler.
 * The boss is then handled in a separate step. Several methods return float durations built from
 * fixed per-object waits. ObjectDisplay must run before EnemyZeroCheck, because it records the
 * monster count that the zero check subtracts kills from. Switch, slip, enhancement and bomb
 * changes end with DataManager.QuestGenericSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TalsaRa;
using UnityEngine;

/// <summary>
/// Most per-object methods take BattleObjects and BossObject in two separate steps, because the
/// boss is not kept in the list; a new bulk operation that should reach the boss needs its own boss
/// step.
/// </summary>
public class GameBattleObjectController : MonoBehaviour
{
    public enum EnemyAppealType
    {
        APPEAL,
        APPEAL2,
        CHARGE,
        APPEARANCE,
        GUARD,
    }
    /// <summary>
    /// Separate from BattleObjects. When non-null, EnemyZeroCheck decides only from its IsAlive and
    /// ignores the list.
    /// </summary>
    public GameBattleObjectBoss BossObject { get; set; }
    public List<GameBattleObjectBase> BattleObjects { get; set; }
    /// <summary>
    /// Only set by the count-based path of EnemyZeroCheck. The boss path and the early enemyCount
    /// &lt;= 0 return leave it at its previous value.
    /// </summary>
    public bool IsZeroEnemy { get; private set; }

    /// <summary>
    /// Snapshot of how many BattleObjects entries are monsters, taken in ObjectDisplay.
    /// EnemyZeroCheck compares kills against this number, not against a live count.
    /// </summary>
    private int enemyCount;

    //覚醒スキルの2回目以降かどうか(ややこしい)
    bool isAbilityContinue = false;

    /// <summary>
    /// Knock-out tally per enemy attribute, filled by SetKnockOutCount and cleared only by
    /// ResetKnockOutCountDic.
    /// </summary>
    Dictionary<GameDefine.AttributeType, int> knockOutCountDic;

    /// <summary>
    /// Both collections are created here, so anything reaching this component before Awake sees
    /// null; ResetKnockOutCountDic guards against that case.
    /// </summary>
    void Awake()
    {
        BattleObjects = new List<GameBattleObjectBase>();
        knockOutCountDic = new Dictionary<GameDefine.AttributeType, int>();
    }
    /// <summary>
    /// オブジェクトを表示する.
    /// </summary>
    public float ObjectDisplay()
    {
        // Accumulates the wait the caller gets back. Example: one MID_BOSS plus one alive
        // enhancement obstacle gives 1.4 + 1.5 = 2.9 seconds.
        var time = 0f;

        // Must be refreshed here before EnemyZeroCheck is used; it counts every monster in the
        // list, dead or alive.
        enemyCount = EnemyCount();

        // Once one alive enhancement obstacle has been found, later ones are not checked, so the
        // 1.5 second enhancement wait is added at most once per call.
        bool isEnhanced = false;

        var checkEnemys = new List<GameBattleObjectEnemyStrCopy>();

        foreach (var obj in BattleObjects)
        {
            // Bomb obstacles are skipped entirely here: they are not switched to DISPLAY, do not
            // add time and are never considered for the enhancement check.
            if (obj is GameBattleObjectObstacleBomb)
            {
                continue;
            }
            obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);

            if (obj.BattleObjType == GameDefine.BattleObjType.MID_BOSS)
            {
                // Each MID_BOSS adds its own 1.4 seconds, so two mid-bosses give 2.8.
                time += 1.4f;
            }

            if (!isEnhanced)
            {
                float wait;
                isEnhanced = IsBossEnhancedCheck(obj, out wait);
                time += wait;
            }

            // Only copy-type enemies that still have hp are queued for the CopySTR sequence.
            if ((obj is GameBattleObjectEnemyStrCopy) && 0 < obj.GetTempBattlePlaceStatus().hp)
            {
                checkEnemys.Add((GameBattleObjectEnemyStrCopy) obj);
            }
        }

        // The copy sequence is skipped on continue, so enemies restored on a continue do not copy
        // again.
        if (!GameCommonStatus.IsContinue && 0 < checkEnemys.Count)
        {
            // Started by name, so the string must match the coroutine method's name exactly.
            // Renaming CopySTR without changing this string breaks the call at run time only.
            StartCoroutine("CopySTR", checkEnemys);
        }


        //マップにゲスト参戦オブジェクト受け渡し
        GameCommonReference.QuestUnitManager.BgContainer.OtherShow();

        // The caller receives only the display wait; the CopySTR coroutine runs on its own
        // timeline and is not included in this value.
        return time;
    }

    /// <summary>
    /// Blocks player taps while each queued enemy copies in turn. With two enemies, taps return to
    /// GAME about 1 + 1.5 × 2 = 4 seconds after the start. The save happens before taps are
    /// re-enabled.
    /// </summary>
    IEnumerator CopySTR(List<GameBattleObjectEnemyStrCopy> list)
    {
        Debug.Log(InGameLogUtility.Impotant("CopySTR: " + list.Count));

        yield return new WaitForSeconds(1f);

        //カウンター中断
        GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.NONE);

        foreach (var obj in list)
        {
            obj.CopySTR();
            yield return new WaitForSeconds(1.5f);
        }

        //カウンター再開
        DataManager.QuestGenericSave();
        GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);

        yield return 1;
    }

    /// <summary>
    /// Single point for the monster test that every enemy-only filter in this class goes through.
    /// </summary>
    bool IsMonster(GameBattleObjectBase obj)
    {
        return obj.IsMonster();
    }

    /// <summary>
    /// 生きてる敵を取得する.
    /// </summary>
    /// <returns>The left enemy list.</returns>
    public List<GameObject> GetLeftEnemyList()
    {
        var list = new List<GameObject>();
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj) && obj.IsAlive)
            {
                list.Add(obj.gameObject);
            }
        }

        if (BossObject != null && BossObject.IsAlive)
        {
            list.Add(BossObject.gameObject);
        }
        return list;
    }

    /// <summary>
    /// 生きてる敵を取得する.
    /// </summary>
    /// <returns>The left enemy list.</returns>
    public List<GameBattleObjectBase> GetLeftEnemyScriptList()
    {
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj) && !obj.IsHidden)
            {
                list.Add(obj);
            }
        }

        if (BossObject != null && !BossObject.IsHidden)
        {
            list.Add(BossObject);
        }
        return list;
    }
    /// <summary>
    /// 0HP回復した敵を表示する.
    /// </summary>
    public float OkawariEnemyDisplay()
    {
        var time = 0f;
        foreach (var obj in BattleObjects)
        {
            if (obj.GetTempBattlePlaceStatus().hp <= 0)
            {
                obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);
                time += 0.1f;
            }
        }
        return time;
    }

    /// <summary>
    /// おかわりリソースにあるアイテムオブジェクトの表示.
    /// </summary>
    public float OkawariItemDisplay()
    {
        var time = 0f;

        foreach (var obj in BattleObjects)
        {
            if (obj.GetTempBattlePlaceStatus().hp <= 0)
            {
                if (obj.BattleObjType == GameDefine.BattleObjType.RECOVER || obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
                {
                    obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);
                    time += 0.1f;
                }
            }
        }
        return time;
    }

    /// <summary>
    /// オブジェクトのトリガーチェック.
    /// </summary>
    public void ObjectTriggerCheck()
    {
        // Under ALL_HIT no trigger check runs at all. Otherwise only objects with hp left that are
        // active in the hierarchy are checked.
        if (GameCommonStatus.AttackPattern != GameCommonStatus.GameAttackPattern.ALL_HIT)
        {
            foreach (var obj in BattleObjects)
            {
                if (0 < obj.GetTempBattlePlaceStatus().hp && obj.gameObject.activeInHierarchy == true)
                {
                    obj.TriggerCheck();
                }
            }
        }
    }
    /// <summary>
    /// 敵のターンチェック.
    /// </summary>
    public void EnemyTurnCheck()
    {
        Debug.Log(InGameLogUtility.Log("#################### EnemyTurnCheck ####################"));

        // No enemy turn processing happens while the sub-turn count is zero or below.
        if (GameInGameDataManager.GetInGameDataRatio().SubTurnCount <= 0)
        {
            return;
        }

        //同時押しはここで弾く
        if (GameCommonStatus.IsMultipleAttack == true)
        {
            return;
        }

        // Slash and all-hit attacks do not advance enemy turns. Any other pattern calls
        // TurnChecker on every list entry, with no hp or type filter; the boss is handled by
        // BossTurnCheck.
        switch (GameCommonStatus.AttackPattern)
        {
            case GameCommonStatus.GameAttackPattern.SLASH_HIT:
            case GameCommonStatus.GameAttackPattern.ALL_HIT:
                break;

            default:
                foreach (var obj in BattleObjects)
                {
                    obj.TurnChecker();
                }
                break;
        }
    }

    public void EnemyAdjustMeter()
    {
        //敵パラメーターUI表示
        GameNGUIManager.GetEnemyParameterUIController().SetActive();

        foreach (var obj in this.BattleObjects)
        {
            // Skips dead and escaping objects, so their meters keep their last state.
            if (0 < obj.GetTempBattlePlaceStatus().hp && 
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                obj.AdjustMeter();
            }
        }
    }

    /// <summary>
    /// 敵が減ったかどうか
    /// </summary>
    /// <returns><c>true</c>, if enemy decrease was ised, <c>false</c> otherwise.</returns>
	public bool IsEnemyDecrease()
	{
        // Returns true as soon as one monster is found at 0 hp or below. Non-monster objects at 0
        // hp do not count.
        var flag = false;
		foreach (var obj in BattleObjects)
		{
			if (IsMonster(obj) && obj.GetTempBattlePlaceStatus().hp <= 0)
			{
				flag = true;
				break;
			}
		}

		return flag;
	}
    /// <summary>
    /// 敵殲滅チェック.
    /// </summary>
    public bool EnemyZeroCheck()
    {
        // With a boss present the result depends only on the boss, whatever state the regular
        // enemies are in.
        if (BossObject != null)
        {
            if(!BossObject.IsAlive)
            {
                return true;
            }
            return false;
        }

        // No monsters recorded by ObjectDisplay counts as already cleared.
        if (enemyCount <= 0)
        {
            return true;
        }
        
        var isZero = false;
        int killedEnemyCounter = 0;

        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj) && !(obj.IsAlive))
            {
                killedEnemyCounter++;
            }
        }

        // Example: enemyCount 5 with 5 dead monsters gives 0, so the field is cleared. This
        // assumes the list still holds the same monsters that were counted.
        var leftEnemyCounter = enemyCount - killedEnemyCounter;

        if (leftEnemyCounter <= 0)
        {
            isZero = true;
        }

        IsZeroEnemy = isZero;

        return isZero;
    }

    /// <summary>
    /// 敵の属性ごとのノックアウト回数を記録する
    /// </summary>
    /// <param name="obj"></param>
    public void SetKnockOutCount(GameBattleObjectBase obj)
    {
        // Non-monsters are ignored. The first knock-out of an attribute adds a 1; later ones
        // increment it, so two knock-outs of one attribute leave 2.
        if (IsMonster(obj))
        {
            var attribute = obj.EnemyAttribute;
            if (knockOutCountDic.ContainsKey(attribute))
            {
                knockOutCountDic[attribute]++;
            }
            else
            {
                knockOutCountDic.Add(attribute,1);
            }
        }
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so changes made by the caller show up in
    /// later tallies.
    /// </summary>
    public Dictionary<GameDefine.AttributeType, int> GetKnockOutCountDic() { return knockOutCountDic; }

    public void ResetKnockOutCountDic()
    {
        // Guards the case where Awake has not yet created the dictionary.
        if(knockOutCountDic != null)
        {
            knockOutCountDic.Clear();
        }

        Debug.Log(InGameLogUtility.Log("++++++++++++++ ResetKnockOutCountDic ++++++++++++++"));
    }

    /// <summary>
    /// 敵の数を返す.
    /// </summary>
    /// <returns>The count.</returns>
    private int EnemyCount()
    {
        // Counts monsters in BattleObjects only; the boss is not included.
        int count = 0;
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj))
            {
                count++;
            }
        }
        return count;
    }


    /// <summary>
    /// おかわりチェック.
    /// </summary>
    public void BossTurnOkawari()
    {
        // Requires BossObject to be assigned, since it is dereferenced without a check. The
        // okawari flag is set only when the boss is not repeating and at least one monster is
        // down.
        if (!BossObject.GetTempBattlePlaceStatus().isRepeat && IsEnemyDecrease())
        {
            GameInGameDataManager.GetTempQuestStatus().SetOkawariStatus(true);
        }
    }

    /// <summary>
    /// Resets the hit flag.
    /// ヒットフラグを全部解除する.
    /// </summary>
    public void ResetHitFlag()
    {
        // Regular objects are reset only when hit; the boss is reset whenever present.
        foreach (var obj in BattleObjects)
        {
            if (obj.IsHit)
            {
                obj.InitHit();
            }
        }
        if (BossObject != null)
        {
            BossObject.InitHit();
        }
    }

    /// <summary>
    /// Collects monsters, then the boss, that are alive, flagged to attack the player and carry
    /// damage above zero. A damage of 0 leaves an attacker out.
    /// </summary>
    public List<GameBattleObjectBase> GetPlayerAttackEnemys()
    {
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj) && obj.IsAlive && obj.IsAttackPlayer && 0 < obj.ToPlayerDamage)
            {
                list.Add(obj);
            }
        }

        if (BossObject != null && BossObject.IsAlive && BossObject.IsAttackPlayer && 0 < BossObject.ToPlayerDamage)
        {
            Debug.LogWarning(BossObject.BattleObjType + " isAlive: " + BossObject.IsAlive + "   " + BossObject.IsAttackPlayer + "    " + BossObject.ToPlayerDamage);
            list.Add(BossObject);
        }
        return list;
    }
    public void ResetAttackPlayerFlags()
    {
        // Clears both the attack flag and the pending damage, so the next GetPlayerAttackEnemys
        // starts from an empty set.
        foreach (var obj in BattleObjects)
        {
            if (obj != null)
            {
                obj.ResetAttackPlayerFlag();
                obj.ResetToPlayerDamage();
            }
        }

        if (BossObject != null)
        {
            BossObject.ResetAttackPlayerFlag();
            BossObject.ResetToPlayerDamage();
        }
    }

    /// <summary>
    /// Applies the same defence value to alive monsters and an alive boss. Dead ones keep their
    /// previous defence setting.
    /// </summary>
    public void SetEnemyDefence(int def)
    {
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj))
            {
                if (obj.IsAlive)
                {
                    obj.GetTempBattlePlaceStatus().SetDefence(def);
                }
            }
        }

        if (BossObject != null && BossObject.IsAlive)
        {
            BossObject.GetTempBattlePlaceStatus().SetDefence(def);
        }
    }

    /// <summary>
    /// Counterpart of SetEnemyDefence with the same filter. An object that died in between is not
    /// reset.
    /// </summary>
    public void ResetEnemyDefence()
    {
        foreach (var obj in BattleObjects)
        {
            if (IsMonster(obj))
            {
                if(obj.IsAlive)
                {
                    obj.GetTempBattlePlaceStatus().ResetDefence();
                }
            }
        }

        if (BossObject != null && BossObject.IsAlive)
        {
            BossObject.GetTempBattlePlaceStatus().ResetDefence();
        }
    }
    /// <summary>
    /// ターン数を足す.
    /// </summary>
    /// <param name="addTurn">addTurn.</param>
    public void EnemyAddTurn(int addTurn)
    {
        // Only living, active, non-escaping monsters gain turns, and each one's turn display is
        // refreshed at once.
        foreach (var obj in BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp &&
                IsMonster(obj) &&
                obj.gameObject.activeInHierarchy &&
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                obj.AddBattleObjectTurn(addTurn);
                obj.TurnDisplayUpdate();
            }
        }

        // The boss turn is added through the boss data in the temp battle status rather than
        // BossObject. BossTurnDisplayUpdate then refreshes the on-field boss, and logs an error if
        // BossObject is null.
        if (GameInGameDataManager.GetTempBattleStatus().boss != null &&
            0 < GameInGameDataManager.GetTempBattleStatus().boss.hp)
        {
            GameInGameDataManager.GetTempBattleStatus().boss.AddTurn(addTurn);
            BossTurnDisplayUpdate();
        }
    }

    /// <summary>
    /// ターン数を足す(属性DEFで)
    /// </summary>
    /// <param name="addTurn">addTurn.</param>
    public void EnemyAddTurn(int addTurn ,GameDefine.AttributeType attribute)
    {
       
        
        // Same filter as the plain overload, plus a match on EnemyAttribute. Enemies of other
        // attributes are left unchanged.
        foreach (var obj in BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp &&
                IsMonster(obj) &&
                obj.gameObject.activeInHierarchy &&
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                Debug.Log(obj.name + " | " + attribute);
                
                if (obj.EnemyAttribute == attribute)
                {
                    obj.AddBattleObjectTurn(addTurn);
                    obj.TurnDisplayUpdate();
                }
                
            }
        }

        // The boss gains turns only when its attribute type in the temp battle status equals the
        // given attribute.
        if (GameInGameDataManager.GetTempBattleStatus().boss != null &&
            0 < GameInGameDataManager.GetTempBattleStatus().boss.hp &&
            GameInGameDataManager.GetTempBattleStatus().boss.attributeType == attribute)
        {
            GameInGameDataManager.GetTempBattleStatus().boss.AddTurn(addTurn);
            BossTurnDisplayUpdate();
        }
    }

    /// <summary>
    /// Same per-enemy update as EnemyAddTurn, with the boss left unchanged.
    /// </summary>
    public void EnemyAddTurnNoBoss(int addTurn)
    {
        foreach (var obj in BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp &&
                IsMonster(obj) &&
                obj.gameObject.activeInHierarchy &&
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                obj.AddBattleObjectTurn(addTurn);
                obj.TurnDisplayUpdate();
            }
        }
    }
    /// <summary>
    /// ショット開始.
    /// ヒットチェック前に呼び出される.
    /// </summary>
    public void ShotStart()
    {
        // Inactive list objects are skipped, but the boss is notified whenever present.
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy)
            {
                obj.OnShotStart();
            }
        }
        if (BossObject != null)
        {
            BossObject.OnShotStart();
        }
    }
    /// <summary>
    /// ショット終了.
    /// ヒットチェック後に呼び出される.
    /// この時点ではまだ判定も入り組んでいて、
    /// 「こっから判定を消す処理をする」というようなものに向いている.
    /// </summary>
    public void ShotComp()
    {
        // Same active filter as ShotStart. Per the summary, this runs after hit checks and before
        // ShotResult.
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy)
            {
                obj.OnShotComp();
            }
        }
        if (BossObject != null)
        {
            BossObject.OnShotComp();
        }
    }
    /// <summary>
    /// ショットが終わったらこれが飛んでくる
    /// 「この処理が終わるぐらいに消える」だったり、「ストーリーの区切りだったら消える」だったり、
    /// 始動的なものはこちらに記述する
    /// </summary>
    public void ShotResult()
    {
        // Besides each object's own OnShotResult, an OnResult message is passed to
        // GameStatusController for the same object; the boss gets both as well.
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy)
            {
                obj.OnShotResult();
                MonoBehaviourExtendSingleton<GameStatusController>.Instance.Execute(obj.gameObject, GameStatusController.MessageEnum.OnResult);
            }
        }
        if (BossObject != null)
        {
            BossObject.OnShotResult();
            MonoBehaviourExtendSingleton<GameStatusController>.Instance.Execute(BossObject.gameObject, GameStatusController.MessageEnum.OnResult);
        }
    }

    /// <summary>
    /// Only active list objects and any present boss receive the skill-launch notice.
    /// </summary>
    public void SkillLounch()
    {
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy)
            {
                obj.OnSkillLaunch();
            }
        }
        if (BossObject != null)
        {
            BossObject.OnSkillLaunch();
        }
    }

    /// <summary>
    /// Sets the global penetration flag and applies the same value to every active non-obstacle.
    /// Obstacles are handled separately by ObstaclePenetration.
    /// </summary>
    public void Penetration(bool isPenetration = true)
    {
        GameCommonStatus.IsPenetration = isPenetration;

        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && obj.BattleObjType != GameDefine.BattleObjType.OBSTACLE)
            {
                obj.SetPenetration(isPenetration);
            }
        }
    }

    /// <summary>
    /// Affects obstacles only and leaves GameCommonStatus.IsPenetration unchanged.
    /// </summary>
    public void ObstaclePenetration(bool isPenetration = true)
    {
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
            {
                obj.SetPenetration(isPenetration);
            }
        }
    }

    /// <summary>
    /// Turns colliders off for four exact obstacle types, then back on after 0.1 seconds. The type
    /// test is an exact GetType match, so subclasses of these types are not affected.
    /// </summary>
    public void ObstacleSmall()
    {
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
            {
                if (obj.GetType() == typeof(GameBattleObjectObstacle) || 
                    obj.GetType() == typeof(GameBattleObjectObstacleAttribute) ||
                    obj.GetType() == typeof(GameBattleObjectObstacleMove) ||
                    obj.GetType() == typeof(GameBattleObjectObstacleRotation)
                    )
                {
                    Collider col = obj.GetComponent<Collider>();
                    col.enabled = false;
                }
            }
        }

        // The restore pass re-checks activeInHierarchy. An obstacle deactivated during the 0.1
        // seconds keeps its collider disabled.
        Delayed.Execute(() =>
        {
            foreach (var obj in BattleObjects)
            {
                if (obj.gameObject.activeInHierarchy && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
                {
                    if (obj.GetType() == typeof(GameBattleObjectObstacle) ||
                        obj.GetType() == typeof(GameBattleObjectObstacleAttribute) ||
                        obj.GetType() == typeof(GameBattleObjectObstacleMove) ||
                        obj.GetType() == typeof(GameBattleObjectObstacleRotation)
                        )
                    {
                        Collider col = obj.GetComponent<Collider>();
                        col.enabled = true;
                    }
                }
            }
        }, 0.1f);
    }

    /// <summary>
    /// Uses is checks, so subclasses of these hazard obstacles match too. Nothing in this class
    /// turns the colliders back on or clears isLevitate.
    /// </summary>
    public void ObstaclePenetrationLevitate()
    {
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
            {
                if (obj is GameBattleObjectObstacleDamage ||
                    obj is GameBattleObjectObstacleSlip ||
                    obj is GameBattleObjectObstacleDirChange ||
                    obj is GameBattleObjectObstacleSpeedChange ||
                    obj is GameBattleObjectObstacleBomb
                    )
                {
                    Collider col = obj.GetComponent<Collider>();
                    col.enabled = false;
                    obj.isLevitate = true;
                }
            }
        }
    }

    /// <summary>
    /// Sends the same four exact obstacle types as ObstacleSmall to the DEATH pattern; other
    /// obstacle kinds stay.
    /// </summary>
    public void ObstacleDestroy()
    {
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
            {
                if (obj.GetType() == typeof(GameBattleObjectObstacle) ||
                    obj.GetType() == typeof(GameBattleObjectObstacleAttribute) ||
                    obj.GetType() == typeof(GameBattleObjectObstacleMove) ||
                    obj.GetType() == typeof(GameBattleObjectObstacleRotation)
                    )
                {
                    obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DEATH);
                }
            }
        }
    }

    /// <summary>
    /// スイッチの引っ張りを行う
    /// </summary>
    public void SwitchPush()
    {
        // Only switches whose Switch state is currently off receive OnSwitch. DontRequireReceiver
        // means a switch without that handler is passed over silently.
        FilterdAction((item) =>
        {
            if (!item.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Switch))
            {
                item.SendMessage("OnSwitch", SendMessageOptions.DontRequireReceiver);
            }
        },
        typeof(GameBattleObjectObstacleSwitchBase),
        typeof(GameBattleObjectObstacleSwitchBlue),
        typeof(GameBattleObjectObstacleSwitchDark),
        typeof(GameBattleObjectObstacleSwitchGreen),
        typeof(GameBattleObjectObstacleSwitchLight),
        typeof(GameBattleObjectObstacleSwitchRed),
        typeof(GameBattleObjectObstacleSwitchSlip));
        // Saves after switching so the new switch states are stored with the quest.
        DataManager.QuestGenericSave();
    }

    /// <summary>
    /// スイッチの切り替えを行う
    /// </summary>
    public void SwitchPull()
    {
        // Mirror of SwitchPush: only switches currently on receive OffSwitch.
        FilterdAction((item) =>
        {
            if (item.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Switch))
            {
              item.SendMessage("OffSwitch", SendMessageOptions.DontRequireReceiver);
            }
        },
        typeof(GameBattleObjectObstacleSwitchBase),
        typeof(GameBattleObjectObstacleSwitchBlue),
        typeof(GameBattleObjectObstacleSwitchDark),
        typeof(GameBattleObjectObstacleSwitchGreen),
        typeof(GameBattleObjectObstacleSwitchLight),
        typeof(GameBattleObjectObstacleSwitchRed),
        typeof(GameBattleObjectObstacleSwitchSlip));
        DataManager.QuestGenericSave();
    }

    public void DisplaySlipObject()
    {
        // Runs for every exact GameBattleObjectObstacleSlipSkill entry, whatever its current
        // state, and saves afterwards.
        FilterdAction((item) =>
        {
            //存在しているスリップオブジェクトの成立フラグとHPリセット
            item.GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.SkillSlip, true);
            item.GetTempBattlePlaceStatus().ResetHp();
            //スモークを出す
            var pos = item.transform.localPosition;
            // The smoke effect is taken from a pool and played at the object's local position.
            var fx = GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath);
            fx.PlayEffect(pos);

            item.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);
            //オブジェクトをかるく表示させたら終わり

            foreach (Transform t in item.transform)
            {
                t.localScale = Vector3.one;
            }
        },
        typeof(GameBattleObjectObstacleSlipSkill));
        DataManager.QuestGenericSave();
    }

    public void DisplayEnhancementObject()
    {
        FilterdAction((item) =>
        {
            // Only enhancement obstacles that are down (hp below 1) are re-displayed; standing
            // ones keep their hp and pattern.
            if (item.GetTempBattlePlaceStatus().hp < 1)
            {
                item.GetTempBattlePlaceStatus().AddHp(-item.GetTempBattlePlaceStatus().maxHp);
                item.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);
            }
        },
        typeof(GameBattleObjectObstacleEnhancement));
        DataManager.QuestGenericSave();
    }

    /// <summary>
    /// Reports an alive enhancement obstacle and the 1.5 second wait its appearance adds; any other
    /// object gives false and 0.
    /// </summary>
    bool IsBossEnhancedCheck(GameBattleObjectBase obj,out float wait)
    {
        wait = 0;
        if (obj is GameBattleObjectObstacleEnhancement && obj.IsAlive)
        {
            wait += 1.5f;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Hidden objects are ignored and the wait value is discarded; true means at least one visible,
    /// alive enhancement obstacle exists.
    /// </summary>
    public bool IsBossEnhancedCheck()
    {
        float num;
        foreach(var obj in BattleObjects)
        {
            if(obj.IsHidden)
            {
                continue;
            }
            if (IsBossEnhancedCheck(obj,out num))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sends active objects whose exact runtime type is in the list to DEATH. An empty argument
    /// list does nothing.
    /// </summary>
    public void FilterdDestroy(params Type[] destroyType)
    {
        var list = new List<Type>();

        list.AddRange(destroyType);
        if (0 >= list.Count)
        {
            return;
        }

        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy &&
                list.Exists((t) => t == obj.GetType()))
            {
                obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DEATH);
            }
        }
    }

    /// <summary>
    /// Unlike FilterdDestroy, there is no active check, so inactive objects of a matching type also
    /// get the action. A null action or empty type list does nothing.
    /// </summary>
    public void FilterdAction(Action<GameBattleObjectBase> action, params Type[] type)
    {
        var list = new List<Type>();
        list.AddRange(type);
        if (0 >= list.Count)
        {
            return;
        }

        foreach (var obj in BattleObjects)
        {
            if (list.Exists((t) => t == obj.GetType()) &&
        action != null)
            {
                action(obj);
            }
        }
    }

    /// <summary>
    /// Same as the Type overload, but matches on BattleObjType, so all subclasses sharing that
    /// category are included.
    /// </summary>
    public void FilterdAction(Action<GameBattleObjectBase> action, params GameDefine.BattleObjType[] type)
    {
        var list = new List<GameDefine.BattleObjType>();
        list.AddRange(type);
        if (0 >= list.Count)
        {
            return;
        }

        foreach (var obj in BattleObjects)
        {
            if (list.Exists((t) => t == obj.BattleObjType) &&
        action != null)
            {
                action(obj);
            }
        }
    }

    /// <summary>
    /// Hit monsters that still have hp, then the boss under the same rule.
    /// </summary>
    public List<GameBattleObjectBase> GetHitBattleObject()
    {
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in BattleObjects)
        {
            if (obj.IsHit)
            {
                if (obj.GetTempBattlePlaceStatus().hp > 0 && IsMonster(obj))
                {
                    list.Add(obj);
                }
            }
        }
        if (BossObject != null && BossObject.IsHit && BossObject.GetTempBattlePlaceStatus().hp > 0)
        {
            list.Add(BossObject);
        }
        return list;
    }

    /// <summary>
    /// Monsters at 0 hp or below; the boss is never included.
    /// </summary>
    public List<GameBattleObjectBase> GetKnockOutBattleObject()
    {
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in BattleObjects)
        {
            if (obj.GetTempBattlePlaceStatus().hp <= 0 && IsMonster(obj))
            {
                list.Add(obj);
            }
        }
        return list;
    }

    /// <summary>
    /// ヒットしている全部のオブジェクト.
    /// </summary>
    /// <returns>The hit battle object.</returns>

    public List<GameBattleObjectBase> GetHitAllBattleObject()
    {
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in BattleObjects)
        {
            if (obj.IsHit && IsMonster(obj))
            {
                list.Add(obj);
            }
        }
        return list;
    }

    /// <summary>
    /// 範囲内のオブジェクトを取得する.
    /// </summary>
    public List<GameBattleObjectBase> GetRange(Vector3 worldPos, float radius)
    {
        var objs = BattleObjects;
        var list = new List<GameBattleObjectBase>();
        foreach (var obj in objs)
        {
            // Compares squared distances, which avoids a square root. The test is strict: with
            // radius 2 the limit is 4, so an object exactly 2 units away is left out.
            if ((obj.transform.position - worldPos).sqrMagnitude < radius * radius)
            {
                list.Add(obj);
            }
        }
        return list;
    }

    /// <summary>
    /// 範囲内のオブジェクトにアクションを起こす.
    /// </summary>
    public void RangeAction(Vector3 worldPos, float radius, Action<GameBattleObjectBase> action)
    {
        // GetRange covers every list object of any type or hp; the boss is tested separately below
        // with the same strict radius.
        var list = GetRange(worldPos, radius);
        foreach (var item in list)
        {
            action(item);
        }
        if (BossObject != null)
        {
            if ((BossObject.transform.position - worldPos).sqrMagnitude < radius * radius)
            {
                action(BossObject);
            }
        }
    }


    public void EnemyEscapeCheck()
    {
        // No escape counting until the tutorial is over, and none on simultaneous presses.
        if (TutorialManager.IsTutorialEnd == false)
        {
            return;
        }

        //同時押しはここで弾く
        if (GameCommonStatus.IsMultipleAttack == true)
        {
            return;
        }

        foreach (var obj in this.BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp 
                && IsMonster(obj) 
                && false == obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape)
            )
            {
                // Each living monster not already escaping advances its escape count by the
                // ratio's AddEscapeTurn.
                obj.EscapeCount(GameInGameDataManager.GetInGameDataRatio().AddEscapeTurn);
            }
        }
    }

    /// <summary>
    /// 敵TURNによる撃破処理込みの行動を行わせる.
    /// </summary>
    public float EnemyTurnExecute()
    {
        // Shared by both scheduled sequences below. Each step adds its interval, so whichever
        // sequence runs second continues from where the first one stopped.
        var delayTime = 0f;

        // Sum of all attack and turn intervals, returned to the caller as the total time. Example:
        // one attack of 1.0 and one turn action of 0.5 give 1.5.
        var sumTime = 0f;

        //時間順
        var turnExecuteList = new List<SequenceProcessData>();

        //固定数(0~) 招聘術用
        var attackOrderList = new List<SequenceProcessData>();

        foreach (var obj in BattleObjects)
        {
            //ターンに紐付いているアタック
            if(obj != null && obj.gameObject.activeInHierarchy && obj.IsAttack && obj.GetTempBattlePlaceStatus().hp > 0)
            {
                // The next attack is decided first, so the order and time read just after reflect
                // that choice.
                obj.DecideNextAttack();
                var attackData = new SequenceProcessData();
                attackData.Order = obj.GetAttackOrder();
                attackData.Obj = obj;
                attackData.IntervalTime = obj.GetAttackTime();
                attackOrderList.Add(attackData);                
                
                sumTime += attackData.IntervalTime;
            }

            // The same object can land in both lists: it can attack and also have a turn action.
            if (obj != null && obj.IsAlive && obj.IsTurnExecute())
            {                
                var turnData = new SequenceProcessData();
                turnData.Order = obj.GetTurnExecuteOrder();
                turnData.Obj = obj;
                turnData.IntervalTime = obj.GetTurnExecuteTime();
                turnExecuteList.Add(turnData);

                sumTime += turnData.IntervalTime;
            }
        }

        var executeTime = 0f;

        if (turnExecuteList != null && 0 < turnExecuteList.Count)
        {
            // Ascending by Order. List.Sort is not stable, so entries with equal Order have no
            // fixed relative sequence.
            turnExecuteList.Sort((a, b) =>
            {
                return a.Order - b.Order;
            });

            // Each object's DelayAttackTime is its start offset. Example: intervals 0.5 and 0.8
            // give delays 0, 0.5, and the next entry starts at 1.3.
            Delayed.Execute(() =>
            {
                foreach (var data in turnExecuteList)
                {
                    var obj = data.Obj;
                    obj.DelayAttackTime = delayTime;
                    obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.TURN);
                    obj.ResetAttackFlag();
                    delayTime += data.IntervalTime;
                }
            }, executeTime);
        }

        if (attackOrderList != null && 0 < attackOrderList.Count)
        {
            attackOrderList.Sort((a, b) =>
            {
                return a.Order - b.Order;
            });

            Delayed.Execute(() =>
            {
                foreach (var data in attackOrderList)
                {
                    var obj = data.Obj;
                    obj.DelayAttackTime = delayTime;
                    obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.ATTACK);
                    obj.ResetAttackFlag();
                    delayTime += data.IntervalTime;
                }
            }, executeTime);
        }

        // Called directly, not in the delayed callbacks, so obstacle hp is restored as soon as the
        // sequences are scheduled.
        ObstacleHPReset();

        return sumTime;
    }

    private void ObstacleHPReset()
    {
        foreach (var obj in BattleObjects)
        {
            // Only obstacles still standing are restored. Obstacles that are not
            // GameBattleObjectObstacle always reset, while those that are can opt out through
            // DontRecoverHP.
            if (obj.GetTempBattlePlaceStatus().hp > 0 && obj.BattleObjType == GameDefine.BattleObjType.OBSTACLE)
            {
                GameBattleObjectObstacle obs = obj as GameBattleObjectObstacle;
                if (null == obs || obs.DontRecoverHP() == false)
                {
                    obj.GetTempBattlePlaceStatus().ResetHp();
                }
            }
        }
    }

    /// <summary>
    /// 敵皆撃                .
    /// </summary>
    public void EnemyAllHit()
    {
        // Clears the meter before DEATH for every active monster; inactive ones are left as they
        // are.
        foreach (var obj in BattleObjects)
        {
            if (obj.gameObject.activeInHierarchy && IsMonster(obj))
            {
                obj.MeterClear();
                obj.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DEATH);
            }
        }
        // List.Remove takes out only the first null entry, if any.
        BattleObjects.Remove(null);
    }
    /// <summary>
    /// 全オブジェクトを抹殺する.
    /// </summary>
    public void ObjectAllDestroy()
    {
        Debug.Log(InGameLogUtility.UpdateValue("ObjectAllDestroy"));

        foreach (var obj in BattleObjects)
        {
            if (obj != null)
            {
                // Each object's conditions are torn down before the object itself is destroyed.
                obj.DestroyCondition();
                obj.DestroyBattleObject();
            }
        }
        BattleObjects.Remove(null);

        // After this the list is empty, so count-based checks see zero until new objects are
        // added.
        BattleObjects.Clear();

        //マップにゲスト参戦オブジェクト受け渡し
        GameCommonReference.QuestUnitManager.BgContainer.OtherHide();
    }

    public void ShowEnemyIcon()
    {
        foreach (var obj in BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp && IsMonster(obj) &&
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                // Only the three enemy categories get an attribute icon; other monster types are
                // passed over.
                switch (obj.BattleObjType)
                {
                    case GameDefine.BattleObjType.MONSTER:
                    case GameDefine.BattleObjType.MID_BOSS:
                    case GameDefine.BattleObjType.BOSS:
                        obj.ShowIcon(GameEnemyInfoIcon.EnemyIconType.Attribute);
                        break;
                }
            }
        }
    }

    public void HideEnemyIcon()
    {
        foreach (var obj in BattleObjects)
        {
            if (obj == null)
            {
                continue;
            }
            obj.HideIcon();
        }
    }

    public void ShowEnemy3DUI(string prefabName)
    {
        // Normal slash mode uses the current attribute; any other mode uses the current skill's
        // attribute instead.
        GameDefine.AttributeType attributeType=GameCommonReference.NowAttributeType;

        if (GameCommonStatus.GameSlashMode.NORMAL!=GameCommonStatus.SlashMode)
        {
            attributeType = GameCommonReference.CurrentSkillAttributeType;
        }

        foreach (var obj in BattleObjects)
        {
            if (0 < obj.GetTempBattlePlaceStatus().hp && IsMonster(obj) &&
                !obj.GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
            {
                switch (obj.BattleObjType)
                {
                    case GameDefine.BattleObjType.MONSTER:
                    case GameDefine.BattleObjType.MID_BOSS:
                    case GameDefine.BattleObjType.BOSS:

                        string assetName = prefabName;
                        var ratio = GameInGameDataManager.AttributeChecker(attributeType, obj.EnemyAttribute);

                        // Suffix chosen from the attribute ratio. With prefab name "Mark", 0.5
                        // shows "Mark_down" and 1.5 shows "Mark_up". Exactly 1.0 breaks out of the
                        // switch, and no 3D UI is shown.
                        if (ratio<1.0f)
                        {
                            assetName += "_down";
                        }
                        else if (ratio > 1.0f)
                        {
                            assetName += "_up";
                        }
                        else
                        {
                            break;
                        }

                        obj.Show3DUI(assetName);
                        break;
                }
            }
        }
    }

    public void HideEnemy3DUI()
    {
        foreach (var obj in BattleObjects)
        {
            if(obj==null)
            {
                continue;
            }
            obj.Hide3DUI();
        }
    }

    /// <summary>
    /// Runs only when skills are enabled and the game is in a continue. isAbilityContinue is never
    /// cleared in this class, so only the first qualifying call on this component reaches the
    /// objects.
    /// </summary>
    public void AbilityContinue()
    {
        if (GameCommonStatus.IsHimeSkillDisable)
        {
            return;
        }
        if (!(GameCommonStatus.IsContinue))
        {
            return;
        }
        if (isAbilityContinue)
        {
            return;
        }
        isAbilityContinue = true;
        foreach (var obj in BattleObjects)
        {
            if (obj != null && !obj.IsHidden)
            {
                obj.AbilityContinue();
            }
        }
        if (BossObject != null && !BossObject.IsHidden)
        {
            BossObject.AbilityContinue();
        }
    }

    public void BossOnStage()
    {
        if (BossObject == null)
        {
            Debug.LogError("#### BossObject Null!!");
            return;
        }
        // Logs an error and returns if there is no boss.
        BossObject.ChangeActionPattern(GameBattleObjectBase.ActionPattern.DISPLAY);
    }

    /// <summary>
    /// Boss counterpart of EnemyTurnCheck, with the same multi-press and attack-pattern skips but
    /// no sub-turn count check.
    /// </summary>
    public void BossTurnCheck()
    {
        if (BossObject == null)
        {
            Debug.LogError("#### BossObject Null!!");
            return;
        }

        //同時押しはここで弾く
        if (GameCommonStatus.IsMultipleAttack == true)
        {
            return;
        }

        switch (GameCommonStatus.AttackPattern)
        {
            case GameCommonStatus.GameAttackPattern.SLASH_HIT:
            case GameCommonStatus.GameAttackPattern.ALL_HIT:
                break;

            default:
                BossObject.TurnChecker();
                break;
        }
    }

    /// <summary>
    /// Shared by both EnemyAddTurn overloads after the boss data has gained turns.
    /// </summary>
    private void BossTurnDisplayUpdate()
    {
        if (BossObject == null)
        {
            Debug.LogError("#### BossObject Null!!");
            return;
        }
        BossObject.TurnDisplayUpdate();
    }

    public void SwitchBomb(float damageRatio)
    {
        foreach (var obj in BattleObjects)
        {
            // Checks activeSelf rather than activeInHierarchy, and matches the exact bomb type, so
            // a bomb subclass is not triggered.
            if (obj != null && !obj.IsHidden &&
                obj.GetType() == typeof(GameBattleObjectObstacleBomb) &&
                obj.gameObject.activeSelf)
            {
                // Each bomb gets the damage ratio with its Explosion message; a bomb without that
                // handler is passed over. The save below runs whether or not any bomb exploded.
                obj.SendMessage("Explosion",damageRatio, SendMessageOptions.DontRequireReceiver);
            }
        }

        DataManager.QuestGenericSave();
    }
}
