/// <summary>
/// Use moon piece follow expansion.
/// </summary>
public class UseMoonPieceFollowExpansionDto : BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the max follow ct.
	/// </summary>
	public short maxFollowCt;
}
