/// <summary>
/// クエスト寵姫の塔情報のインターフェース.
/// </summary>
public interface IQuestTowerAreaInfo
{
    /// <summary>
    /// 寵姫の塔ID.
    /// </summary>
    int towerId { get; }

    /// <summary>
    /// 表示開始時刻.
    /// </summary>
    ulong viewStart { get; }

    /// <summary>
    /// 表示終了時刻.
    /// </summary>
    ulong viewEnd { get; }

    /// <summary>
    /// 開始ノベルKey.
    /// </summary>
    string openingNovelKey { get; }

    /// <summary>
    /// ポイント到達ボーナス.
    /// </summary>
    System.Collections.Generic.List<PointIncentiveInfo> pointIncentive { get; }
}
