/// <summary>
/// クエストエリアランキング情報
/// </summary>
public interface IQuestRankingAreaInfo
{
    /// <summary>
    /// ランキングID.
    /// </summary>
    int rankingId { get; }

    /// <summary>
    /// 表示開始時刻.
    /// </summary>
    ulong viewStart { get; }

    /// <summary>
    /// 表示終了時刻.
    /// </summary>
    ulong viewEnd { get; }

    /// <summary>
    /// 集計開始時刻(秒).
    /// </summary>
    ulong countingSec { get; }

    /// <summary>
    /// ポイント到達ボーナス.
    /// </summary>
    System.Collections.Generic.List<PointIncentiveInfo> pointIncentive { get; }

    /// <summary>
    /// ポイントクラス設定情報.
    /// </summary>
    System.Collections.Generic.List<ClassInfoDto> pointClassList { get; }

    /// <summary>
    /// ランキングクラス設定情報.
    /// </summary>
    System.Collections.Generic.List<ClassInfoDto> rankingClassList { get; }

    /// <summary>
    /// ランキング協力ボスクエスト開放ポイント.
    /// </summary>
    int rankingUnlockPoint { get; }
}
