/*
 * Holds the running state of a quest in play: the player's HP, guard HP, strength, speed and
 * attack time with their base values, combo and defeat counts, the stage, the TempHimeStatus team
 * and a guest, the reward so far, and a log. Battles are reached by serial number through
 * GetNowBattle, GetNextBattle, GetLastBattle and the serial setters. Scores come from several
 * GetScore and total-score methods. Every property is get-only, so through this interface all
 * changes go through the Add, Set, Sub and Reset methods.
 */
using System.Collections.Generic;

public interface ITempQuestStatus
{
    GameDefine.QuestResult questResult { get; }
    GameCommonStatus.GameSequenceState sequenceState { get; }
    string questKey { get; }
    int turnNo { get; }
    int turnHimeSerialNo { get; }
    int str { get; }
    int baseStr { get; }
    /// <summary>
    /// Through this interface, subStrRatio changes only by SubSTRRatio and ResetSTRRatio.
    /// </summary>
    float subStrRatio { get; }
    int hp { get; }
    int maxHp { get; }
    int guardHp { get; }
    int guardMaxHp { get; }
    float speed { get; }
    float baseSpeed { get; }
    float attackTime { get; }
    float baseAttackTime { get; }
    int defeat { get; }
    int comboCount { get; }
    GameCommonStatus.GameBattleResultState awardState { get; }
    TempQuestReward reward { get; }
    TempStageStatus stage { get; }
    /// <summary>
    /// Maps the JSON key hime.
    /// </summary>
    [JsonFx.Json.JsonName("hime")]
    List<TempHimeStatus> hime { get; }
    List<int> himeBindList { get; }
    List<int> enemySkillCountList { get; }
    GuestHimeStatus guestHime { get; }
    TempQuestLog log { get; }
    int log_continueCt { get; }
    int log_skillCt { get; }
    int log_maxCombo { get; }
    int log_attack { get; }
    List<GameDefine.EncountEffectLevel> effect_levels { get; }

    bool usedLeaderSkill { get; }
    bool usedFriendSkill { get; }

    //バトル中のみ記録保存はなし
    bool isEnemyAddTurnLS { get; }
    /// <summary>
    /// Paired with isEnemyAddTurnLS, as usedFriendSkill pairs with usedLeaderSkill. Each has its
    /// own SetXFlag method.
    /// </summary>
    bool isEnemyAddTurnFS { get; }
    bool isOkawari { get; }
    bool isComboSkill { get; }
    /// <summary>
    /// Hold-on state is a count with Set, Sub and Reset methods, plus start and end flags. Only the
    /// start flag has a setter.
    /// </summary>
    int holdOnCount { get; }
    bool isHoldOnStart { get; }
    bool isHoldOnEnd { get; }
    /// <summary>
    /// Entries in maneManeNumList are reached by number through SetManeManeNum, IsManeManeNum and
    /// RemoveManeManeNum.
    /// </summary>
    List<int> maneManeNumList { get; }
    int dropBombNum { get; }

    List<UseItemDataDto> useItem { get; }
    List<ActiveItemEffectData> activeItemEffects { get; }
    /// <summary>
    /// Each entry maps an AbilityType to its param, and the list is filled by InitAbilityList.
    /// </summary>
    List<Dictionary<GameDefine.AbilityType, AbilityStatusParam>> abilityParamList { get; }

    List<TempTurnStatus> turnHistory { get; }

    void AddSpecialTalk(int himeSerialNo);
    /// <summary>
    /// Takes a reward and a result state for the current attack.
    /// </summary>
    void NowAttackSetLog(ITempQuestReward reward,
        GameCommonStatus.GameBattleResultState state);

    void ResetBattleLog();
    void AddSkillCt();
    void SetComboCt(int combo);
    void AddPerfectCount();
    void AddPerfectComboCount();
    void ResetPerfectComboCount();
    void AddGreatCount();
    void AddAllAttackComboCount();
    void ResetAllAttackComboCount();
    int GetAllAttackComboCount();
    int GetPerfectCount();
    int GetPerfectComboCount();
    int GetGreatCount();
    int GetAttackTurn();
    int GetMaxComboCount();
    void AddContinue();
    /// <summary>
    /// GetBattleSerialNo and GetNormalBattleSerialNo give two positions, just as GetBattleMax and
    /// GetNormalBattleMax give two totals. Rare and boss totals have their own getters.
    /// </summary>
    int GetBattleSerialNo();
    int GetNormalBattleSerialNo();
    void SetBattleSerialNo(int no);
    void AddBattleSerialNo();
    void SubSTRRatio(float subRatio);
    void ResetSTRRatio();
    /// <summary>
    /// Now, next and last battles come back as ITempBattleStatus, which covers guerrilla battles
    /// too because ITempGuerrillaStatus extends it.
    /// </summary>
    ITempBattleStatus GetNowBattle();
    ITempBattleStatus GetNextBattle();
    ITempBattleStatus GetLastBattle();
    IGuestHimeStatus GetGuestHime();
    int GetBattleMax();
    int GetNormalBattleMax();
    int GetRareBattleMax();
    int GetBossBattleMax();
    bool IsBattleEnd();
    void PlayerTurnCount();
    void AddPlayerHP(int addPoint, int addMaxPoint);
    void SetPlayerHP(int setPoint);
    void SetPlayerGuardHP(int setPoint);
    void SetPlayerGuardMaxHP(int setPoint);
    void ResetHP(int addMaxPoint);
    void PlayerSpeed(float value);
    void PlayerMaxSpeed(float maxSpeed);
    void ResetSpeed();
    void AttackTime(float addAT);
    void BaseAttackTime(float baseAT);
    void ResetAttackTime();
    void ComboCount();
    void ResetComboCount();
    void SetHoldOnStartFlag();
    void SetHoldOnCount(int count);
    void SubHoldOnCount(int sunCount);
    void ResetHoldOnCount();
    void SetManeManeNum(int num);
    bool IsManeManeNum(int num);
    void RemoveManeManeNum(int num);
    void SetDropBombNum(int num);
    int GetDropBombNum();
    void ResetDropBombNum();
    GameCommonStatus.GameBattleResultState GetAwardState();
    void SetAwardState(GameCommonStatus.GameBattleResultState awardState);
    void ResetAwardState();
    /// <summary>
    /// Returns a bool, unlike SetRewards on ITempBattleStatus, which takes the same money and state
    /// pair.
    /// </summary>
    bool SetRewardNextBattle(int rewardsGameMoney,
        GameCommonStatus.GameBattleResultState state);
    void SetDecisionResult(GameDefine.QuestResult result);
    ITempQuestReward GetReward();
    void TurnHimeSerialNo(int serialNo);
    ITempQuestReward GetTimelineReward();
    void InitTutorialData(TempHimeStatus hime);
    /// <summary>
    /// The stage keeps battle and guerrillaBattle as separate lists, and this returns a single
    /// List&lt;TempBattleStatus&gt;.
    /// </summary>
    List<TempBattleStatus> GetMergedBattleList();
    bool IsUsedLeaderSkill();
    bool IsUsedFriendSkill();
    void SetUsedLeaderSkillFlag(bool flag);
    void SetUsedFriendSkillFlag(bool flag);
    void SetEnemyAddTurnLSFlag(bool flag);
    void SetEnemyAddTurnFSFlag(bool flag);
    bool IsOkawari();
    void SetOkawariStatus(bool isFlag);
    bool IsComboSkill();
    void SetComboSkillStatus(bool isFlag);
    /// <summary>
    /// Overloaded to test for an active effect by item id or by item type.
    /// </summary>
    bool IsActiveItemEffect(int itemId);
    bool IsActiveItemEffect(GameDefine.ItemType type);
    /// <summary>
    /// One overload takes a battle number and the other takes no argument.
    /// </summary>
    float GetScoreRatio(int battleNo);
    float GetScoreRatio();
    /// <summary>
    /// The five-argument overload takes every input explicitly: turn, battle number, mode, ratio
    /// and items. The other two take a flag pair or a battle number.
    /// </summary>
    int GetScore(bool containsItem, bool isLast);
    int GetScore(int battleNo);
    int GetScore(int turn, int battleNo,
        GameCommonStatus.GameModeState mode, float scoreRatio, List<ItemData> items);

    int GetTotalScore();
    int GetTimelineScore();
    int GetTotalScoreSpecified(int index);
    int GetNormalBattleScore();
    int GetBossBattleScore();
    int GetRareBossBattleScore();
    int GetContinueCount();
    void SetBindList(List<int> list);
    /// <summary>
    /// Takes an index and an amount that defaults to 1, and returns an int.
    /// UpdateEnemySkillCountList has the same shape for enemySkillCountList.
    /// </summary>
    int UpdateBindList(int index, int sub = 1);
    void SetEnemySkillCountList(List<int> list);
    int UpdateEnemySkillCountList(int index, int sub = 1);
    void InitAbilityList(List<Dictionary<GameDefine.AbilityType, AbilityStatusParam>> paramList);
    /// <summary>
    /// TempTurnStatus entries are passed in one at a time through SetTurnHistory.
    /// </summary>
    void SetTurnHistory(TempTurnStatus turn);
    void ResetTurnHistory();
}
