using System.Collections.Generic;

/// <summary>
/// フレンド内のスコアランキング
/// </summary>
public class FriendScoreRankingDto
{
	/// <summary>ランキング</summary>
	public List<RankingHimeStatus> userRankList;
}
