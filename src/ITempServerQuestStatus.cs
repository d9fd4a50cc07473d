/*
 * Server-side quest data: area, stage, quest key, normal battles, a guerrilla block, and drop and
 * not-drop counts for each.
 */
using System.Collections.Generic;

public interface ITempServerQuestStatus
{
    int areaId { get; }
    int stageId { get; }
    string questKey { get; }
    int gameMoney { get; }
    bool animationFlg { get; }
    bool encountBossFlg { get; }
    List<TempServerBattleStatus> battle { get; }
    TempServerGuerrillaBattle guerrillaBattle { get; }
    int dropCount { get; }
    int notDropCount { get; }
    int guerrillaDropCount { get; }
    int guerrillaNotDropCount { get; }
}
