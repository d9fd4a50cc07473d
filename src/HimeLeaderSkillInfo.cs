/*
 * Protobuf contract for a leader skill's id, name and description, keyed by tags 1 to 3, so
 * changing a tag number breaks reading data already written. The static methods return localized
 * texts for having no leader skill and for a leader skill that cannot be used without best-friend
 * status.
 */
using ProtoBuf;

/// <summary>
/// 姫リーダースキル情報
/// </summary>
[ProtoContract]
public class HimeLeaderSkillInfo : IHimeLeaderSkillInfo
{
	[ProtoMember(1)]
	public int id;
	[ProtoMember(2)]
	public string name;
	[ProtoMember(3)]
	public string mesg;

	string IHimeLeaderSkillInfo.name { get { return name; } }

	string IHimeLeaderSkillInfo.mesg { get { return mesg; } }

	/// <summary>
	/// リーダースキルなしの名前
	/// </summary>
	public static string LeaderSkillNoneName()
	{
		return Localize.Get("leader_skill_none_name");
	}

	/// <summary>
	/// リーダースキルなしの説明
	/// </summary>
	public static string LeaderSkillNoneMesg()
	{
		return Localize.Get("leader_skill_none_mesg");
	}

	/// <summary>
	/// ベストフレンドでないのでリーダースキルが使えない説明
	/// </summary>
	public static string LeaderSkillNotBestFriendMesg()
	{
		return Localize.Get("leader_skill_not_best_friend_mesg");
	}
}
