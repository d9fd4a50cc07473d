/// <summary>
/// リーグイベントの自分の前後のランキング（形は通常のランキングと同じ）
/// </summary>
public class LeagueEventRankingSelfDataDto : RankingSelfDataDto
{
}
