/// <summary>
/// クエスト結果情報のインターフェース
/// </summary>
public interface IQuestResultStatus
{
    /// <summary>
    /// 経験値.
    /// </summary>
    int exp { get; }

    /// <summary>
    /// ゲーム内マネー.
    /// </summary>
    int gameMoney { get; }

    /// <summary>
    /// ボスクリアボーナス.
    /// </summary>
    BossClearBonusDto bossClearBonus { get; }

    /// <summary>
    /// AppReviewDialog.
    /// </summary>
    bool appReview { get; }

    /// <summary>
    /// 獲得姫.
    /// </summary>
    System.Collections.Generic.List<RewardHimeStatus> rewardHime { get; }

    /// <summary>
    /// オープンステージ情報.
    /// </summary>
    QuestOpenStageInfo openStage { get; }

    /// <summary>
    /// 変化前ユーザ基本情報.
    /// </summary>
    UserBaseStatus preUserBase { get; }

    /// <summary>
    /// 変化前姫情報.
    /// </summary>
    System.Collections.Generic.List<UserHimeStatus> preLoveUpHime { get; }

    /// <summary>
    /// ランキング専用のクエスト結果情報.
    /// </summary>
    RankingQuestResultStatus ranking { get; }

    /// <summary>
    /// 寵姫の塔専用のクエスト結果情報.
    /// </summary>
    TowerQuestResultStatus tower { get; }

    /// <summary>
    /// This returns List&lt;IUserHimeStatus&gt;, while preLoveUpHime is List&lt;UserHimeStatus&gt;.
    /// List&lt;T&gt; is invariant in C#, so the two cannot be the same list object, and adding to
    /// the returned list never changes preLoveUpHime.
    /// </summary>
    System.Collections.Generic.List<IUserHimeStatus> GetPreLoveUpHime();

    /// <summary>
    /// ランク.
    /// </summary>
    string rank { get; }

    /// <summary>
    /// スコア.
    /// </summary>
    int score { get; }

    /// <summary>
    /// こくおうのかんむり初回入手済み.
    /// </summary>
    bool isCrownFirstGet { get; }

    /// <summary>
    /// スコア更新判定.
    /// </summary>
    bool isScoreUpdate { get; }

    /// <summary>
    /// クリアした月間ミッション.
    /// </summary>
    System.Collections.Generic.List<UserMissionHistory> updatedUserMissions { get; }

    /// <summary>
    /// クリアされたデイリーミッションのID.
    /// </summary>
    System.Collections.Generic.List<int> clearedMissionIds { get; }
}
