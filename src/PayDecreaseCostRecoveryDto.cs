/// <summary>
/// Pay decrease cost recovery.
/// </summary>
public class PayDecreaseCostRecoveryDto : BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the cost.
	/// </summary>
	public UserCostStatus	cost;
}
