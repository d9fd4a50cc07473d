/*
 * Represents one battle of a quest: its type, the placed objects plus a boss, tower score and item
 * figures, league messages and rivals, and its reward. SetTempServerBattleStatus takes the
 * server-side form, while SetRewards and AddMinusMoney update money and reward.
 */
using System.Collections.Generic;

public interface ITempBattleStatus
{
    int id { get; }
    /// <summary>
    /// Maps the JSON key battleType.
    /// </summary>
    [JsonFx.Json.JsonName("battleType")]
    GameDefine.BattleType battleType { get; }
    int perfectGameMoney { get; }
    int perfectTowerItem { get; }
    int greatTowerItem { get; }
    int perfectTowerScore { get; }
    int greatTowerScore { get; }
    int towerScore { get; }
    List<List<LeagueMessageDto>> leagueMessages { get; }
    List<LeagueRivalDto> leagueRivals { get; }
    int depth { get; }
    int minusGameMoney { get; }
    [JsonFx.Json.JsonName("battlePlace")]
    List<TempBattlePlaceStatus> battlePlace { get; }
    TempBattlePlaceStatus boss { get; }
    TempQuestReward reward { get; }

    void SetTempServerBattleStatus(ITempServerBattleStatus status);
    /// <summary>
    /// timelineCheck defaults to false when it is omitted.
    /// </summary>
    void SetRewards(int rewardsGameMoney,
        GameCommonStatus.GameBattleResultState state, bool timelineCheck = false);

    void AddMinusMoney(int addValue);
    List<int> GetObjectIds();
}
