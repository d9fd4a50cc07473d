/*
 * Shows the hime's skill name and description and its leader skill name and description from
 * master data. A hime with no leader skill shows the localized texts for none instead.
 */
using UnityEngine;

/// <summary>
/// HomeHimeInformationMagic
/// 魔法(スキル)とリーダースキル部分
/// </summary>
public class HomeHimeInformationMagic : MonoBehaviour
{
	[SerializeField]
	private UILabel _magicNameLabel;
	[SerializeField]
	private UILabel _magicDetailLabel;
	[SerializeField]
	private UILabel _leaderSkillNameLabel;
	[SerializeField]
	private UILabel _leaderSkillDetailLabel;

	/// <summary>
	/// データの更新
	/// </summary>
	public void UpdateParamter(HimeWork work, HimeInformationData data)
	{
		// Requires master data and its skill to exist; only the leader skill is checked for null.
		_magicNameLabel.text = work.BaseInfo.skill.name;
		_magicDetailLabel.text = work.BaseInfo.skill.mesg;
		_leaderSkillNameLabel.text = work.BaseInfo.leaderSkill != null ? work.BaseInfo.leaderSkill.name : HimeLeaderSkillInfo.LeaderSkillNoneName();
		_leaderSkillDetailLabel.text = work.BaseInfo.leaderSkill != null ? work.BaseInfo.leaderSkill.mesg : HimeLeaderSkillInfo.LeaderSkillNoneMesg();
	}
}
