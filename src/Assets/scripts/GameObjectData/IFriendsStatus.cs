using System.Collections.Generic;

/// <summary>
/// ゲストヒメ情報(フレンド情報)のインターフェース
/// </summary>
public interface IFriendsStatus
{
	List<GuestHimeStatus> friends { get; }
}
