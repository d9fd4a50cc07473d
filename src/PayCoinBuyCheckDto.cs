/// <summary>
/// Pay coin buy check.
/// </summary>
public class PayCoinBuyCheckDto
{
	/// <summary>
	/// Defaults to false, so an unset instance reads as not complete.
	/// </summary>
	public bool complete;
}
