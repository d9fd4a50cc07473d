/// <summary>
/// Use moon piece hime expansion.
/// </summary>
public class UseMoonPieceHimeExpansionDto : BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the max hime ct.
	/// </summary>
	public short maxHimeCt;
}
