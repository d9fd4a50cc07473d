/// <summary>
/// Pay decrease hime expansion.
/// </summary>
public class PayDecreaseHimeExpansionDto : BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the max hime ct.
	/// </summary>
	public short maxHimeCt;
}
