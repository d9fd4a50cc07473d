using System.Collections.Generic;

/// <summary>
/// クエストログデータ
/// </summary>
public interface ITempQuestLog
{
    /// <summary>
    /// トーク済みof姫id.
    /// </summary>
    List<int> talks { get; }

    /// <summary>
    /// 現在のバトル件数.
    /// </summary>
    int battleSerialNo { get; }

    /// <summary>
    /// バトル情報.
    /// </summary>
    List<TempQuestLogBattle> battles { get; }

    /// <summary>
    /// ターン数.
    /// </summary>
    int turn { get; }

    /// <summary>
    /// 最大コンボ数.
    /// </summary>
    int maxCombo { get; }

    /// <summary>
    /// パーフェクト数.
    /// </summary>
    int perfect { get; }

    /// <summary>
    /// パーフェクトコンボ数.
    /// </summary>
    int perfectCombo { get; }

    /// <summary>
    /// グレート数.
    /// </summary>
    int great { get; }

    /// <summary>
    /// 全体攻撃コンボ数.
    /// </summary>
    int allAttackComboCount { get; }

    /// <summary>
    /// This takes the interface, so any implementation can be the source, while battles stays a
    /// list of the concrete TempQuestLogBattle.
    /// </summary>
    void Set(ITempQuestLog copyClass);

    void Reset();
}
