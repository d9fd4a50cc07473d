/// <summary>
/// 全体攻撃スキルへの耐性
/// </summary>
public class SkillResistAllAttack : SkillResistBase
{
	/// <summary>全体攻撃のダメージを受けない</summary>
	public bool noDamage;
}
