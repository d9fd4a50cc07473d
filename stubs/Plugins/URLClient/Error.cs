// Stands in for URLClient's Error (the customised KnownCode set the game checks).
namespace URLClient
{
	public class Error
	{
		public enum KnownCode
		{
			TIMEOUT = 1,
			OFFLINE,
			FAIL_TO_CONNECT,
			FAIL_TO_RESOLVE,
			QUIT,
		}

		private readonly string _message;

		/// <summary>code は KnownCode の値、どれにも当たらない失敗は 0</summary>
		internal Error(int code, string message)
		{
			Code = code;
			_message = message;
		}

		public int Code { get; private set; }

		public bool IsKnownCode(KnownCode code)
		{
			return Code == (int)code;
		}

		public override string ToString()
		{
			return "URLClient.Error " + Code + ": " + _message;
		}
	}
}
