namespace TalsaRa
{
	/// <summary>
	/// レスポンスデータの基底
	/// </summary>
	public abstract class ResponseDtoBase
	{
	}
}
