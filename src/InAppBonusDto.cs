using System.Collections.Generic;

/// <summary>
/// アプリ内課金をより買わせるためのオプションキャンペーン情報.
/// </summary>
public class InAppBonusDto
{
	/// <summary>
	/// キャンペーン開始UNIXTIME.
	/// </summary>
	/// <value>The start.</value>
	public ulong start;
	
	/// <summary>
	/// キャンペーン終了UNIXTIME.
	/// </summary>
	/// <value>The end.</value>
	public ulong end;
	
	/// <summary>
	/// キャンペーン対象アイテム情報リスト.
	/// </summary>
	/// <value>The items.</value>
	public List<InAppBonusItemDto> items;
}

/// <summary>
/// アプリ内課金をより買わせるためのオプションキャンペーン対象アイテム情報.
/// </summary>
public class InAppBonusItemDto
{
	/// <summary>
	/// キャンペーン対象アイテムID.
	/// 
	/// コイン 1
	/// </summary>
	/// <value>The id.</value>
	public int id;
	
	/// <summary>
	/// ボーナス率
	/// </summary>
	/// <value>The bonus.</value>
	public int bonus;
}
