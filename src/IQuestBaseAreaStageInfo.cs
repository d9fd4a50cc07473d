/// <summary>
/// シナリオ基本ステージ情報のインターフェース
/// </summary>
public interface IQuestBaseAreaStageInfo
{
    /// <summary>
    /// エリアID.
    /// </summary>
    int areaId { get; }

    /// <summary>
    /// エリア名称.
    /// </summary>
    string areaName { get; }

    /// <summary>
    /// ステージID.
    /// </summary>
    int stageId { get; }

    /// <summary>
    /// ステージ名称.
    /// </summary>
    string stageName { get; }

    /// <summary>
    /// ドロップ件数.
    /// </summary>
    int dropCount { get; }

    /// <summary>
    /// 未ドロップ件数.
    /// </summary>
    int notDropCount { get; }

    // 乱入ステージドロップ件数.
    int guerrillaDropCount { get; }

    // 乱入ステージ未ドロップ件数.
    int guerrillaNotDropCount { get; }

    /// <summary>
    /// 追加データ.
    /// </summary>
    System.Collections.Generic.List<QuestAreaExtraConditionDto> extraData { get; }
}
