/// <summary>
/// ゲストヒメ情報(フレンド情報)のインターフェース
/// </summary>
public interface IFriendsStatus
{
}
