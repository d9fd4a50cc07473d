/*
 * Holds the user's princess album entries. A missing list or a missing entry reads as NONE, and an
 * entry's status only ever moves up.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザーの実績（姫図鑑）
/// </summary>
public class AchievementData
{
	/// <summary>姫図鑑</summary>
	public List<AlbumHimeOneData> hime { get; set; }

	public AchievementData()
	{
		hime = new List<AlbumHimeOneData>();
	}

	/// <summary>
	/// 姫図鑑の状態を取得
	/// </summary>
	public GameDefine.HimeAlbumType GetHimeAlbumType(int himeId)
	{
		AlbumHimeOneData one = (hime == null) ? null : hime.Find((AlbumHimeOneData obj) => { return obj.id == himeId; });
		return (one == null) ? GameDefine.HimeAlbumType.NONE : one.type;
	}

	/// <summary>
	/// 姫図鑑に追加（状態は上がる方だけ反映する）
	/// </summary>
	public void AddHimeAchieve(AlbumHimeOneData data)
	{
		if (hime == null)
		{
			hime = new List<AlbumHimeOneData>();
		}
		AlbumHimeOneData one = hime.Find((AlbumHimeOneData obj) => { return obj.id == data.id; });
		if (one == null)
		{
			// The list gets a new AlbumHimeOneData built from data, not data itself.
			hime.Add(new AlbumHimeOneData(data));
		}
		else if (one.type < data.type)
		{
			one.type = data.type;
		}
	}
}
