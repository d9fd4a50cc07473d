/*
 * Server result types for ranking and tower quests, plus the point breakdown they carry. The tower
 * breakdown derives from the ranking breakdown and copies the same thirteen values. JsonName maps
 * four bonus properties to JSON keys ending in "Bonus" for JsonFx. The copy constructors and Set
 * methods are how the result status classes duplicate a breakdown.
 */
using System;
using JsonFx.Json;

public class RankingQuestResultDto
{
    /// <summary>
    /// RankingQuestResultStatus.SetDto reads this breakdown and the totals. It also searches
    /// selfRanking's list for the user's entry to find the current rank.
    /// </summary>
    public RankingQuestResultPointStatus pointDetail;
    public Int32 point;
    public Int32 totalPoint;
    public RankingSelfDataDto selfRanking;
}

public class TowerQuestResultDto
{
    public Int32 point;
    public Int32 totalPoint;
    public Int32 towerItemCount;
    public Int32 totalTowerItemCount;
    public TowerQuestResultPointStatus pointDetail;
}

public class RankingQuestResultPointStatus : IRankingQuestResultPointStatus
{
    public RankingQuestResultPointStatus() { }
    /// <summary>
    /// Copy constructor; a null source only logs a warning, so all values stay zero.
    /// </summary>
    public RankingQuestResultPointStatus(RankingQuestResultPointStatus copyClass)
    {
        Set(copyClass);
    }


    /// <summary>
    /// Each pair holds a count in the Ct property and bonus points in the unsuffixed one, which
    /// JsonName binds to the key with the "Bonus" suffix.
    /// </summary>
    public Int32 turnCt { get; set; }
    [JsonName("turnBonus")] public Int32 turn { get; set; }

    public Int32 maxComboCt { get; set; }
    [JsonName("maxComboBonus")] public Int32 maxCombo { get; set; }

    public Int32 perfectCt { get; set; }
    [JsonName("perfectBonus")] public Int32 perfect { get; set; }

    public Int32 greatCt { get; set; }
    [JsonName("greatBonus")] public Int32 great { get; set; }

    public Int32 difficultyBonus { get; set; }
    public Int32 rareBossBonus { get; set; }
    public Int32 pointUpItemBonus { get; set; }
    public Int32 specialEffectBonus { get; set; }
    public Int32 scoreBonus { get; set; }

    /// <summary>
    /// Copies all thirteen values; on a null source it only logs, so earlier values remain.
    /// </summary>
    public void Set(RankingQuestResultPointStatus copyClass)
    {
        if(copyClass == null)
        {
            UnityEngine.Debug.LogWarning("RankingQuestResultPointStatus copyClass Nothing!");
            return;
        }
        turnCt = copyClass.turnCt;
        turn = copyClass.turn;
        maxComboCt = copyClass.maxComboCt;
        maxCombo = copyClass.maxCombo;
        perfectCt = copyClass.perfectCt;
        perfect = copyClass.perfect;
        greatCt = copyClass.greatCt;
        great = copyClass.great;
        difficultyBonus = copyClass.difficultyBonus;
        rareBossBonus = copyClass.rareBossBonus;
        pointUpItemBonus = copyClass.pointUpItemBonus;
        specialEffectBonus = copyClass.specialEffectBonus;
        scoreBonus = copyClass.scoreBonus;
    }

}

public class TowerQuestResultPointStatus : RankingQuestResultPointStatus
{
    public TowerQuestResultPointStatus() { }
    public TowerQuestResultPointStatus(TowerQuestResultPointStatus copyClass)
    {
        Set(copyClass);
    }

    /// <summary>
    /// Overload of the base Set for the tower type. It copies the same thirteen values, so either
    /// overload gives the same result for a tower source.
    /// </summary>
    public void Set(TowerQuestResultPointStatus copyClass)
    {
        if(copyClass == null)
        {
            UnityEngine.Debug.LogWarning("TowerQuestResultPointStatus copyClass Nothing!");
            return;
        }
        turnCt = copyClass.turnCt;
        turn = copyClass.turn;
        maxComboCt = copyClass.maxComboCt;
        maxCombo = copyClass.maxCombo;
        perfectCt = copyClass.perfectCt;
        perfect = copyClass.perfect;
        greatCt = copyClass.greatCt;
        great = copyClass.great;
        difficultyBonus = copyClass.difficultyBonus;
        rareBossBonus = copyClass.rareBossBonus;
        pointUpItemBonus = copyClass.pointUpItemBonus;
        specialEffectBonus = copyClass.specialEffectBonus;
        scoreBonus = copyClass.scoreBonus;
    }
}
