/// <summary>
/// Lists the parts of a ranking quest's point result: counts such as turnCt beside values such as
/// turn, then separate bonus terms.
/// </summary>
public interface IRankingQuestResultPointStatus
{
    int turnCt { get; }
    int turn { get; }
    int maxComboCt { get; }
    int maxCombo { get; }
    int perfectCt { get; }
    int perfect { get; }
    int greatCt { get; }
    int great { get; }
    int difficultyBonus { get; }
    int rareBossBonus { get; }
    int pointUpItemBonus { get; }
    int specialEffectBonus { get; }
    int scoreBonus { get; }

    void Set(RankingQuestResultPointStatus copyClass);
}
