/*
 * Adds up rewards: experience, game money, tower score and tower items, and a list of items. Both
 * constructors call Reset first, so getItem is never null after construction. The copy constructor
 * then merges the source in through AddReward, which passes each item through AddItem.
 * GetRewardDefeat adds what one defeated object gives, and the Get methods total item counts by
 * type.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト中の報酬データ
/// </summary>
public class TempQuestReward : ITempQuestReward
{
	public int exp { get; set; }

	public int gameMoney { get; set; }

	/// <summary>
	/// パーフェクト・グレートで得たタワースコア.
	/// </summary>
	public int resultGetTowerScore { get; set; }

	/// <summary>
	/// パーフェクト・グレートで得たタワーアイテム.
	/// </summary>
	public int resultGetTowerItem { get; set; }

	public List<ItemData> getItem { get; set; }

	public TempQuestReward()
	{
		Reset();
	}

	public TempQuestReward(TempQuestReward copyClass)
	{
		Reset();
		AddReward(copyClass);
	}

	public void Reset()
	{
		exp = 0;
		gameMoney = 0;
		resultGetTowerScore = 0;
		resultGetTowerItem = 0;
		getItem = new List<ItemData>();
	}

	/// <summary>
	/// アイテムを加える(姫は1体ずつ、それ以外は同じアイテムの数をまとめる)
	/// </summary>
	public void AddItem(ItemData item)
	{
		// HIME items are never merged and each one becomes its own entry. Any other item whose
		// type and id match an existing entry adds its num to the first match: adding num 2 to an
		// entry holding num 3 leaves one entry with num 5.
		ItemData same = item.type == GameDefine.ItemType.HIME ? null : getItem.Find(obj => obj.type == item.type && obj.id == item.id);
		if (same != null)
		{
			same.num += item.num;
		}
		else
		{
			// Stores a new ItemData built from item rather than the caller's instance, so later
			// merges change only the list's object.
			getItem.Add(new ItemData(item));
		}
	}

	/// <summary>
	/// 倒した敵・壊したオブジェクトの報酬を加える(ゲーム内マネーの宝はマネーに加える)
	/// </summary>
	public void GetRewardDefeat(ITempBattlePlaceStatus battleObj)
	{
		exp += battleObj.exp;
		gameMoney += battleObj.gameMoney;
		ItemData treasure = battleObj.treasure;
		// A missing treasure, or one with num 0 or less, adds only the experience and money above.
		if (treasure == null || treasure.num <= 0)
		{
			return;
		}
		if (treasure.type == GameDefine.ItemType.GAME_MONEY)
		{
			gameMoney += treasure.num;
		}
		else
		{
			AddItem(treasure);
		}
	}

	public void AddReward(TempQuestReward reward)
	{
		exp += reward.exp;
		gameMoney += reward.gameMoney;
		resultGetTowerScore += reward.resultGetTowerScore;
		resultGetTowerItem += reward.resultGetTowerItem;
		foreach (ItemData item in reward.getItem)
		{
			AddItem(item);
		}
	}

	public int GetTowerScore()
	{
		// The total is the perfect/great bonus plus every TOWER_SCORE item's num, so both sources
		// must be kept apart to avoid counting one twice.
		return resultGetTowerScore + GetItemNum(GameDefine.ItemType.TOWER_SCORE);
	}

	public int GetTowerItem()
	{
		return resultGetTowerItem + GetItemNum(GameDefine.ItemType.TOWER_ITEM);
	}

	/// <summary>
	/// 姫(クリスタル)の数
	/// </summary>
	public int GetCrystal()
	{
		return GetItemNum(GameDefine.ItemType.HIME);
	}

	/// <summary>
	/// 王子チケット(リミミ)の数
	/// </summary>
	public int GetPrinceTicket()
	{
		int num = 0;
		foreach (ItemData item in getItem)
		{
			// The check is an inclusive range over the enum's values from LIN to LIC, so it
			// depends on the order in which those values are declared.
			if (item.visual >= GameDefine.ItemVisualType.LIN && item.visual <= GameDefine.ItemVisualType.LIC)
			{
				num += item.num;
			}
		}
		return num;
	}

	private int GetItemNum(GameDefine.ItemType type)
	{
		int num = 0;
		foreach (ItemData item in getItem)
		{
			if (item.type == type)
			{
				num += item.num;
			}
		}
		return num;
	}
}
