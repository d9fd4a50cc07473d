/// <summary>
/// ランキングイベントのセル (表示は連盟対抗戦のランキングセルと同じ)
/// </summary>
public class RankingRealCell : LeagueEventRankingRealCell
{
}
