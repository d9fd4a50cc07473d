/*
 * Server-side guerrilla battle list with animation and boss-encounter flags.
 */
using System.Collections.Generic;

/// <summary>
/// 乱入戦闘情報.
/// </summary>
public interface ITempServerGuerrillaBattle
{
    bool animationFlg { get; }
    bool encountBossFlg { get; }
    List<TempServerGuerrillaBattleStatus> battles { get; }
}
