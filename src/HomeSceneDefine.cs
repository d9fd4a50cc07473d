/*
 * Holds shared home-scene layout tables and the automatic deck builder. The icon tables are built
 * once, when the type initializes, by MakeRows, and are indexed first by icon count minus one and
 * then by icon number. AutoDeckAlgorithm copies the user's hime list into HimeWork objects and
 * sorts them with a ParameterCompare. It then takes them greedily under the party cost cap and
 * pads the result to USER_DECK_SIZE. Each ParameterCompare subclass does nothing but choose which
 * attribute sorts first.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ホームシーンの共通定義
/// </summary>
public static class HomeSceneDefine
{
	/// <summary>共通プレハブの置き場 (Resources)</summary>
	public const string COMMON_PREFAB_DIRECTORY = "Shared/Prefabs/";

	/// <summary>強化演出の素材アイコンの位置 [素材数-1][番号]</summary>
	public static readonly Vector3[][] ENHANCE_ICON_POSITION = MakeRows(8, 4, 130f, new Vector3(0f, 200f, 0f));
	/// <summary>進化先アイコンの位置 [進化先数-1][番号]</summary>
	public static readonly Vector3[][] TARGET_ICON_POSITION = MakeRows(3, 3, 180f, new Vector3(0f, 150f, 0f));
	/// <summary>進化素材アイコンの位置 [必要数-1][番号]</summary>
	public static readonly Vector3[][] MATERIAL_ICON_POSITION = MakeRows(8, 4, 120f, new Vector3(0f, -330f, 0f));
	/// <summary>進化元アイコンの位置 [進化先数-1]</summary>
	public static readonly Vector3[] BASE_ICON_POSITION = { new Vector3(0f, -120f, 0f), new Vector3(0f, -120f, 0f), new Vector3(0f, -120f, 0f) };
	/// <summary>進化元の台座の位置 [進化先数-1]</summary>
	public static readonly Vector3[] BASE_SPRITE_POSITION = { new Vector3(0f, -130f, 1f), new Vector3(0f, -130f, 1f), new Vector3(0f, -130f, 1f) };
	/// <summary>進化の矢印の位置 [進化先数-1]</summary>
	public static readonly Vector3[] BASE_CARSOR_POSITION = { new Vector3(0f, 20f, 0f), new Vector3(0f, 20f, 0f), new Vector3(0f, 20f, 0f) };

	/// <summary>
	/// 1個からmax個までのアイコンを、1行perLine個で中央寄せに並べた位置
	/// </summary>
	private static Vector3[][] MakeRows(int max, int perLine, float pitch, Vector3 top)
	{
		// The table is jagged: row count-1 holds exactly count positions, so asking for more icons
		// than max goes out of range.
		Vector3[][] table = new Vector3[max][];
		for (int count = 1; count <= max; count++)
		{
			table[count - 1] = new Vector3[count];
			for (int i = 0; i < count; i++)
			{
				int inLine = Mathf.Min(perLine, count - i / perLine * perLine);
				// This centers each line on x = 0. Icon 5 of 6 gives (1 - 0.5) × pitch = +0.5
				// pitch, and icon 4 gives -0.5 pitch, so the two icons on the second line sit
				// symmetrically.
				float x = (i % perLine - (inLine - 1) * 0.5f) * pitch;
				// Each line steps down by one pitch from top. In ENHANCE_ICON_POSITION (pitch 130,
				// top y 200), icon 5 of 6 lands at (65, 70, 0).
				table[count - 1][i] = top + new Vector3(x, -(i / perLine) * pitch, 0f);
			}
		}
		return table;
	}

	/// <summary>
	/// compareで強い順に並べ、コスト上限に収まるだけ選んだデッキ (同じ姫IDは1人まで、空きは空のHimeWork)
	/// </summary>
	public static List<HimeWork> AutoDeckAlgorithm(ParameterCompare compare)
	{
		List<HimeWork> himes = new List<HimeWork>();
		foreach (IUserHimeStatus status in DataManager.GetUserStatus().himeList)
		{
			himes.Add(new HimeWork(status));
		}
		// After sorting, preferred-attribute himes come first and the highest HP+Str comes first
		// within each group, so the greedy pass below favors them.
		himes.Sort(compare);

		int maxCost = DataManager.GetUserStatus().baseStatus.maxPartyCost;
		int cost = 0;
		List<HimeWork> deck = new List<HimeWork>();
		foreach (HimeWork work in himes)
		{
			// Once the deck is full, stronger himes that remain are not considered.
			if (deck.Count >= GameDefine.USER_DECK_SIZE)
			{
				break;
			}
			// A hime that would exceed the cost cap is skipped, but cheaper ones later in the
			// order can still fit. When a HimeId appears twice, only the first copy in sort order,
			// the stronger one, is kept.
			if (cost + work.Cost <= maxCost && !deck.Exists(obj => obj.HimeId == work.HimeId))
			{
				deck.Add(work);
				cost += work.Cost;
			}
		}
		// The list always ends at USER_DECK_SIZE entries, and empty HimeWork objects fill any
		// slots the cost cap or duplicates left open.
		while (deck.Count < GameDefine.USER_DECK_SIZE)
		{
			deck.Add(new HimeWork());
		}
		return deck;
	}

	/// <summary>
	/// 総合力(HP+攻撃)の高い順。属性の指定があればその属性を先にする
	/// </summary>
	public class ParameterCompare : IComparer<HimeWork>
	{
		protected GameDefine.AttributeType _attribute = GameDefine.AttributeType.NONE;

		public int Compare(HimeWork x, HimeWork y)
		{
			// bool.CompareTo orders false before true, so comparing y's match against x's places
			// matching himes first. In the base class the preferred value is NONE, so himes whose
			// Attribute is NONE lead.
			int result = (y.Attribute == _attribute).CompareTo(x.Attribute == _attribute);
			// Ties on attribute fall back to HP+Str in descending order. Equal totals return 0,
			// and List.Sort is not stable, so their relative order is not fixed.
			return (result != 0) ? result : (y.Hp + y.Str).CompareTo(x.Hp + x.Str);
		}
	}

	/// <summary>
	/// Each subclass only overwrites _attribute in its constructor and inherits Compare unchanged.
	/// </summary>
	public class ParameterCompareFire : ParameterCompare { public ParameterCompareFire() { _attribute = GameDefine.AttributeType.FIRE; } }
	public class ParameterCompareWater : ParameterCompare { public ParameterCompareWater() { _attribute = GameDefine.AttributeType.WATER; } }
	public class ParameterCompareWind : ParameterCompare { public ParameterCompareWind() { _attribute = GameDefine.AttributeType.WIND; } }
	public class ParameterCompareLight : ParameterCompare { public ParameterCompareLight() { _attribute = GameDefine.AttributeType.LIGHT; } }
	public class ParameterCompareDark : ParameterCompare { public ParameterCompareDark() { _attribute = GameDefine.AttributeType.DARK; } }
}
