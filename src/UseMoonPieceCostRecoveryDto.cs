/// <summary>
/// Use moon piece cost recovery.
/// </summary>
public class UseMoonPieceCostRecoveryDto : BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the cost.
	/// </summary>
	public UserCostStatus cost;
}
