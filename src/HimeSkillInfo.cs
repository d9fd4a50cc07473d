/*
 * Protobuf contract for a skill, keyed by tags 1 to 11, which must stay fixed for data already
 * written to read back. GetHimeSkillType converts the type string through GameDefine.
 */
using ProtoBuf;

/// <summary>
/// 姫スキル情報(魔法・習得できる能力)
/// </summary>
[ProtoContract]
public class HimeSkillInfo : IHimeSkillInfo
{
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public string type;
	[ProtoMember(3)]
	public int index;
	[ProtoMember(4)]
	public string name;
	[ProtoMember(5)]
	public string mesg;
	[ProtoMember(6)]
	public int turn;
	[ProtoMember(7)]
	public float value1;
	[ProtoMember(8)]
	public float value2;
	[ProtoMember(9)]
	public float value3;
	[ProtoMember(10)]
	public int skillCost;
	[ProtoMember(11)]
	public string skillEffectType;

	string IHimeSkillInfo.name { get { return name; } }

	string IHimeSkillInfo.mesg { get { return mesg; } }

	/// <summary>
	/// スキルタイプ取得
	/// </summary>
	public GameDefine.HimeSkillType GetHimeSkillType()
	{
		// Null or empty type gives None without calling the converter.
		if (string.IsNullOrEmpty(type))
		{
			return GameDefine.HimeSkillType.None;
		}
		return GameDefine.HimeSkillTypeWithString(type);
	}
}
