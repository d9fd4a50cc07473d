/// <summary>
/// Use moon piece league life recovery.
/// </summary>
public class UseMoonPieceLeagueLifeRecoveryDto : BaseUseMoonPieceDto
{
	/// <summary>
	/// Gets or sets the league cost.
	/// </summary>
	public LeagueCostDto leagueCost;
}
