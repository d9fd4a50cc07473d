/// <summary>
/// ミッションの進行状況
/// </summary>
public class UserMissionHistory
{
	public int id { get; set; }

	/// <summary>
	/// GameDefine.MissionHistoryStatusType の名前.
	/// </summary>
	public string status { get; set; }

	/// <summary>
	/// 達成条件の現在値.
	/// </summary>
	public int stateValue { get; set; }

	public UserMissionHistory()
	{
	}

	public UserMissionHistory(UserMissionHistory copyClass)
	{
		id = copyClass.id;
		status = copyClass.status;
		stateValue = copyClass.stateValue;
	}
}
