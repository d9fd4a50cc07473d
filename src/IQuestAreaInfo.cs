/// <summary>
/// シナリオエリア情報のインターフェース
/// </summary>
public interface IQuestAreaInfo
{
    /// <summary>
    /// エリアID.
    /// </summary>
    int id { get; }

    /// <summary>
    /// 並び順.
    /// </summary>
    int order { get; }

    /// <summary>
    /// エリア名称.
    /// </summary>
    string name { get; }

    /// <summary>
    /// クエストタイプ.
    /// </summary>
    GameDefine.QuestType questType { get; }

    /// <summary>
    /// 1回のみ/複数回.
    /// </summary>
    bool once { get; }

    /// <summary>
    /// エリア開始時刻.
    /// </summary>
    ulong startTime { get; }

    /// <summary>
    /// エリア終了時刻.
    /// </summary>
    ulong endTime { get; }

    /// <summary>
    /// エリア曜日指定情報[日付+時刻・・・].
    /// </summary>
    System.Collections.Generic.List<QuestAreaTimes> time
    {
        // Unlike every other member of this interface, time has a setter, so any holder of an
        // IQuestAreaInfo can replace the whole list. Code that kept the old list reference keeps
        // seeing the old entries after a replacement.
        get;
        // The setter is part of the interface contract, so every implementation must accept
        // outside assignment. A replaced list is not sorted or checked here. Readers of time
        // should therefore not assume it matches week, startTime or endTime.
        set;
    }

    /// <summary>
    /// エリア曜日指定情報(週のリピート)
    /// </summary>
    string week { get; }

    /// <summary>
    /// 基本クリア状態.
    /// </summary>
    GameDefine.QuestBaseState questBaseState { get; }

    /// <summary>
    /// エリアの種類.
    /// </summary>
    GameDefine.QuestAreaType areaType { get; }

    /// <summary>
    /// 開放条件(ID).
    /// </summary>
    int conditions { get; }

    /// <summary>
    /// 操作者のexp/level 下限値.
    /// </summary>
    int startLv { get; }

    /// <summary>
    /// 操作者のexp/level 上限値.
    /// </summary>
    int endLv { get; }

    /// <summary>
    /// 全てのステージ情報.
    /// </summary>
    System.Collections.Generic.List<QuestStageInfo> stage { get; }

    /// <summary>
    /// ランキング情報.
    /// </summary>
    QuestRankingAreaInfo ranking { get; }

    /// <summary>
    /// 寵姫の塔情報.
    /// </summary>
    QuestTowerAreaInfo tower { get; }

    /// <summary>
    /// 連盟エリアかどうか.
    /// </summary>
    bool IsLeague { get; }

    /// <summary>
    /// 連盟対抗戦があるかどうか.
    /// </summary>
    bool IsLeagueEvent { get; }

    /// <summary>
    /// ステージリストに追加します.
    /// </summary>
    /// <param name="stageOne">ステージ情報</param>
    void StageAdd(QuestStageInfo stageOne);

    /// <summary>
    /// ステージリスト並び替え.
    /// </summary>
    void StageSort();

    /// <summary>
    /// ステージ情報の取得.
    /// </summary>
    /// <param name="id">ステージID</param>
    QuestStageInfo GetStageInformation(int id);

    /// <summary>
    /// 開催中判定.
    /// </summary>
    bool IsOpen();

    /// <summary>
    /// ランキング閲覧判定.
    /// </summary>
    bool IsViewRanking();

    /// <summary>
    /// ランキング開始判定.
    /// </summary>
    bool IsOpenRanking();

    /// <summary>
    /// 寵姫の塔閲覧判定.
    /// </summary>
    bool IsViewTower();

    /// <summary>
    /// 寵姫の塔開始判定.
    /// </summary>
    bool IsOpenTower();

    /// <summary>
    /// 連盟対抗戦閲覧判定.
    /// </summary>
    bool IsViewLeagueEvent();

    /// <summary>
    /// 連盟対抗戦開始判定.
    /// </summary>
    bool IsOpenLeagueEvent();

    /// <summary>
    /// ランキングのクエストステート.
    /// </summary>
    GameDefine.QuestOpenState GetRankingState();

    /// <summary>
    /// 寵姫の塔のクエストステート.
    /// </summary>
    GameDefine.QuestOpenState GetTowerState();

    /// <summary>
    /// 連盟対抗戦のクエストステート.
    /// </summary>
    GameDefine.QuestOpenState GetLeagueEventState();

    /// <summary>
    /// 残り時間があるかどうか.
    /// </summary>
    /// <returns>true: 残り時間あり</returns>
    bool IsRemainingTime();

    /// <summary>
    /// 終了時間.
    /// </summary>
    /// <returns>終了時間(秒)</returns>
    ulong GetRemainingTime();
}
