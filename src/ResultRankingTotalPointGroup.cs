/// <summary>
/// リザルト: ランキングイベントの合計ポイント (挑戦前の合計に今回の分を足す)
/// </summary>
public class ResultRankingTotalPointGroup : ResultRankingGetPointGroup
{
	/// <summary>
	/// 今回ランキングが解放されたか
	/// </summary>
	public bool rankingUnlockNow
	{
		// A write-only alias for the inherited rankingUnlock flag, which ShowAnimation reads after
		// the count-up.
		set { rankingUnlock = value; }
	}

	public override void SetRankingData(RankingQuestResultStatus ranking, IUserBaseStatus currentStatus)
	{
		// Starts the count-up from the total before this run, so the display ends at the new
		// total.
		_basePoint = ranking.GetBaseTotalPoint();
		_addPoint = ranking.GetPoint();
	}
}
