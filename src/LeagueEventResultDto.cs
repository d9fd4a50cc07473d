/*
 * Holds the points, rank rewards, incentives and neighbouring ranking sent after a league event
 * battle. RewardState is derived from which of the two reward objects is present, and GetRank
 * searches the neighbouring ranking for one user.
 */
using System.Collections.Generic;

/// <summary>
/// リーグイベントの結果
/// </summary>
public class LeagueEventResultDto
{
	/// <summary>
	/// ランキング報酬に対する位置
	/// </summary>
	public enum ERewardState
	{
		/// <summary>報酬圏外</summary>
		LOWER,
		/// <summary>報酬圏内で上の報酬がある</summary>
		BETWEEN,
		/// <summary>最上位の報酬圏内</summary>
		HIGHER,
		UNKNOWN,
	}

	/// <summary>獲得ポイント</summary>
	public int leagueEventPoint;
	/// <summary>アイテムによるボーナスポイント</summary>
	public int pointUpItemBonus;
	/// <summary>累計ポイント</summary>
	public int totalLeagueEventPoint;
	/// <summary>今の順位でもらえる報酬</summary>
	public LeagueEventResultRankingRewardDto rewardKeep;
	/// <summary>一つ上の報酬</summary>
	public LeagueEventResultRankingRewardDto rewardNext;
	/// <summary>今回届いた個人報酬</summary>
	public List<PointIncentiveInfo> incentives;
	/// <summary>自分の前後のランキング</summary>
	public LeagueEventRankingSelfDataDto neighborhood;

	/// <summary>
	/// ランキング報酬に対する位置
	/// </summary>
	public ERewardState RewardState
	{
		get
		{
			if (rewardKeep == null)
			{
				// Without a kept reward, a next reward means LOWER (outside the reward band), and
				// having neither means UNKNOWN.
				return (rewardNext == null) ? ERewardState.UNKNOWN : ERewardState.LOWER;
			}
			// With a kept reward, a missing next reward means HIGHER (top band already), and
			// having both means BETWEEN.
			return (rewardNext == null) ? ERewardState.HIGHER : ERewardState.BETWEEN;
		}
	}

	/// <summary>
	/// 前後のランキングから指定ユーザーの順位を取得
	/// </summary>
	public RankingHimeStatus GetRank(ulong openId)
	{
		if (neighborhood == null || neighborhood.ranking == null)
		{
			return null;
		}
		// Returns the first row with a matching openId, or null if the user is not among the
		// neighbours.
		return neighborhood.ranking.Find((RankingHimeStatus obj) => { return obj.openId == openId; });
	}
}
