/*
 * Keeps the in-game battle state on a singleton and exposes it through static accessors. Each
 * helper (ratio component, combo manager component, player data, ability data, checker) is created
 * or attached on first use and then reused. Quest and battle status are fetched from DataManager
 * on every call and are never cached. Damage formulas combine player strength with ratios, combo
 * count and defence factors, and clamp the result to between 1 and GameDefine.GAME_DAMAGE_LIMIT.
 * HP methods apply changes through the quest status, then drive the UI numbers and animations. The
 * attribute-based PlayerHP overload can switch the game to game over.
 */
using UnityEngine;

using System.Collections.Generic;

//------------------------------------------------
// インゲームのデータ管理
//------------------------------------------------
public class GameInGameDataManager : TalsaRa.MonoBehaviourExtendSingleton<GameInGameDataManager> {
	//獲得コイン
	private int acquisitionCoins;
    /// <summary>
    /// Read only through GetInGameDataRatio, which fills this field on first use.
    /// </summary>
    private GameInGameDataRatio gameDataRatio;

    private GameSkillData skillData;
    /// <summary> プレイヤー固有データ </summary> 
	private GamePlayerData playerData;
    /// <summary> 能力データ </summary> 
	private GameAbilityData abilityData;
    /// <summary> インゲーム中の敵ステータスへの参照 </summary> 
	private List<TempBattlePlaceStatus> tempBattlePlaceStatuses;

    /// <summary> インゲームチェッカー </summary>
    private InGameChecker inGameChecker;
    /// <summary> コンボボーナス </summary>
    private GameInGameComboManager comboManager;

    private bool _awake = false;

    static System.Action ble;

    public GameInGameDataManager() {
    }

    /// <summary>
    /// Looks for an existing component on the singleton's GameObject first and adds one only if
    /// none is found, so every caller shares the same ratio component.
    /// </summary>
    public static GameInGameDataRatio GetInGameDataRatio() {
        if (Instance.gameDataRatio == null) {
            Instance.gameDataRatio = Instance.GetComponent<GameInGameDataRatio>();
            if (Instance.gameDataRatio == null) {
                Instance.gameDataRatio = Instance.gameObject.AddComponent<GameInGameDataRatio>();
            }
        }
        return Instance.gameDataRatio;
    }

    /// <summary>
    /// Uses the same find-or-add pattern as GetInGameDataRatio. ComboAdditive sends the
    /// "ComboBonus" message to the component returned here.
    /// </summary>
    public static GameInGameComboManager GetInGameComboManager() {
        if (Instance.comboManager == null) {
            Instance.comboManager = Instance.GetComponent<GameInGameComboManager>();
            if (Instance.comboManager == null) {
                Instance.comboManager = Instance.gameObject.AddComponent<GameInGameComboManager>();
            }
        }
        return Instance.comboManager;
    }

    /// <summary>
    /// Asks DataManager on every call, so the result always reflects whichever quest is current.
    /// </summary>
    public static ITempQuestStatus GetTempQuestStatus() {
        return DataManager.GetQuestStatus();
    }

    public static IHimeInfo GetPrincessInfo(int index) {
        return GetPlayerData().GetHimeInfo(index);
    }

    public static IHimeSkillInfo GetPrincessSkill(int index) {
        return GetPrincessInfo(index).skill;
    }

    public static IHimeLeaderSkillInfo GetPrincessLeaderSkill(int index) {
        return GetPrincessInfo(index).leaderSkill;
    }
    
    /// <summary>
    /// Returns null instead of throwing when the status or its ability list is missing, or when no
    /// is at or past the end of the list.
    /// </summary>
    public static HimeAbilityInfo GetPrincessAbility(int index, int no = 0) {
        var himeStatus = GetPlayerData().GetHimeStatus(index);
        if (himeStatus != null && himeStatus.abilities != null && himeStatus.abilities.Count > no) {
            return himeStatus.abilities[no];
        }
        return null;
    }

    /// <summary>
    /// An empty ability list comes back as null rather than as an empty list, so callers must check
    /// for null.
    /// </summary>
    public static List<HimeAbilityInfo> GetPrincessAbilities(int index) {
        var himeStatus = GetPlayerData().GetHimeStatus(index);
        if (himeStatus != null && himeStatus.abilities != null && himeStatus.abilities.Count > 0) {
            return himeStatus.abilities;
        }
        return null;
    }

    /// <summary>
    /// A missing skill maps to the enum's zero value.
    /// </summary>
    public static GameDefine.HimeSkillType GetPrincessSkillType(int index) {
        var def = GetPrincessSkill(index);
        return (GameDefine.HimeSkillType)(def == null ? 0 : def.GetHimeSkillType());
    }

    public static float ScoreRatio { get; set; }

    private void OnDestroy() {
    }
    
    /// <summary>
    /// Returns an empty string when DataManager has no room object information for objID.
    /// </summary>
    public static string GetAssetName(int objID) {
        string str = string.Empty;
        if (DataManager.GetRoomObjectInformation(objID) != null) {
            str = DataManager.GetRoomObjectInformation(objID).GetAssetName();
        }
        return str;
    }

    /// <summary>
    /// Falls back to NORMAL when there is no current battle, and logs the chosen type on every
    /// call.
    /// </summary>
    public static GameDefine.BattleType GetBattleType() {
        var type = GameDefine.BattleType.NORMAL;
        if (GetTempBattleStatus() != null) {
            type = GetTempBattleStatus().battleType;
        }
        Debug.Log(InGameLogUtility.UpdateValue("battleType : " + type));
        return type;
    }

    /// 現在戦闘情報の取得
    public static ITempBattleStatus GetTempBattleStatus() {
        // Guards only against a missing quest status; otherwise returns whatever GetNowBattle
        // gives.
        var status = GetTempQuestStatus();
        return status != null
                ? status.GetNowBattle()
                : null;
    }

    private List<TempBattlePlaceStatus> GetTempBattlePlaceStatuses() {
        // Unlike GetTempBattleStatus, this has no null checks, so it needs an active quest with a
        // current battle. ResetEnemyHP and ResetEnemySTR depend on it.
        return GetTempQuestStatus().GetNowBattle().battlePlace;
    }
    
    /// プレイヤー統合データ取得
    public static GamePlayerData GetPlayerData() {
        // Built on first access. ResetGamePlayerData clears the field so the next call starts from
        // a fresh GamePlayerData.
        if (Instance.playerData == null) {
            Instance.playerData = new GamePlayerData();
        }
        return Instance.playerData;
    }

    public static void ResetGamePlayerData() {
        Instance.playerData = null;
    }
    
    /// プレイヤーの攻撃力（1フィールド中は固定）
    public static int GetPlayerSTR() {
        // Uses the current princess's strength, with her serial number selecting the leader-skill
        // ratios.
        return Instance._GetPlayerSTR(
                GetInGameDataRatio().AddSTR
                , GetPlayerData().GetCurrentPrincessSTR()
                , GameNGUIManager.GetPrincessSerialNumber());
    }

    /// <summary>
    /// Same calculation as GetPlayerSTR, but uses the tap princess's strength and serial number.
    /// </summary>
    public static int GetTapPlayerSTR() {
        return Instance._GetPlayerSTR(
                GetInGameDataRatio().AddSTR
                , GetPlayerData().GetTapPrincessSTR()
                , GameNGUIManager.GetPrincessTapSerialNumber());
    }

    /// <summary>
    /// Shared strength formula. Leader-skill bonus, leader-skill ratio, leader ratio and ability
    /// ratio multiply the base; the skill ratio adds a separate share of the base; addSTR is added
    /// flat; the quest's subStrRatio scales the total.
    /// </summary>
    private int _GetPlayerSTR(float addSTR, float startStr, int himeIndex) {
        var lsBonus = GetInGameDataRatio().GetLSBonusAttackRatio(himeIndex);
        var lsRatio = GetInGameDataRatio().GetLSAttackRatio(himeIndex);
        var leaderRatio = GetInGameDataRatio().STRLeaderSkillRatio;
        var abilityRatio = GetInGameDataRatio().STRAbilityRatio;

        // Example: base 100, lsBonus 1, lsRatio 1.2, leaderRatio 1, abilityRatio 1.5 gives 180.
        // Skill ratio 0.2 adds 20 for 200, addSTR 10 brings it to 210, and subStrRatio 0.5 gives
        // 105.
        var multiplyRatio = lsBonus * lsRatio * leaderRatio;
        var skillRatio = GetInGameDataRatio().STRSkillRatio;
        var str = startStr * (multiplyRatio * abilityRatio);
        // skillRatio は Result に掛けられる値
        str += startStr * skillRatio;
        str += addSTR;
        str *= GetTempQuestStatus().subStrRatio;
        // Mathf.RoundToInt sends exact .5 values to the nearest even integer.
        var ret = Mathf.RoundToInt(str);
        return ret;
    }

    /// 能力データ
    public static GameAbilityData GetAbilityData() {
        if (Instance.abilityData == null) {
            Instance.abilityData = new GameAbilityData();
        }
        return Instance.abilityData;
    }

    /// <summary>
    /// The checker is created first because AttributeChecker and the attribute-based PlayerHP read
    /// the inGameChecker field directly, not through its lazy accessor.
    /// </summary>
    protected override void OnAwake() {
        GetInGameChecker();
        // 初期化
        acquisitionCoins = 0;
        GetInGameDataRatio();
    }

    public void InitQuestData() {
        GetPlayerData();
    }

    /// ＨＰのリセット
    public static void ResetHitPoint() {
        GetPlayerData().ResetHP();
        GetPlayerData().RefreshHP(true);
    }

    /// ＨＰのリセット表記更新のみ
    public static void RefreshHitPoint() {
        GetPlayerData().RefreshHP(true);
    }

    /// 攻撃間隔のリセット
    public static void ResetPlayerAttackTime() {
        GetPlayerData().ResetAttackTime();
    }
    
    /// コンボ数のリセット
    public static void ResetComboNum() {
        // While combos are set to carry over, the count is deliberately left unchanged.
        if (GameCommonStatus.IsComboContinue) {
            return;
        }

        GetPlayerData().ResetComboCount();
    }
    /// スピードのリセット
    public static void ResetPlayerSpeed() {
        GetPlayerData().ResetSpeed();
    }
    /// 攻撃力のリセット
    public static void ResetPlayerSTR() {
        GetPlayerData().ResetSTR();
    }
    
    /// プレイヤー攻撃変動のリセット
    public static void ResetPlayerSTRLeverage() {
        GetPlayerData().ResetSTRLeverage();
    }
    
    /// 逃走ターン
    public static void ResetAddEscapeTurn() {
        // 1 is the value this reset restores.
        GetInGameDataRatio().AddEscapeTurn = 1;
    }

    /// 敵の体力のリセット
    public static void ResetEnemyHP() {
        // Affects only the places of the current battle, and needs that battle to exist.
        foreach (var item in Instance.GetTempBattlePlaceStatuses()) {
            item.ResetHp();
        }
    }

    /// 敵の攻撃力のリセット
    public static void ResetEnemySTR() {
        foreach (var item in Instance.GetTempBattlePlaceStatuses()) {
            // Restores each place's attack from its stored baseStr.
            item.str = item.baseStr;
        }
    }
    
    //攻撃速度のリセット
    public static void ResetAttackTimeRatio() {
        GetInGameDataRatio().AttackTimeRatio = 1f;
    }

    /// プレイヤーの当たり判定をOFF
    public static void PlayerColliderOff() {
        // Turns off both rigidbody collision detection and the collider; PlayerColliderOn
        // re-enables the same two switches.
        GameCommonReference.PlayerTransform.rigidbody.detectCollisions = false;
        GameCommonReference.PlayerTransform.collider.enabled = false;
    }
    
    /// プレイヤーの当たり判定をON
    public static void PlayerColliderOn() {
        GameCommonReference.PlayerTransform.rigidbody.detectCollisions = true;
        GameCommonReference.PlayerTransform.collider.enabled = true;
    }

    /// ダメージ計算用の属性チェック（適正・不適正）
    public static float AttributeChecker(GameDefine.AttributeType playerType, GameDefine.AttributeType otherType) {
        // Adds a flat bonus on top of the multiplier; for example, 1.5 plus 0.2 returns 1.7.
        var attributeMultiply = Instance.inGameChecker.AttributeCheckMultiply(playerType, otherType);
        attributeMultiply += Instance.inGameChecker.AttributeAddBonus(playerType, otherType);
        return attributeMultiply;
    } 

    // インゲームチェック
    public static InGameChecker GetInGameChecker() {
        if (Instance.inGameChecker == null) {
            Instance.inGameChecker = new InGameChecker();
        }
        return Instance.inGameChecker;
    }
    

    /// プレイヤーの総攻撃力を取得
    /// C-054_AttributeAttack_Bug_20130621 オバーフローしたら丸める
    public static int PlayerAttackDamage(int damagePoint, float coefficient, float defence, float spDefence) {
        // Single-hit form: the top ratio is applied to damagePoint, then coefficient, defence and
        // spDefence multiply it, and the rounded result is clamped. Example: a top-ratio value of
        // 120 with coefficient 1.5, defence 0.5 and spDefence 1 gives 90.
        float topRatio = GetInGameDataRatio().GetTopRatio(damagePoint);
        var damage = topRatio * coefficient * defence * spDefence;
        return Mathf.Min(Mathf.Max(1, Mathf.RoundToInt(damage)), GameDefine.GAME_DAMAGE_LIMIT);
    }
    
    // プレイヤーの総攻撃力を取得 (Pluralattack対応)
    public static int PlayerAttackDamage(
        out int baseDamage,
        out int trueDamage,
        out bool isSpecial,
        float coefficient
        , float defence
        , float spDefence
        , string playerTag
        , int damageCnt
        , float weakPointRatio
    ) {
        float firstRatio = 1f;
        // The combo count minus one, floored at zero, so hits with a count of 0 or 1 both count as
        // the opening hit.
        var comboCnt = GetPlayerData().GetComboCount() - 1 < 0 ? 0 : GetPlayerData().GetComboCount() - 1;
        float enemyAtti = 1f;
        var attributeMultiply = GetInGameChecker().DamageBonusRatio();
        var addBonus = GetInGameDataRatio().AddComboBonus;
        float attackPoint = GetPlayerSTR();
        var plural = GetInGameDataRatio().PluralAttackRatio;
        var weekDef = defence;

        // On the opening hit, the top ratio replaces the plain strength and the first-attack
        // ability flag is cleared. On later hits, firstRatio grows linearly: addBonus 0.05 with
        // comboCnt 4 gives 1.2.
        if (playerTag == "Player") {
            if (comboCnt < 1) {
                attackPoint = GetInGameDataRatio().GetTopRatio(attackPoint);
                addBonus      = 0f;
                GetAbilityData().SetFirstAttack(false, 1);
            } else {
                firstRatio = 1.0f + addBonus * comboCnt;
            }

            // A ratio of exactly 1 makes defence 1. Any other positive ratio moves defence toward
            // 1 by that fraction: defence 0.6 with ratio 0.5 becomes 0.6 + 0.4 × 0.5 = 0.8. A
            // ratio of zero or less leaves defence unchanged.
            if (GetInGameDataRatio().EnemyDefenceRatio == 1f) {
                weekDef = GetInGameDataRatio().EnemyDefenceRatio;
            } else if (GetInGameDataRatio().EnemyDefenceRatio > 0f) {
                weekDef +=  (1f - weekDef) * GetInGameDataRatio().EnemyDefenceRatio;
            }
        } else {
            // For any tag other than "Player", attack is scaled by 0.6, firstRatio stays 1, the
            // plural ratio is zeroed and the attribute multiplier is neutral.
            enemyAtti = 0.6f;
            addBonus    = GetInGameDataRatio().AddComboBonus * 0.1f;
            plural      = 0f;
            attributeMultiply = 1f;
        }
        // Only the Player path can set isSpecial, because the other path forces the multiplier to
        // 1.
        isSpecial = attributeMultiply > 1.0f;
        // 複数回ダメージ
        if (GetInGameDataRatio().GetPluralAttackCount() - damageCnt > 0) {
            attackPoint *= plural;
        }

        // The two results differ only in coefficient: baseDamage leaves it out and trueDamage
        // includes it. Both are rounded and clamped, and trueDamage is the return value.
        var damage = attackPoint * enemyAtti * attributeMultiply * firstRatio * weekDef * spDefence * weakPointRatio;
        var trueDam = attackPoint * enemyAtti
                * attributeMultiply * (firstRatio * coefficient) * weekDef * spDefence * weakPointRatio;
        baseDamage = Mathf.Min(Mathf.Max(1, Mathf.RoundToInt(damage)), GameDefine.GAME_DAMAGE_LIMIT);
        trueDamage = Mathf.Min(Mathf.Max(1, Mathf.RoundToInt(trueDam)), GameDefine.GAME_DAMAGE_LIMIT);
        return trueDamage;
    }
    
    /// プレイヤー所持金消失処理
    public static int PlayerMoneyDrop(int point) {
        // Scales the loss by the player's total defence ratio. A rounded result of zero skips the
        // motion, effects, sound and counter change.
        var rPoint = Mathf.RoundToInt(point * GetInGameDataRatio().TotalPlayerDefRatio);
		//減るお金計算
		if (rPoint == 0) {
			return 0;
		}
		GameCommonAnimation.PlayerDamageMotion(false);
		GetTempBattleStatus().AddMinusMoney(rPoint);

        // Six identical coin effects are played at the player's position.
        Vector3 plPos = GameCommonReference.PlayerTransform.position;
        // 小分かれエフェクト
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);
        GameCommonAnimation.GetEffectPool(
                "FxCoins", GameCommonReference.FxRewardPath).PlayEffect(plPos, 0f, 1f, 1f);

        // The coin sound is started 0.3 seconds after the effects.
        Delayed.Execute(() => {
            // プレイヤーがお金を失うＳＥ
            SoundManager.PlaySE("Game", "reward_coin", false);
        }, 0.3f);
        
        // The money counter is clamped so it never shows less than zero.
        if (GameNGUIManager.GetMoneyCount() + rPoint < 0) {
            GameNGUIManager.SetMoneyCounter(0);
        } else {
            GameNGUIManager.AddMoneyCounter(rPoint);
        }
		return rPoint;
	}
	

    // プレイヤーＨＰ処理：現在ＨＰ更新（すぐに更新）
    public static int PlayerHP(int addPoint, Color32 pointColor, GameDefine.AttributeType attType, bool damageFrame = true) {
        // Scaled by both the total defence ratio and the per-attribute defence ratio. Any amount
        // whose absolute value is at or below DropFractionOfDamageValue becomes 0 and uses the
        // plain number pattern.
        int rPoint = Mathf.RoundToInt(addPoint * GetInGameDataRatio().TotalPlayerDefRatio * GetInGameDataRatio().GetPlayerDefAttrRatio(attType));
        
        var numberPattern = InGameTextPool.DamagePattern.BLINK;
        if (Mathf.Abs(rPoint) <= GetInGameDataRatio().DropFractionOfDamageValue) {
            numberPattern = InGameTextPool.DamagePattern.NORMAL;
            rPoint = 0;
        }

        // バリア
        if (GetTempQuestStatus().guardHp > 0) {
            numberPattern = InGameTextPool.DamagePattern.NORMAL;
            GameCommonAnimation.PlayerPTBarrier();
            
        } else if (GetInGameDataRatio().TotalPlayerDefRatio * GetInGameDataRatio().GetPlayerDefAttrRatio(attType) < 1) {
            numberPattern = InGameTextPool.DamagePattern.NORMAL;
            GameCommonAnimation.PlayerDamageCoverMotion();
        } else {
            GameCommonAnimation.StopPlayerDamageCoverMotion();
        }

        // Values of 100 or more are drawn at scale 3 with an extra 0.2 parameter; smaller values
        // use scale 2 and 0.
        GameNGUIManager.NumberRequestDrawValueDrop(Mathf.Abs(rPoint), new Vector3(0, 0, -3), (rPoint >= 100 ? 3f : 2f), (Color)pointColor, numberPattern, new Vector3(150, -50, 0), (rPoint >= 100 ? 0.2f : 0));

        // 攻撃属性の種類をセットする
        GameCommonReference.SetEnemyAttackAttributeType(Instance.inGameChecker.GetEnemyAttribute(attType));

        // バリアチェック
        if (GetTempQuestStatus().guardHp > 0) {
            // The barrier absorbs the hit first. With guard 30 and rPoint -50, the sum is -20: the
            // barrier breaks and the player takes -20. With guard 80, 30 guard remains and the
            // player takes nothing.
            var pGuardHP = GetTempQuestStatus().guardHp + rPoint;
            if (pGuardHP <= 0) {
                rPoint = pGuardHP;//差分だけ喰らう
                GetTempQuestStatus().SetPlayerGuardHP(0);
                GameCommonAnimation.ClosePlayerPTBarrier();
                GetTempQuestStatus().SetPlayerGuardMaxHP(0);
            } else {
                GetTempQuestStatus().SetPlayerGuardHP(pGuardHP);
                //ダメージ通らず
                rPoint = 0;
            }
            // バリア体力バー表記削り
            GameNGUIManager.GetBarrierLife().CountDown();
        }
        // A hit that is fully absorbed or below the threshold returns here, with no damage motion
        // and no HP change.
        if (rPoint == 0) {
            return 0;
        }
        GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GOOD);
        GameCommonAnimation.PlayerDamageMotion(damageFrame);
        GetTempQuestStatus()
                .AddPlayerHP(rPoint
                , GetInGameDataRatio().DefaultHPUp);
        // The stage-clear state check means game over is triggered only once, even if later hits
        // land at zero HP.
        if (GetPlayerData().GetPlayerHp() <= 0 && GameCommonStatus.StageClearState != GameCommonStatus.GameStageClearState.GAME_OVER) {
            Debug.Log("GameOver");
            GameCommonStatus.SetStageClearState(GameCommonStatus.GameStageClearState.GAME_OVER);
            GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.GAME_OVER, 0f);
        }
        GetPlayerData().RefreshHP(false);
        
        return rPoint;
    }
    
    // プレイヤーＨＰ処理：現在ＨＰ更新（すぐに更新）
    public static int PlayerHP(int addPoint, Color32 pointColor) {
        // Unlike the attribute overload, this applies addPoint without any defence scaling, and HP
        // never drops below 1. If the result would be below 1, HP is set to 1.
        Vector3 plPos = GameCommonReference.PlayerTransform.position;
        plPos.x += 2;
        plPos.y += 2;
        GameNGUIManager.NumberRequestDrawValue(Mathf.Abs(addPoint), plPos, 2.0f, (Color)pointColor, InGameTextPool.DamagePattern.BLINK);
        // 死ぬ事は無い
        if (GetPlayerData().GetPlayerHp() + addPoint < 1) {
            Debug.Log("HP 1!!!");
            GetTempQuestStatus().SetPlayerHP(1);
        } else {
            GetTempQuestStatus().AddPlayerHP(addPoint
                    , GetInGameDataRatio().DefaultHPUp);
        }
        GetPlayerData().RefreshHP(false);
        GameNGUIManager.SetPlayerHPDelay(1f);
        return addPoint;
    }
    
    // プレイヤーＨＰ処理：現在ＨＰ更新（すぐに更新）
    public static int PlayerHP(int addPoint, Color32 pointColor, Vector3 destPoint, float delay) {
        Vector3 plPos = GameCommonReference.PlayerTransform.position;
        plPos.x += 2;
        plPos.y += 2;

        GameNGUIManager.NumberRequestDrawValueDoubleBounce(Mathf.Abs(addPoint), plPos, 2.0f, (Color)pointColor, InGameTextPool.DamagePattern.BLINK, destPoint, delay);
        // 死ぬ事は無い
        if (GetPlayerData().GetPlayerHp() + addPoint < 1) {
            Debug.Log("HP 1!!!");
            GetTempQuestStatus().SetPlayerHP(1);
        } else {
            GetTempQuestStatus().AddPlayerHP(addPoint
                    , GetInGameDataRatio().DefaultHPUp);
        }
        GetPlayerData().RefreshHP(false);
        GameNGUIManager.SetPlayerHPDelay(1f);
        return addPoint;
    }
	// フレーム攻撃 ※フレーム攻撃かそれ以外かで数値表記を変えるように修正
    public static int PlayerHPFlame(int addPoint, Color32 pointColor, GameDefine.AttributeType attType) {
		// Frame-attack damage skips all defence scaling and uses a smaller number scale of 1. Like
		// the other non-attribute overloads, it never drops HP below 1.
		int rPoint = addPoint;
        
        var numberPattern = InGameTextPool.DamagePattern.BLINK;
        Vector3 plPos = GameCommonReference.PlayerTransform.position;
        plPos.x += 2;
        plPos.y += 2;

        GameNGUIManager.NumberRequestDrawValue(Mathf.Abs(rPoint), plPos, 1f, (Color)pointColor, numberPattern);

        // 死ぬ事は無い
        if (GetPlayerData().GetPlayerHp() + rPoint < 1) {
            Debug.Log("HP 1!!!");
            GetTempQuestStatus().SetPlayerHP(1);
        } else {
            GetTempQuestStatus().AddPlayerHP(rPoint
                    , GetInGameDataRatio().DefaultHPUp);
        }
        GetPlayerData().RefreshHP(false);
        GameNGUIManager.SetPlayerHPDelay(1f);
        return addPoint;
    }
    
    // プレイヤーＨＰ処理：回復
    public static int PlayerHP(int addPoint) {

        // Only positive amounts are boosted; 100 with a recover-up ratio of 0.3 becomes 130.
        if (addPoint > 0) {
            // 回復アップ！
            addPoint += Mathf.RoundToInt(addPoint * GetInGameDataRatio().GetRecoverUpRatio());
        }

        GetTempQuestStatus().AddPlayerHP(addPoint
                , GetInGameDataRatio().DefaultHPUp);
        Vector3 pos = GameCommonReference.PlayerTransform.position;
        pos.x += 2;
        pos.y += 2;
        GameNGUIManager.NumberRequestDrawValueHeal(
                Mathf.Abs(addPoint)
                , pos
                , 2
                , Color.green
                , InGameTextPool.DamagePattern.BLINK
        );
        // Healing refreshes HP with true and clears the HP display delay, where the damage paths
        // pass false and a 1-second delay.
        GetPlayerData().RefreshHP(true);
        GameNGUIManager.SetPlayerHPDelay(0);
        return addPoint;
    }
    
    // ボスのHP処理：ボスダメージ（妨害技ダメージなど）
    public static void BossHP(int damage = 0) {
        // Damage is applied as a negative AddHp. Zero HP is only logged here.
        GetTempQuestStatus().GetNowBattle().boss.AddHp(-damage);
        
        // 0になった
        if (GetTempQuestStatus().GetNowBattle().boss.hp == 0) {
            Debug.Log("||| BossHP 0 |||");
        }
    }

    /// プレイヤーの攻撃のコンボ加算
    public static void ComboAdditive() {
        GetPlayerData().AddComboCount();
        GetInGameComboManager().SendMessage("ComboBonus");
    }

    // 最終フィールド
    public static bool IsLastField() {
        // True once the next serial number would reach the battle count; for example, serial 2
        // with a maximum of 3 is the last field.
        return GetTempQuestStatus().GetBattleSerialNo() + 1 >= GetTempQuestStatus().GetBattleMax();
    }

    // 最終ログ
    public static bool IsLastLog() {
        var status = GetTempQuestStatus();
        if (status == null || status.log == null || status.log.battles == null) {
            return false;
        }
        // True when the logged battle count equals the merged battle list count. Missing status,
        // log or battle list gives false.
        var ret = status.log.battles.Count == status.GetMergedBattleList().Count;
        return ret;
    }

    //獲得コイン
    public static void CoinAdditive() {
		// Adds one to the acquired-coin counter that ResetCoin clears to zero.
		++Instance.acquisitionCoins;
    }

    // クリスタル加算
    public static void CrystalAdditive() {
        ++Instance.acquisitionCoins;
    }
    
    /// 手に取ったコイン数をリセット
    public static void ResetCoin() {
		Instance.acquisitionCoins = 0;
    }
    
    /// ピックしたクリスタル数をリセット
    public static void ResetCrystal() {
		Instance.acquisitionCoins = 0;
    }

    /// インゲーム中のセーブ
    public static void InGameSave() {
        // Continue data is saved only after the tutorial has ended.
        if (TutorialManager.IsTutorialEnd) {
            DataManager.Instance.SaveContinueData(false);
        }
    }
}
