using System.Collections.Generic;

/// <summary>
/// Use moon piece gacha do.
/// </summary>
public class UseMoonPieceGachaDoDto : BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the hime.
	/// </summary>
	/// <value>The hime.</value>
	public List<UserHimeStatus> hime;

	/// <summary>
	/// Gets or sets the bonus hime.
	/// </summary>
	/// <value>The bonus hime.</value>
	public List<UserHimeStatus> bonusHime;

	/// <summary>
	/// 賞品を補充した際に、送られるアイテムリスト.
	/// </summary>
	public List<PostItemInfo> post;
	
	/// <summary>
	/// Gets or sets the sheet gacha.
	/// </summary>
	/// <value>The sheet gacha.</value>
	public List<GachaSheetResultDto> sheetGacha;
	
	/// <summary>
	/// Gets or sets the sheet gacha history.
	/// </summary>
	/// <value>The sheet gacha history.</value>
	public UserSheetGachaHistory sheetGachaHistory;
}
