using System.Collections.Generic;

/// <summary>
/// ゲスト姫一覧
/// </summary>
public class GuestHimeListDto
{
	/// <summary>ゲスト姫</summary>
	public List<GuestHimeStatus> guests;
}
