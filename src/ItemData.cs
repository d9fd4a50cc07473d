/*
 * Carries one item entry (type, id, count, pairing key, tag visual and abilities). It is built
 * empty, from another entry, or from the core values, and its icon and name properties pass the
 * whole entry to GameDefine to work out.
 */
using System.Collections.Generic;

/// <summary>
/// アイテム情報（報酬・交換・ポストのアイテム）
/// </summary>
public class ItemData
{
	/// <summary>アイテムタイプ</summary>
	public GameDefine.ItemType type;
	/// <summary>アイテムID（姫の場合は姫ID）</summary>
	public int id;
	/// <summary>個数</summary>
	public int num;
	/// <summary>報酬姫と対応づけるキー</summary>
	public int itemKey;
	/// <summary>リストのタグ画像</summary>
	public GameDefine.ItemVisualType visual;
	/// <summary>姫のアビリティ</summary>
	public List<HimeAbilityInfo> abilities;

	public ItemData()
	{
	}

	public ItemData(ItemData copy)
	{
		type = copy.type;
		id = copy.id;
		num = copy.num;
		itemKey = copy.itemKey;
		visual = copy.visual;
		// Only the reference is copied, so the copy and the source share one abilities list and
		// changes to its contents show in both.
		abilities = copy.abilities;
	}

	public ItemData(GameDefine.ItemType type, int id, int num, int itemKey = 0)
	{
		this.type = type;
		this.id = id;
		this.num = num;
		// This constructor leaves visual at its enum default and abilities null.
		this.itemKey = itemKey;
	}

	/// <summary>アイコンのスプライト名</summary>
	public string IconSpriteName
	{
		get { return GameDefine.GetItemDataSpriteName(this); }
	}

	/// <summary>報酬名</summary>
	public string rewardName
	{
		get { return GameDefine.GetItemName(this); }
	}
}
