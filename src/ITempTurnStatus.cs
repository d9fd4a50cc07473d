/// <summary>
/// Per-turn record holding a turn number and two flags.
/// </summary>
public interface ITempTurnStatus
{

    int turnNo { get; }
    bool bananaFlg { get; }
    bool dyingFlg { get; }

}
