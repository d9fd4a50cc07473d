/*
 * Plain data for one object placed in a battle, such as an enemy, obstacle, treasure or recovery
 * point. It holds the type, id, attribute, level, x and z position, combat stats, turn counters,
 * treasure item, experience, game money, an extra parameter, a trajectory type and four lists of
 * enemy skills.
 */
using System.Collections.Generic;

/// <summary>
/// 戦闘に配置するオブジェクト(敵・障害物・宝・回復)
/// </summary>
public class BattleObjectData
{
	public GameDefine.BattleObjType objType { get; set; }

	public int id { get; set; }

	public GameDefine.AttributeType attributeType { get; set; }

	public int lv { get; set; }

	public int x { get; set; }

	public int z { get; set; }

	public int hp { get; set; }

	public int str { get; set; }

	public int def { get; set; }

	public int turn { get; set; }

	public int maxTurn { get; set; }

	public int escapeTurn { get; set; }

	public ItemData treasure { get; set; }

	public int exp { get; set; }

	public int gameMoney { get; set; }

	public int extraParam { get; set; }

	public GameDefine.TrajectoryType trajectoryType { get; set; }

	public List<EnemySkillInfoDto> activeRandomSkill { get; set; }

	public List<EnemySkillInfoDto> activeAboutSkill { get; set; }

	public List<EnemySkillInfoDto> activeComboSkill { get; set; }

	public List<EnemySkillInfoDto> passiveSkill { get; set; }
}
