/// <summary>
/// スキル共通の定義と状態
/// </summary>
public static class GameSkillCommonData
{
	/// <summary>
	/// スキルの系統（同系統のスキルは重ねて使えない）
	/// </summary>
	public enum SkillGroupType
	{
		/// <summary>
		/// NONE is the default zero value.
		/// </summary>
		NONE = 0,
		ACTIVE_TAP,
		ALL_DEATH,
		ATTACK_HEAL,
		ATTACK_TIME,
		ATTRIBUTE,
		BARRIER,
		BLIND,
		BRANCH,
		CHEER_STR,
		COUNTER,
		CRITICAL,
		DEF_NONE,
		ESCAPE,
		EXPLOSION,
		FIXED_DAMAGE,
		GUARD,
		GUARD_NONE,
		HEAL,
		MORPH,
		OBS_PENETRATION,
		OBS_THROUGH,
		PENETRATION,
		PER_DAMAGE,
		PLURAL,
		SPEED_UP,
		STR_UP,
	}

	/// <summary>
	/// 主スキルの種類（主スキルのクラスは "GameLeaderSkill" + 種類名）
	/// </summary>
	public enum LeaderSkillType
	{
		None = 0,
	}

	/// <summary>
	/// スキルの終了タイミング
	/// </summary>
	public enum SkillFinishStateType
	{
		FINISHED = 0,	// 攻撃の結果で終わる
		DAMAGED,		// 被ダメージで終わる
	}

	/// <summary>
	/// One static value shared by every skill, so the last SetFinishStateType call wins;
	/// GameSkillController sets FINISHED both when building skills and before each run.
	/// </summary>
	public static SkillFinishStateType FinishStateType { get; private set; }

	public static void SetFinishStateType(SkillFinishStateType type)
	{
		FinishStateType = type;
	}
}
