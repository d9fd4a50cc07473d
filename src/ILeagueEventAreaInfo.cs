/// <summary>
/// クエストリーグイベント情報のインターフェース.
/// </summary>
public interface ILeagueEventAreaInfo
{
    /// <summary>
    /// リーグイベントID.
    /// </summary>
    int leagueEventId { get; }

    /// <summary>
    /// リーグランクID.
    /// </summary>
    int leagueRankId { get; }

    /// <summary>
    /// 表示開始時刻.
    /// </summary>
    ulong viewStart { get; }

    /// <summary>
    /// 表示終了時刻.
    /// </summary>
    ulong viewEnd { get; }

    /// <summary>
    /// 集計時間.
    /// </summary>
    ulong countingSec { get; }

    /// <summary>
    /// ランキング開放ポイント.
    /// </summary>
    int rankingUnlockPoint { get; }
}
