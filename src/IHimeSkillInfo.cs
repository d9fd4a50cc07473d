/// <summary>
/// 姫スキル情報のインターフェース
/// </summary>
public interface IHimeSkillInfo
{
	string name { get; }
	string mesg { get; }

	/// <summary>
	/// Skill type comes from a method, while name and mesg are properties.
	/// </summary>
	GameDefine.HimeSkillType GetHimeSkillType();
}
