/*
 * Holds the quest rewards gathered so far. AddItem, GetRewardDefeat and AddReward add to them from
 * an item, a battle object, or another reward.
 */
using System.Collections.Generic;

/// <summary>
/// クエスト中の報酬データインターフェース.
/// </summary>
public interface ITempQuestReward
{
    int exp { get; }
    int gameMoney { get; }
    int resultGetTowerScore { get; }
    int resultGetTowerItem { get; }
    List<ItemData> getItem { get; }

    void AddItem(ItemData item);
    void GetRewardDefeat(ITempBattlePlaceStatus battleObj);
    void AddReward(TempQuestReward reward);
    int GetTowerScore();
    int GetTowerItem();
    int GetCrystal();
    int GetPrinceTicket();
}
