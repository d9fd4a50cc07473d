/*
 * Builds display results for event ranking quests and tower quests from the server result, the
 * local quest log and the list of point incentives. SetDto copies the server totals and overlays
 * the play counts from the log. For ranking quests only, it also reads the previous rank from
 * PlayerPrefs and looks up the user's current rank. It then splits the incentives into those
 * crossed in this run and the next one still ahead. Set copies another status through its
 * interface. Both types take the pre-quest total as total minus this run's points, with zero as
 * the floor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// イベントクエスト
/// </summary>
public class RankingQuestResultStatus : IRankingQuestResultStatus
{
    /// <summary>
    /// Every constructor creates pointDetail first, so Set and SetDto update it in place.
    /// </summary>
    public RankingQuestResultStatus()
    {
        pointDetail = new RankingQuestResultPointStatus();
    }

    public RankingQuestResultStatus(IRankingQuestResultStatus copyClass)
    {
        pointDetail = new RankingQuestResultPointStatus();
        Set(copyClass);
    }

    /// <summary>
    /// Builds from a server result; with a null dto, SetDto only logs, and the defaults remain.
    /// </summary>
    public RankingQuestResultStatus(RankingQuestResultDto dto, ITempQuestLog log, List<PointIncentiveInfo> pointIncentive)
    {
        pointDetail = new RankingQuestResultPointStatus();
        SetDto(dto, log, pointIncentive);
    }

    // ポイント加算詳細
    public RankingQuestResultPointStatus pointDetail { get; set; }
    // 現在ポイント
    public Int32 point { get; set; }
    // 現在までに取得したポイント
    public Int32 totalPoint { get; set; }
    // ポイント表示用前回ランキング順位
    public Int32 preRank { get; set; }

    // 最新順位
    public Int32 rank { get; set; }
    // 取得したポイントインセンティブ情報
    public List<PointIncentiveInfo> getIncentive { get; set; }
    // 次に取得できるポイントインセンティブ情報
    public PointIncentiveInfo nextIncentive { get; set; }

    /// <summary>
    /// Builds a new breakdown and a new PointIncentiveInfo for each source incentive instead of
    /// sharing the source's objects.
    /// </summary>
    public void Set(IRankingQuestResultStatus copyClass)
    {
        if(copyClass == null)
        {
            Debug.LogWarning("RankingQuestResultStatus copyClass Nothing!");
            return;
        }
        if(pointDetail == null)
        {
            pointDetail = new RankingQuestResultPointStatus(copyClass.pointDetail);
        }
        else
        {
            pointDetail.Set(copyClass.pointDetail);
        }
        point = copyClass.point;
        totalPoint = copyClass.totalPoint;
        preRank = copyClass.preRank;
        rank = copyClass.rank;
        // getIncentive always ends as a list here, empty when the source has none, while SetDto
        // leaves it null when nothing was crossed.
        getIncentive = new List<PointIncentiveInfo>();
        if (copyClass.getIncentive != null && copyClass.getIncentive.Count > 0)
        {
            foreach (var obj in copyClass.getIncentive)
            {
                getIncentive.Add(new PointIncentiveInfo(obj));
            }
        }
        if (copyClass.nextIncentive != null)
        {
            nextIncentive = new PointIncentiveInfo(copyClass.nextIncentive);
        }
        else
        {
            nextIncentive = null;
        }
    }

    public void SetDto(RankingQuestResultDto dto, ITempQuestLog log, List<PointIncentiveInfo> pointIncentive)
    {
        if(dto == null)
        {
            Debug.LogWarning("RankingQuestResultStatus SetDto - dto Nothing!");
            return;
        }
        // ポイントの計算詳細
        if (pointDetail == null)
        {
            pointDetail = new RankingQuestResultPointStatus(dto.pointDetail);
        }
        else
        {
            pointDetail.Set(dto.pointDetail);
        }

        // Counts from the local log replace the counts in the server breakdown; the bonus points
        // stay as sent.
        if(log != null)
        {
            pointDetail.turnCt = log.turn;
            pointDetail.maxComboCt = log.maxCombo;
            pointDetail.perfectCt = log.perfect;
            pointDetail.greatCt = log.great;
        }

        // 現在のポイント
        point = dto.point;
        // 現在まで獲得したポイント
        totalPoint = dto.totalPoint;
        // 表示用前回ランキング順位取得
        preRank = PlayerPrefs.GetInt(GameDefine.PRE_RANK_KEY, -1);
        // 今回結果ランキング順位取得
        if (dto.selfRanking != null && dto.selfRanking.ranking != null)
        {
            // preRank above is -1 when nothing is stored under PRE_RANK_KEY. The user's entry is
            // found by matching the open id.
            UInt64 myOpenID = DataManager.GetOpenId();
            var selfObj = dto.selfRanking.ranking.Find( obj => { return obj.openId == myOpenID; } );
            // A user missing from the returned list gets rank 0; if selfRanking or its list is
            // null, rank keeps its earlier value.
            rank = (selfObj != null) ? selfObj.rank : 0;
        }
        // 今回取得したインセンティブ情報
        getIncentive = null;
        // 次に取得できるポイントインセンティブ情報
        nextIncentive = null;
        
        // Example: tiers at 100, 200 and 300, each with items, with point 80 and totalPoint 250.
        // The base total is 170. Tier 100 is skipped as reached before, 200 goes into
        // getIncentive, and 300 becomes nextIncentive, which ends the loop. A tier equal to
        // totalPoint counts as reached.
        if(pointIncentive != null && pointIncentive.Count > 0)
        {
            var base_total_point = GetBaseTotalPoint();
            // Sorts the caller's list in place by ascending point, which the reached/next split
            // depends on.
            pointIncentive.Sort((a, b) => { return a.point - b.point; });
            foreach (var obj in pointIncentive)
            {
                if(totalPoint < obj.point)
                {
                    // Unreached tiers with no items are passed over, so nextIncentive is the first
                    // tier ahead that has rewards.
                    if(obj.item == null) { continue; }
                    if(obj.item.Count <= 0) { continue; }
                    nextIncentive = new PointIncentiveInfo(obj);
                    break;
                }
                else
                {
                    // Tiers at or below the pre-quest total were reached in earlier runs and are
                    // not listed again.
                    if(obj.point <= base_total_point) { continue; }
                    if(getIncentive == null)
                    {
                        getIncentive = new List<PointIncentiveInfo>();
                    }
                    getIncentive.Add(new PointIncentiveInfo(obj));
                }
            }
        }
    }
    // ポイント取得
    public Int32 GetPoint()
    {
        return point;
    }
    // 総ポイント取得
    public Int32 GetTotalPoint()
    {
        return totalPoint;
    }
    // クエスト挑戦前のポイント取得
    public Int32 GetBaseTotalPoint()
    {
        // Example: totalPoint 250 and point 80 give 170; when point exceeds totalPoint, the result
        // is 0.
        var point_result = totalPoint - GetPoint();
        return (point_result < 0) ? 0 : point_result;
    }
}

/// <summary>
/// 塔クエスト
/// </summary>
public class TowerQuestResultStatus : ITowerQuestResultStatus
{
    /// <summary>
    /// Unlike the ranking status, pointDetail starts null here; SetDto creates it.
    /// </summary>
    public TowerQuestResultStatus() { }

    public TowerQuestResultStatus(ITowerQuestResultStatus copyClass)
    {
        Set(copyClass);
    }

    /// <summary>
    /// Same as the three-argument constructor with no log, so the server's counts are kept.
    /// </summary>
    public TowerQuestResultStatus(TowerQuestResultDto dto, List<PointIncentiveInfo> pointIncentive)
    {
        SetDto(dto, null, pointIncentive);
    }

    public TowerQuestResultStatus(TowerQuestResultDto dto, ITempQuestLog log, List<PointIncentiveInfo> pointIncentive)
    {
        SetDto(dto, log, pointIncentive);
    }


    // ポイント加算詳細
    public TowerQuestResultPointStatus pointDetail { get; set; }
    // 現在ポイント
    public Int32                    point { get; set; }
    // 現在までに取得したポイント
    public Int32                    totalPoint { get; set; }

    // 今回取得した塔エンブレム数
    public Int32                    towerItemCount { get; set; }
    //総獲得塔エンブレム数
    public Int32                    totalTowerItemCount { get; set; }

    // 今回取得したインセンティブ情報
    public List<PointIncentiveInfo> getIncentive { get; set; }

    // 次に取得できるポイントインセンティブ情報
    public PointIncentiveInfo nextIncentive { get; set; }

    /// <summary>
    /// Copies totals, emblem counts and incentives but not pointDetail, which keeps whatever it
    /// held before (null on a new instance).
    /// </summary>
    public void Set(ITowerQuestResultStatus copyClass)
    {
        if (copyClass == null)
        {
            Debug.LogWarning("ITowerQuestResultStatus copyClass Nothing!");
            return;
        }

        point = copyClass.point;
        totalPoint = copyClass.totalPoint;
        towerItemCount = copyClass.towerItemCount;
        totalTowerItemCount = copyClass.totalTowerItemCount;

        // As in the ranking status, this always ends as a list, possibly empty.
        getIncentive = new List<PointIncentiveInfo>();
        if (copyClass.getIncentive != null && copyClass.getIncentive.Count > 0)
        {
            foreach (var obj in copyClass.getIncentive)
            {
                getIncentive.Add(new PointIncentiveInfo(obj));
            }
        }

        if (copyClass.nextIncentive != null)
        {
            nextIncentive = new PointIncentiveInfo(copyClass.nextIncentive);
        }
        else
        {
            nextIncentive = null;
        }
    }

    public void SetDto(TowerQuestResultDto dto, ITempQuestLog log, List<PointIncentiveInfo> pointIncentive)
    {
        if (dto == null)
        {
            Debug.LogWarning("TowerQuestResultStatus SetDto - dto Nothing!");
            return;
        }

        // ポイントの計算詳細
        if (pointDetail == null)
        {
            // A null dto.pointDetail gives a zeroed breakdown after the copy constructor logs a
            // warning.
            pointDetail = new TowerQuestResultPointStatus(dto.pointDetail);
        }
        else
        {
            pointDetail.Set(dto.pointDetail);
        }

        // Log counts replace the server counts; the bonus points stay as sent.
        if (log != null)
        {
            pointDetail.turnCt = log.turn;
            pointDetail.maxComboCt = log.maxCombo;
            pointDetail.perfectCt = log.perfect;
            pointDetail.greatCt = log.great;
        }

        // 現在のポイント
        point = dto.point;
        // 現在まで獲得したポイント
        totalPoint = dto.totalPoint;

        // 取得した塔エンブレム数
        towerItemCount = dto.towerItemCount;
        // 総獲得塔エンブレム数
        totalTowerItemCount = dto.totalTowerItemCount;

        // 今回取得したインセンティブ情報
        getIncentive = null;

        // 次に取得できるポイントインセンティブ情報
        nextIncentive = null;
        
        // Same incentive split as the ranking status; no rank or previous rank is computed here.
        if (pointIncentive != null && pointIncentive.Count > 0)
        {
            var base_total_point = GetBaseTotalPoint();
            pointIncentive.Sort((a, b) => { return a.point - b.point; });
            foreach (var obj in pointIncentive)
            {
                if (totalPoint < obj.point)
                {
                    if (obj.item == null) { continue; }
                    if (obj.item.Count <= 0) { continue; }
                    nextIncentive = new PointIncentiveInfo(obj);
                    break;
                }
                else
                {
                    if (obj.point <= base_total_point) { continue; }
                    if (getIncentive == null)
                    {
                        getIncentive = new List<PointIncentiveInfo>();
                    }
                    getIncentive.Add(new PointIncentiveInfo(obj));
                }
            }
        }
    }
    // ポイント取得
    public Int32 GetPoint()
    {
        return point;
    }
    // 総ポイント取得
    public Int32 GetTotalPoint()
    {
        return totalPoint;
    }
    // クエスト挑戦前のポイント取得
    public Int32 GetBaseTotalPoint()
    {
        var point_result = totalPoint - GetPoint();
        return (point_result < 0) ? 0 : point_result;
    }
    // 取得した塔エンブレム総数取得
    public Int32 GetTowerItemCount()
    {
        return towerItemCount;
    }
    // 総獲得塔エンブレム総数取得
    public Int32 GetTotalTowerItemCount()
    {
        return totalTowerItemCount;
    }
    // クエスト挑戦前の総獲得塔エンブレム総数取得
    public Int32 GetBaseTotalTowerItemCount()
    {
        // Emblems held before this run, e.g. a total of 12 with 3 gained gives 9, with zero as the
        // floor.
        var result = totalTowerItemCount - GetTowerItemCount();
        return (result < 0) ? 0 : result;
    }
}
