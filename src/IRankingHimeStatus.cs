/// <summary>
/// Describes one ranking row: a user's name and open id, point, rank, level, follow state and
/// HimeStatus.
/// </summary>
public interface IRankingHimeStatus
{
    int id { get; }
    ulong openId { get; }

    [JsonFx.Json.JsonName("name")]
    string userName { get; }

    int point { get; }
    int rank { get; }

    [JsonFx.Json.JsonName("princess")]
    HimeStatus status { get; }
    GameDefine.FollowHimeState followState { get; }
    int lv { get; }

    void Set(IRankingHimeStatus copyClass);
}
