/// <summary>
/// 姫情報更新の結果
/// </summary>
public class HimeUpdateDto
{
	/// <summary>更新後の姫</summary>
	public UserHimeStatus hime;
	/// <summary>費用を払った後の所持金</summary>
	public int gameMoney;
}
