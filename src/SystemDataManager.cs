/// <summary>
/// 通信の振る舞いなど、システム側の状態
/// </summary>
public class SystemDataManager
{
	/// <summary>
	/// Created once, when the class is first used, and shared through Instance, which has no
	/// setter.
	/// </summary>
	private static SystemDataManager _instance = new SystemDataManager();

	public static SystemDataManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// 通信エラー時にエラーウィンドウを出さず、呼び出し元に任せる
	/// </summary>
	public bool RefuseSessionError { get; set; }
}
