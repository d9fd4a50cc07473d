/// <summary>
/// ログインボーナスの一日分
/// </summary>
public class LoginBonusInfo
{
	/// <summary>日数</summary>
	public int day;
	/// <summary>プレゼントアイテム</summary>
	public ItemData giftItem;
}
