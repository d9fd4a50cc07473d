/// <summary>
/// 姫売却の結果
/// </summary>
public class HimeSaleDto
{
	/// <summary>売却後の所持金</summary>
	public int gameMoney;
}
