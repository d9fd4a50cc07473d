/*
 * Ranking event cell data built on the league ranking cell. The full constructor passes all its
 * arguments to the base unchanged, plus a fixed 0 between point and followState.
 */
using System;

/// <summary>
/// ランキングイベントの仮想セル (連盟対抗戦のランキングと同じ、レベルなし)
/// </summary>
public class RankingVirtualCell : LeagueEventRankingVirtualCell
{
	public RankingVirtualCell()
	{
	}

	public RankingVirtualCell(HimeWork work, UInt64 openId, string name, int rank, int point, GameDefine.FollowHimeState followState, bool isPlayer)
		: base(work, openId, name, rank, point, 0, followState, isPlayer)
	{
	}
}
