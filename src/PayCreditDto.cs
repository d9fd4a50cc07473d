/// <summary>
/// Pay credit.<br/>
/// 主に出金で返却する時に利用。
/// </summary>
public class PayCreditDto
{
	/// <summary>
	/// Null until assigned; nothing here checks that it is present.
	/// </summary>
	public string paymentId;
}
