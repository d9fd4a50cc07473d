/*
 * Wraps one public list of UserMissionHistory entries, null until assigned.
 */
using System.Collections.Generic;

/// <summary>
/// ミッション進行状況の一覧
/// </summary>
public class UserMissionHistoryList
{
	public List<UserMissionHistory> missionHistory;
}
