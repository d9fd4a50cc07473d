using System.Collections.Generic;

public interface IRankingQuestResultStatus
{
    /// <summary>
    /// 獲得ポイント詳細.
    /// </summary>
    RankingQuestResultPointStatus pointDetail { get; }

    /// <summary>
    /// 獲得ポイント.
    /// </summary>
    int point { get; }

    /// <summary>
    /// 獲得ポイント 合計.
    /// </summary>
    int totalPoint { get; }

    /// <summary>
    /// クエスト開始前の順位.
    /// </summary>
    int preRank { get; }

    /// <summary>
    /// 表示順位.
    /// 計算の結果 実際より良い順位で表示されます.
    /// </summary>
    int rank { get; }

    /// <summary>
    /// クエストで獲得できたインセンティブ.
    /// </summary>
    List<PointIncentiveInfo> getIncentive { get; }

    /// <summary>
    /// この次もらえるインセンティブ.
    /// </summary>
    PointIncentiveInfo nextIncentive { get; }

    /// <summary>
    /// Unlike IRankingQuestResultPointStatus.Set, this Set accepts any implementation of the
    /// interface as its source.
    /// </summary>
    void Set(IRankingQuestResultStatus copyClass);

    /// <summary>
    /// Besides the server DTO, this needs the quest log and the point incentive list to fill in the
    /// result.
    /// </summary>
    void SetDto(RankingQuestResultDto dto,
        ITempQuestLog log,
        List<PointIncentiveInfo> pointIncentive);

    int GetPoint();

    int GetTotalPoint();

    int GetBaseTotalPoint();
}
