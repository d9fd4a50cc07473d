/// <summary>
/// 姫リーダースキル情報のインターフェース
/// </summary>
public interface IHimeLeaderSkillInfo
{
	string name { get; }
	string mesg { get; }
}
