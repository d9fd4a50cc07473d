/// <summary>
/// リーグ終了時メッセージのインターフェース
/// </summary>
public interface ILeagueMessageDto
{
	/// <summary>
	/// Open id.
	/// </summary>
	ulong openId { get; }

	/// <summary>
	/// Message.
	/// </summary>
	string message { get; }

	/// <summary>
	/// Color of the message.
	/// </summary>
	string color { get; }
}
