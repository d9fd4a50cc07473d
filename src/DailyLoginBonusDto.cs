using System.Collections.Generic;

/// <summary>
/// ログインボーナスDTO
/// </summary>
public class DailyLoginBonusDto
{
	/// <summary>受け取り後のポイント</summary>
	public int point;
	/// <summary>最後にボーナスを受け取った日</summary>
	public ulong lastBonusDay;
	/// <summary>プレゼントされた姫</summary>
	public UserHimeStatus giftHime;
	/// <summary>ボーナス一覧</summary>
	public List<LoginBonusInfo> loginBonus;
	/// <summary>今回のボーナスの日数</summary>
	public int bonusDay;
	/// <summary>通算ログイン日数</summary>
	public int totalDay;
	/// <summary>ボーナスシートID</summary>
	public int sheetId;
	/// <summary>プレゼントされたポイント</summary>
	public int giftPoint;
}
