using System.Collections.Generic;
using GameMessage;

/// <summary>
/// 姫レベルアップの結果
/// </summary>
public class HimeLevelUpDto
{
	/// <summary>レベルアップ後の姫</summary>
	public UserHimeStatus hime;
	/// <summary>レベルごとの上昇値</summary>
	public List<HimeLevelUpStatus> levelupStatus;
	/// <summary>経験値の倍率</summary>
	public float ratio;
	/// <summary>強化費用を払った後の所持金</summary>
	public int gameMoney;
}
