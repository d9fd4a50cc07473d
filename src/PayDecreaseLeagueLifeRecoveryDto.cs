/// <summary>
/// Pay decrease league life recovery.
/// </summary>
public class PayDecreaseLeagueLifeRecoveryDto : BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the league cost.
	/// </summary>
	public LeagueCostDto leagueCost;
}
