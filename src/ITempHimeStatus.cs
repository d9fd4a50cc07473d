/// <summary>
/// クエスト中の姫情報インターフェース.
/// </summary>
public interface ITempHimeStatus
{
    int serialNo { get; }
    int orgId { get; }
    int skillGauge { get; }
    int skillDuration { get; }
    HimeStatus himeStatus { get; }

    int str { get; }
    int hp { get; }
    int skillGaugeMax { get; }

    /// <summary>
    /// Both gauge methods take an optional ratio that defaults to 1.0f, so callers may pass only
    /// the required arguments.
    /// </summary>
    void SubGauge(int subPoint, float ratio = 1.0f);
    void ResetGauge(float ratio = 1.0f);
    bool IsGaugeMax();
    int GetSTR();
    void ResetSTR();
    int GetSkillDuration();
    /// <summary>
    /// Unlike the void reset methods here, this setter returns an int.
    /// </summary>
    int SetSkillDuration(int point);
    void ResetSkillDuration();
}
