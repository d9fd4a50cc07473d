/// <summary>
/// クエスト開放ステージ情報
/// </summary>
public interface IQuestOpenStageInfo
{
    /// <summary>
    /// エリアID.
    /// </summary>
    int areaId { get; }

    /// <summary>
    /// ステージID.
    /// </summary>
    int stageId { get; }
}
