/// <summary>
/// 乱入戦闘情報.
/// </summary>
public interface ITempGuerrillaStatus : ITempBattleStatus
{
    int BattleNo { get; set; }
    GameDefine.EncountTiming encountTiming { get; set; }

    /// <summary>
    /// Takes the guerrilla server status, whose battleNo and encountTiming correspond to BattleNo
    /// and encountTiming here.
    /// </summary>
    void SetTempServerGuerrillaBattleStatus(ITemoServerGuerrillaBattleStatus status);
}
