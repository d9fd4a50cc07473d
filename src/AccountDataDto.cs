/// <summary>
/// 端末に保存するアカウント情報
/// </summary>
public class AccountDataDto
{
	/// <summary>
	/// ゲームサーバに接続済みか.
	/// </summary>
	public bool connect { get; set; }

	public ulong userId { get; set; }

	/// <summary>
	/// ゲームサーバのトークン(接続に失敗すると消える).
	/// </summary>
	public string gameToken { get; set; }

	/// <summary>
	/// Parrot(プラットフォーム)の認証トークン.
	/// </summary>
	public string parrotGameToken { get; set; }

	public ulong parrotUserId { get; set; }

	public ulong parrotExpire { get; set; }

	/// <summary>
	/// ユーザー登録時に返却されたトークン.
	/// </summary>
	public string registGameToken { get; set; }

	/// <summary>
	/// Parrot の認証情報を更新 (引き継いだ端末ではここでユーザーIDを知る)
	/// </summary>
	public void UpdateParrot(ParrotConnectDto dto)
	{
		userId = dto.userId;
		parrotUserId = dto.userId;
		parrotGameToken = dto.gameAuthId;
		parrotExpire = dto.expire;
	}

	/// <summary>
	/// ゲームトークン(なければ登録時のトークン)
	/// </summary>
	public string GetGameToken()
	{
		return gameToken ?? registGameToken;
	}

	public string GetParrotGameToken()
	{
		return parrotGameToken;
	}

	/// <summary>
	/// ゲームサーバ(Lanrorio)のトークン
	/// </summary>
	public string GetLanrorioGameToken()
	{
		return gameToken;
	}
}
