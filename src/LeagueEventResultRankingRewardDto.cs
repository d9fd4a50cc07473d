using System.Collections.Generic;

/// <summary>
/// リーグイベントのランキング報酬
/// </summary>
public class LeagueEventResultRankingRewardDto
{
	/// <summary>報酬がもらえる順位</summary>
	public int rank;
	/// <summary>報酬（先頭がメイン）</summary>
	public List<ItemData> items;
}
