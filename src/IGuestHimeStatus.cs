/*
 * Read-only view of a guest hime and its owner's profile, stats, follow state and timing values;
 * System is imported only for the UInt64 and Int16 names.
 */
using System;

/// <summary>
/// ゲストヒメ情報のインターフェース
/// </summary>
public interface IGuestHimeStatus
{
	UInt64 openId { get; }
	string userName { get; }
	Int16 userLevel { get; }
	int totalHp { get; }
	int totalStr { get; }
	int point { get; }
	GameDefine.FollowHimeState followState { get; }
	HimeStatus status { get; }
	UInt64 lastLoginDate { get; }
	UInt64 aliveTime { get; }
	double expireSeconds { get; }
	int crownCount { get; }
	UInt64 startFollowTime { get; }
	UInt64 limitFollowTime { get; }
	int leagueRankId { get; }

	UInt64 GetAliveTime();
	UInt64 GetTimeFromLastLogin();
}
