/// <summary>
/// ユーザーのリーグ情報
/// </summary>
public class UserLeagueDto
{
	public int leagueRankId { get; set; }

	public int lastLeagueRankId { get; set; }

	/// <summary>
	/// 昇格に必要なリーグポイント.
	/// </summary>
	public int necessaryLeaguePoint { get; set; }

	public int lastNecessaryLeaguePoint { get; set; }

	/// <summary>
	/// Stored as received; nothing here relates totalLeaguePoint to necessaryLeaguePoint or to the
	/// rank ids.
	/// </summary>
	public int totalLeaguePoint { get; set; }

	public LeagueCostDto leagueCost { get; set; }
}
