/// <summary>
/// ボス討伐報酬DTO.
/// </summary>
public class BossClearBonusDto
{
	/// <summary>
	/// 報酬アイテムの種類.
	/// </summary>
	public GameDefine.ItemType	itemType;

	/// <summary>
	/// 報酬アイテムの数.
	/// </summary>
	public int	number;

	/// <summary>
	/// 討伐に成功した際に付与される姫.
	/// </summary>
	public UserHimeStatus	hime;
}
