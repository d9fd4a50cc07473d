namespace TalsaRa
{
	/// <summary>
	/// 通信エラー情報
	/// </summary>
	public class ErrorDto
	{
		public string code;
		public string message;
		public string detail;
	}
}
