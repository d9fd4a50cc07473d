/// <summary>
/// Pay decrease follow expansion.
/// </summary>
public class PayDecreaseFollowExpansionDto : BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the max follow ct.
	/// </summary>
	public short maxFollowCt;
}
