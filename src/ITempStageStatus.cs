/*
 * Client stage state that keeps normal and guerrilla battles in separate lists.
 */
using System.Collections.Generic;

public interface ITempStageStatus
{
    int mapId { get; }
    int gameMoney { get; }
    bool animationFlg { get; }
    bool encountBossFlg { get; }
    List<TempBattleStatus> battle { get; }
    List<TempGuerrillaStatus> guerrillaBattle { get; }
}
