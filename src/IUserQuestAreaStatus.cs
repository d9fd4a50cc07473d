/*
 * Represents a user's progress in one quest area: its stage statuses, a stage lookup, summary
 * checks, and ways to set or add a stage entry.
 */
using System.Collections.Generic;

public interface IUserQuestAreaStatus
{
    int id { get; }
    List<UserQuestStageStatus> stage { get; }
    UserQuestStageStatus StageOne(int id);
    bool IsNew();
    bool IsAllClear();
    bool IsAllLock();
    bool SetStageStatus(int id, int stageId, GameDefine.QuestBaseState questState, int dropCt);
    UserQuestStageStatus AddStageOne(int stageId, GameDefine.QuestBaseState questState, int dropCt);
}
