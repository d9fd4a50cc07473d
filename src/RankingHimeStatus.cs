/*
 * A ranking entry that pairs a user with their princess. JsonFx fills it, mapping the JSON keys
 * "name" and "princess" onto userName and status. Set copies each property from another
 * IRankingHimeStatus, and builds a new HimeStatus from the source's status.
 */
using JsonFx.Json;

/// <summary>
/// ランキングのユーザーと姫
/// </summary>
public class RankingHimeStatus : IRankingHimeStatus
{
	public int id { get; set; }

	public ulong openId { get; set; }

	[JsonName("name")]
	public string userName { get; set; }

	public int point { get; set; }

	public int rank { get; set; }

	[JsonName("princess")]
	public HimeStatus status { get; set; }

	public GameDefine.FollowHimeState followState { get; set; }

	public int lv { get; set; }

	public void Set(IRankingHimeStatus copyClass)
	{
		id = copyClass.id;
		openId = copyClass.openId;
		userName = copyClass.userName;
		point = copyClass.point;
		rank = copyClass.rank;
		status = new HimeStatus(copyClass.status);
		followState = copyClass.followState;
		lv = copyClass.lv;
	}
}
