/// <summary>
/// 通常戦闘情報.
/// </summary>
public interface ITempServerBattleStatus
{

    int id { get; }

    GameDefine.BattleType battleType { get; }
    /// <summary>
    /// Objects here are BattleObjectData, while ITempBattleStatus keeps battlePlace as
    /// TempBattlePlaceStatus. Its SetTempServerBattleStatus takes this interface.
    /// </summary>
    System.Collections.Generic.List<BattleObjectData> battleObject { get; }
    BattleObjectData boss { get; }
    int perfectGameMoney { get; }
    int perfectTowerItem { get; }
    int greatTowerItem { get; }
    int perfectTowerScore { get; }
    int greatTowerScore { get; }
    int towerScore { get; }
    System.Collections.Generic.List<System.Collections.Generic.List<LeagueMessageDto>> leagueMessages { get; }
    System.Collections.Generic.List<LeagueRivalDto> leagueRivals { get; }
    int depth { get; }
}
