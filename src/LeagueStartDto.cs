/// <summary>
/// リーグ開始時の情報
/// </summary>
public class LeagueStartDto
{
	/// <summary>ライフ</summary>
	public LeagueCostDto leagueCost;
	/// <summary>今日の挑戦回数</summary>
	public int leagueChallangeCount;
	/// <summary>前後に流すノベル</summary>
	public QuestStageNovelInfo novel;
}
