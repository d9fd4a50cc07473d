/*
 * Holds the player's level, currencies and quest cost copied from another IUserBaseStatus. It
 * works out the current quest cost from a stored cost value and its base time.
 */
using System.Collections.Generic;

/// <summary>
/// ユーザー基本情報
/// </summary>
public class UserBaseStatus : IUserBaseStatus
{
	public short level { get; set; }

	public int exp { get; set; }

	public int levelupExp { get; set; }

	public short maxQuestCost { get; set; }

	public short maxPartyCost { get; set; }

	public int gameMoney { get; set; }

	public int point { get; set; }

	public short maxHimeCt { get; set; }

	public short maxFollowCt { get; set; }

	public ulong lastBonusDay { get; set; }

	public int continueLoginDays { get; set; }

	public UserCostStatus cost { get; set; }

	public List<UserLevelupStatus> userLevelupStatus { get; set; }

	public UserBaseStatus()
	{
	}

	public UserBaseStatus(IUserBaseStatus copyClass)
	{
		// ChangeStatus takes cost by reference; the block below then gives this instance its own
		// UserCostStatus copy, while userLevelupStatus stays as copyClass returned it.
		ChangeStatus(copyClass);
		if (copyClass.cost != null)
		{
			cost = new UserCostStatus();
			cost.ChangeStatus(copyClass.cost);
		}
	}

	/// <summary>
	/// サーバの結果で上書き
	/// </summary>
	public void ChangeStatus(IUserBaseStatus copyClass)
	{
		level = copyClass.level;
		exp = copyClass.exp;
		levelupExp = copyClass.levelupExp;
		maxQuestCost = copyClass.maxQuestCost;
		maxPartyCost = copyClass.maxPartyCost;
		gameMoney = copyClass.gameMoney;
		point = copyClass.point;
		maxHimeCt = copyClass.maxHimeCt;
		maxFollowCt = copyClass.maxFollowCt;
		lastBonusDay = copyClass.lastBonusDay;
		continueLoginDays = copyClass.continueLoginDays;
		cost = copyClass.cost;
		userLevelupStatus = copyClass.userLevelupStatus;
	}

	/// <summary>
	/// 今のクエストコスト(COST_RECOVERY_TIME ごとに1回復、最大値を超えている時は回復しない)
	/// </summary>
	public UserCostData GetCostData()
	{
		UserCostData data = new UserCostData();
		data.maxCost = maxQuestCost;
		data.nowCost = cost == null ? maxQuestCost : cost.questCost;
		// A null cost counts as full. A stored cost at or above the max is returned as it is, so
		// nowCost can exceed maxCost.
		if (cost == null || data.nowCost >= data.maxCost)
		{
			return data;
		}
		ulong now = DataManager.GetNowUnixTime();
		// A base time later than now counts as no elapsed time, rather than wrapping the unsigned
		// subtraction.
		ulong passed = now > cost.costTime ? now - cost.costTime : 0;
		ulong fullTime = (ulong)(data.maxCost - data.nowCost) * GameDefine.COST_RECOVERY_TIME;
		if (passed >= fullTime)
		{
			data.nowCost = data.maxCost;
			return data;
		}
		// Example with COST_RECOVERY_TIME 1000, max 10, questCost 7 and passed 2500: fullTime is
		// 3000, nowCost becomes 7 + 2 = 9, and restTime is 500, which is the time until full, not
		// until the next point.
		data.nowCost += (int)(passed / GameDefine.COST_RECOVERY_TIME);
		data.restTime = fullTime - passed;
		return data;
	}
}
