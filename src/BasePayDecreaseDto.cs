/// <summary>
/// Base pay decrease.
/// </summary>
public class BasePayDecreaseDto
{
	/// <summary>
	/// Gets or sets the real money.
	/// </summary>
	public int realMoney;
	
	/// <summary>
	/// Gets or sets the state.
	/// </summary>
	public GameDefine.PaymentDecreaseStatus	state;
}
