using System.Collections.Generic;
using JsonFx.Json;

public interface ITowerQuestResultStatus
{
    /// <summary>
    /// 獲得ポイント詳細.
    /// </summary>
    TowerQuestResultPointStatus pointDetail { get; }

    /// <summary>
    /// 獲得ポイント.
    /// </summary>
    int point { get; }

    /// <summary>
    /// 獲得ポイント 合計.
    /// </summary>
    int totalPoint { get; }

    /// <summary>
    /// 報奨金獲得数.
    /// </summary>
    int towerItemCount { get; }

    /// <summary>
    /// 報奨金獲得数 合計.
    /// </summary>
    int totalTowerItemCount { get; }

    /// <summary>
    /// クエストで獲得できたインセンティブ.
    /// </summary>
    List<PointIncentiveInfo> getIncentive { get; }

    /// <summary>
    /// この次もらえるインセンティブ.
    /// </summary>
    PointIncentiveInfo nextIncentive { get; }

    /// <summary>
    /// Set accepts any implementation as its source. SetDto also needs the quest log and the point
    /// incentive list.
    /// </summary>
    void Set(ITowerQuestResultStatus copyClass);

    void SetDto(TowerQuestResultDto dto,
        ITempQuestLog log,
        List<PointIncentiveInfo> pointIncentive);

    /// <summary>
    /// Points and tower items each have three getters: this quest, the total, and the base total.
    /// </summary>
    int GetPoint();

    int GetTotalPoint();

    int GetBaseTotalPoint();

    int GetTowerItemCount();

    int GetTotalTowerItemCount();

    int GetBaseTotalTowerItemCount();
}
