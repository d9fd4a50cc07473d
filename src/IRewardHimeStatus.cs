/// <summary>
/// One reward entry with a key, a visual type, a new flag and its UserHimeStatus.
/// </summary>
public interface IRewardHimeStatus
{
    int key { get; }
    GameDefine.ItemVisualType visual { get; }
    bool isNew { get; }
    UserHimeStatus hime { get; }
}
