using System.Collections.Generic;

/// <summary>
/// ミッション報酬受け取りの結果
/// </summary>
public class MissionIncentiveReceiveDto
{
	/// <summary>受け取り後のミッション履歴 (報酬はポストに届く)</summary>
	public List<UserMissionHistory> missionHistory;
}
