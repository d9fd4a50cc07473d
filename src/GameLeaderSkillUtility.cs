/// <summary>
/// 主スキルの共通処理
/// </summary>
public static class GameLeaderSkillUtility
{
	/// <summary>
	/// 主スキルが発動する条件
	/// </summary>
	public enum ExecutableCondition
	{
		NONE = 0,
	}
}
