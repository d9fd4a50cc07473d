using System;

/// <summary>
/// Parrot connect info DTO.<br/>
/// 現在、get-game-info で利用.
/// </summary>
public class ParrotConnectDto
{
	/// <summary>
	/// Empty constructor; userId and expire stay zero, and gameAuthId stays null, until assigned.
	/// </summary>
	public ParrotConnectDto ()
	{
	}

	/// <summary>
	/// Parrot側ユーザーID.
	/// </summary>
	/// <value>The user identifier.</value>
	public ulong userId{get; set;}

	/// <summary>
	/// Parrot側ユーザー認証ID.
	/// </summary>
	/// <value>The game auth identifier.</value>
	public string gameAuthId{get; set;}

	/// <summary>
	/// 認証情報の有効期限.
	/// </summary>
	/// <value>The expire.</value>
	public ulong expire{get; set;}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents the current <see cref="ParrotConnectDto"/>.
	/// </summary>
	/// <returns>A <see cref="System.String"/> that represents the current <see cref="ParrotConnectDto"/>.</returns>
	public override string ToString ()
	{
		// userId is printed under the label id, and a null gameAuthId prints as empty because
		// string.Format renders null arguments as empty text.
		return string.Format ("[ParrotConnectDto: id={0}, gameAuthId={1}, expire={2}]", this.userId, this.gameAuthId, this.expire);
	}
}
