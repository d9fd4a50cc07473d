/// <summary>
/// 乱入戦闘情報.
/// </summary>
public interface ITemoServerGuerrillaBattleStatus : ITempServerBattleStatus
{
    /// <summary>
    /// These two are settable, while every member inherited from ITempServerBattleStatus is
    /// read-only.
    /// </summary>
    int battleNo { get; set; }
    GameDefine.EncountTiming encountTiming { get; set; }
}
