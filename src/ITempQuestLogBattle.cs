using System.Collections.Generic;

/// <summary>
/// クエストログバトルデータ
/// </summary>
public interface ITempQuestLogBattle
{
    /// <summary>
    /// ターン数.
    /// </summary>
    int turn { get; }

    /// <summary>
    /// アタック数.
    /// </summary>
    int attack { get; }

    /// <summary>
    /// 連続ターン数.
    /// </summary>
    int continueCt { get; }

    /// <summary>
    /// スキル使用数.
    /// </summary>
    int skillCt { get; }

    /// <summary>
    /// 最大コンボ数.
    /// </summary>
    int maxCombo { get; }

    /// <summary>
    /// 経験値.
    /// </summary>
    int exp { get; }

    /// <summary>
    /// ゲーム内マネー.
    /// </summary>
    int gameMoney { get; }

    /// <summary>
    /// 乱入戦かどうか.
    /// </summary>
    bool guerrillaFlg { get; }

    /// <summary>
    /// ModelマスタのID.
    /// </summary>
    int id { get; }

    /// <summary>
    /// エリアの種類.
    /// </summary>
    GameDefine.BattleType battleType { get; }

    /// <summary>
    /// バトルの成果.
    /// </summary>
    GameCommonStatus.GameBattleResultState resultType { get; }

    /// <summary>
    /// 今連戦中.
    /// </summary>
    int battleNo { get; }

    /// <summary>
    /// ボスバトル判定.
    /// </summary>
    bool bossFlg { get; }

    /// <summary>
    /// パーフェクト判定.
    /// </summary>
    bool perfectFlg { get; }

    /// <summary>
    /// グレート判定.
    /// </summary>
    bool greatFlg { get; }


    /// <summary>
    /// ターン毎の記録.
    /// </summary>
    /// <value>The turn history.</value>
    List<TempTurnStatus> turnHistory { get; }
}
