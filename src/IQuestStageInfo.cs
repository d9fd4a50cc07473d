/// <summary>
/// クエストステージ情報のインターフェース
/// </summary>
public interface IQuestStageInfo
{
    /// <summary>
    /// 一意のID.
    /// </summary>
    int id { get; }

    /// <summary>
    /// 名称.
    /// </summary>
    string name { get; }

    /// <summary>
    /// クエスト消費コスト.
    /// </summary>
    int cost { get; }

    /// <summary>
    /// マップID.
    /// </summary>
    int mapId { get; }

    /// <summary>
    /// バトル回数.
    /// </summary>
    int battleCt { get; }

    /// <summary>
    /// ステージの種類.
    /// </summary>
    GameDefine.QuestFloorType type { get; }

    /// <summary>
    /// ノベルIDデータ.
    /// </summary>
    QuestStageNovelInfo novel { get; }
}
