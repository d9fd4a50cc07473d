/*
 * Holds the state of one object placed in a battle, of a BattleObjType: position, HP, strength and
 * defence with their separate parts, turn counters, status flags, and skill lists. Every property
 * is get-only, so through this interface each change goes through a method, such as AddHp,
 * ChargeSTR followed by ResetChargeSTR, or SetStatus for a flag. Index-based lists such as
 * enemySkillUseCountList can be replaced whole by a SetXList method or changed one slot at a time
 * by the matching SetX(index, value).
 */
using System.Collections.Generic;
using UnityEngine;

public interface ITempBattlePlaceStatus
{
    /// <summary>
    /// Maps the JSON key objType to the type property.
    /// </summary>
    [JsonFx.Json.JsonName("objType")]
    GameDefine.BattleObjType type { get; }
    int id { get; }
    GameDefine.AttributeType attributeType { get; }
    int lv { get; }
    /// <summary>
    /// The position is held as two ints, x and z, and changes through UpdatePosition with a Vector3
    /// or through SetPosX and SetPosZ.
    /// </summary>
    int x { get; }
    int z { get; }
    int hp { get; }
    /// <summary>
    /// Strength is kept as baseStr, chargeStr, addStr and subStr. Each part has its own reset
    /// method, so one kind of change can be undone without the others.
    /// </summary>
    int str { get; }
    int baseStr { get; }
    int chargeStr { get; }
    int addStr { get; }
    int subStr { get; }
    int def { get; }
    int baseDef { get; }
    /// <summary>
    /// Each turn counter has a matching max. AddTurn and ResetTurn(int) change turn, and
    /// AddEscapeTurn and ResetEscapeTurn change escapeTurn.
    /// </summary>
    int turn { get; }
    int escapeTurn { get; }
    int maxHp { get; }
    int maxTurn { get; }
    int maxEscapeTurn { get; }
    ItemData treasure { get; }
    int exp { get; }
    int gameMoney { get; }
    int extraParam { get; }
    GameDefine.TrajectoryType trajectoryType { get; }

    /// <summary>
    /// Flag values are held as ints and are read and written per type through GetStatus/SetStatus
    /// and GetUnusualStatus/SetUnusualStatus.
    /// </summary>
    int statusFlag { get; }
    int unusualStatusFlag { get; }

    /// <summary>
    /// SetStatusKeepTurn and SubStatusKeepTurn take an index into statusKeepTurnList.
    /// SetUnusualStatusRun takes an index together with an AbilityType and its param.
    /// </summary>
    List<int> statusKeepTurnList { get; }
    List<List<GameDefine.AbilityType>> statusTypeList { get; }
    List<AbilityStatusParam> otherParamList { get; }

    /// <summary>
    /// Each of these four lists has both a whole-list setter and a single-index setter below.
    /// </summary>
    List<int> enemySkillUseCountList { get; }
    List<int> enemySkillKeepTurnList { get; }
    List<bool> skillRunFlagList { get; }
    List<GameBattleObjectController.EnemyAppealType> skillMotionList { get; }

    /// <summary>
    /// isOkawari, isRepeat and isGuard each have their own SetXFlag method.
    /// </summary>
    bool isOkawari { get; }
    bool isRepeat { get; }
    bool isGuard { get; }

    /// <summary>
    /// Each of these values has its own setter below. The two per-turn effects pair a value with a
    /// turn count.
    /// </summary>
    int disableDamageOverVal { get; }
    int disableDamageUnderVal { get; }
    bool isDisableAllAttack { get; }
    int reflectDamageVal { get; }
    int recoveryHpEveryTurnVal { get; }
    int recoveryHpEveryTurnSkillTurnCount { get; }
    int drainEveryTurnVal { get; }
    int drainEveryTurnSkillTurnCount { get; }
    bool isDisableContinue { get; }
    /// <summary>
    /// Each of these skill lists is also returned by a matching GetX method below.
    /// </summary>
    List<EnemySkillInfoDto> activeRandomSkill { get; }
    List<EnemySkillInfoDto> activeAboutSkill { get; }
    List<EnemySkillInfoDto> activeComboSkill { get; }
    List<EnemySkillInfoDto> passiveSkill { get; }
    /// <summary>
    /// okawariSkill is the only skill list with a setter, SetOkawariSkill.
    /// </summary>
    List<int> okawariSkill { get; }

    void SetID(int tempID);
    void AddHp(int addHp);
    void AddEscapeTurn(int addTurn);
    void AddTurn(int addTurn);
    void ResetHp();
    void ZeroHP();
    void SetMaxHp(int maxhp);
    void ChargeSTR(int charge);
    void ResetChargeSTR();
    void AddSTR(int up);
    void SubSTR(int sub);
    void ChangeSTR(int changeValue);
    void ResetAddSTR();
    void ResetSubSTR();
    void ResetSTR();
    void ResetTurn(int turn);
    void ResetEscapeTurn();
    void UpdatePosition(Vector3 pos);
    void AddDefence(int def);
    void SubDefence(int def);
    void SetDefence(int def);
    void ResetDefence();
    void SetEnemySkillUseCountList(List<int> list);
    void SetEnemySkillKeepTurnList(List<int> list);
    void SetEnemySkillUseCount(int index, int count);
    void SetEnemySkillKeepTurn(int index, int count);
    void SetSkilRunFlagList(List<bool> list);
    void SetSkilRunFlag(int index, bool isFlag);
    void SetSkillMotionList(List<GameBattleObjectController.EnemyAppealType> list);
    void SetSkillMotion(int index, GameBattleObjectController.EnemyAppealType appealType);
    void SetOkawariFlag(bool isFlag);
    void SetRepeatFlag(bool isFlag);
    void SetGuardFlag(bool isFlag);
    void SetPosX(int posx);
    void SetPosZ(int posz);
    /// <summary>
    /// StateType comes from the TempBattlePlaceStatus class, while unusual statuses are keyed by
    /// GameDefine.AbilityType.
    /// </summary>
    bool GetStatus(TempBattlePlaceStatus.StateType type);
    void SetStatus(TempBattlePlaceStatus.StateType type, bool flag);
    bool GetUnusualStatus(GameDefine.AbilityType type);
    void SetUnusualStatus(GameDefine.AbilityType type, bool flag);
    /// <summary>
    /// Defeat and knock-out are checked separately, and only knock-out has a setter.
    /// </summary>
    bool IsDefeat();
    bool IsKnockOut();
    void SetKnockOut(bool flag);
    void UnusualStatusFree();
    void SetStatusKeepTurnList(List<int> list);
    void SetStatusKeepTurn(int index, int turn);
    void SubStatusKeepTurn(int index);
    void SetUnusualStatusRun(int index, GameDefine.AbilityType runType,
        AbilityStatusParam param);
    int GetUnusualStatusRunNumber(GameDefine.AbilityType checkType, int nowNum);
    void SetUnusualStatusRunFree(GameDefine.AbilityType freeType);
    void ResetAll();

    List<EnemySkillInfoDto> GetActiveRandomSkill();
    List<EnemySkillInfoDto> GetActiveAboutSkill();
    List<EnemySkillInfoDto> GetActiveComboSkill();
    List<EnemySkillInfoDto> GetPassiveSkill();
    List<int> GetOkawariSkill();
    /// <summary>
    /// Maps one EnemySkillInfoDto from the lists above to an EnemySkillMasterDto.
    /// </summary>
    EnemySkillMasterDto GetSkillMaster(EnemySkillInfoDto skillInfo);

    void SetDisableDamageOverVal(int val);
    void SetDisableDamageUnderVal(int val);
    void SetIsDisableAllAttack(bool isFlag);
    void SetReflectDamageVal(int val);
    void SetRecoveryHpEveryTurnVal(int val);
    void SetRecoveryHpEveryTurnSkillTurnCount(int val);
    void SetDrainEveryTurnVal(int val);
    void SetDrainEveryTurnSkillTurnCount(int val);
    void SetIsDisableContinue(bool isFlag);
    //追加用
    void SetOkawariSkill(List<int> list);
}
