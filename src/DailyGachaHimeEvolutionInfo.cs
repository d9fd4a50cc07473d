/// <summary>
/// 募集姫の進化段階一つ
/// </summary>
public class DailyGachaHimeEvolutionInfo
{
	/// <summary>姫ID</summary>
	public int id;
	/// <summary>最大HP</summary>
	public int maxHp;
	/// <summary>最大攻撃力</summary>
	public int maxStr;
}
