using System.Collections.Generic;

/// <summary>
/// リーグイベントの個人報酬
/// </summary>
public class LeagueEventPointIncentiveDto
{
	/// <summary>リーグイベントID</summary>
	public int leagueEventId;
	/// <summary>ポイント報酬</summary>
	public List<PointIncentiveInfo> pointIncentives;
}
