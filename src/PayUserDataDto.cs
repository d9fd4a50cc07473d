/// <summary>
/// Holds two integer counts, purchased and grant, and has no methods.
/// </summary>
public class PayUserDataDto
{
	public int purchased;
	public int grant;
}
