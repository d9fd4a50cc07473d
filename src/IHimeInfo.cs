/// <summary>
/// 姫マスタ情報のインターフェース
/// </summary>
public interface IHimeInfo
{
	int id { get; }
	GameDefine.AttributeType attributeType { get; }
	GameDefine.RarelityType rare { get; }
	/// <summary>
	/// The leader skill and the skill are exposed through their own interfaces, not as plain
	/// values.
	/// </summary>
	IHimeLeaderSkillInfo leaderSkill { get; }
	IHimeSkillInfo skill { get; }

	string GetName();
}
