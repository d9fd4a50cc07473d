/// <summary>
/// リーグイベントのランキング（形は通常のランキングと同じ）
/// </summary>
public class LeagueEventRankingDataDto : RankingDataDto
{
}
