/// <summary>
/// リーグ終了時メッセージ用.
/// </summary>
public class LeagueMessageDto : ILeagueMessageDto
{
	/// <summary>
	/// Empty constructor; openId starts at zero, while message and color stay null until assigned.
	/// </summary>
	public LeagueMessageDto ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LeagueMessageDto"/> class.<br/>
	/// リーグメッセージ設定.
	/// </summary>
	/// <param name="copyClass">Copy class.</param>
	public LeagueMessageDto (ILeagueMessageDto copyClass)
	{
		// A null source only logs a warning and returns, leaving openId zero and both strings null
		// instead of throwing.
		if (copyClass == null) {
			UnityEngine.Debug.LogWarning ("ILeagueMessageDto Nothing!");
			return;
		}
		this.openId = copyClass.openId;
		this.message = copyClass.message;
		this.color = copyClass.color;
	}

	#region ILeagueMessageDto implementation

	/// <summary>
	/// Open id.
	/// </summary>
	/// <value>The open id.</value>
	public ulong openId {get; set;}

	/// <summary>
	/// Message.
	/// </summary>
	/// <value>The message.</value>
	public string message {get; set;}

	/// <summary>
	/// Color of the message.
	/// </summary>
	/// <value>The color.</value>
	public string color {get; set;}

	#endregion
}
