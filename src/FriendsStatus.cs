/*
 * Keeps the player's guest friends and their follow relationships. FriendsStatus owns a list of
 * GuestHimeStatus entries looked up by openId. AddFriend inserts a copy of an incoming friend
 * once, the SetNext overloads find an entry and merge newer point, follow state and timing data
 * into it, and the query methods filter the list by follow state. GuestHimeStatus stores each
 * friend's profile and keeps the remaining active time as an absolute expiry on the
 * Time.realtimeSinceStartup clock. That expiry is computed when data is copied or merged and read
 * back by GetAliveTime.
 */
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;
using UH;
using System;

/// <summary>
/// ゲストヒメ情報(フレンド情報)
/// </summary>
public class FriendsStatus : IFriendsStatus
{
    /// <summary>
    /// Null until AddFriend creates it or it is deserialized. Lookups by openId return only the
    /// first match, and AddFriend never inserts a second entry with an openId already present.
    /// </summary>
    public List<GuestHimeStatus> friends { get; set; }

    /// <summary>
    /// フレンド情報を取得
    /// </summary>
    /// <param name="openId">取得したいユーザID</param>
    /// <returns></returns>
    public GuestHimeStatus GetFriend(ulong openId)
    {
        // Returns null both when the list is missing or empty and when no entry has this openId.
        if (friends == null || friends.Count == 0)
            return null;
        return friends.Find((obj) => obj.openId == openId);
    }

    /// <summary>
    /// ヒメの状態別の該当数取得
    /// </summary>
    /// <param name="state">ヒメの状態</param>
    /// <returns></returns>
    public int GetCount(GameDefine.FollowHimeState state)
    {
        List<GuestHimeStatus> list = GetList(state);
        // GetList returns null for a missing or empty list, which is counted as 0 here.
        return list == null ? 0 : list.Count;
    }

    /// <summary>
    /// ヒメの状態別のリスト取得
    /// </summary>
    /// <param name="state">ヒメの状態</param>
    /// <returns></returns>
    public List<GuestHimeStatus> GetList(GameDefine.FollowHimeState state)
    {
        if (friends == null || friends.Count == 0)
            return null;
        // Otherwise returns a new list, possibly empty, of entries whose followState equals state
        // exactly.
        return friends.FindAll((obj) => obj.followState == state);
    }

    /// <summary>
    /// フォロー取得
    /// </summary>
    /// <returns>フォロー一覧</returns>
    public List<GuestHimeStatus> GetFollows()
    {
        if (friends == null || friends.Count == 0)
            return null;
        // FOLLOW_MUTUAL entries appear here and also in GetFollowers, so a friend followed both
        // ways is counted in both totals.
        return friends.FindAll((obj) => obj.followState == GameDefine.FollowHimeState.FOLLOW || obj.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL);
    }

    /// <summary>
    /// フォロワー取得
    /// </summary>
    /// <returns>フォロワー一覧</returns>
    public List<GuestHimeStatus> GetFollowers()
    {
        if (friends == null || friends.Count == 0)
            return null;
        return friends.FindAll((obj) => obj.followState == GameDefine.FollowHimeState.FOLLOWER || obj.followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL);
    }

    /// <summary>
    /// ベストフレンド取得
    /// </summary>
    /// <returns>ベストフレンド一覧</returns>
    public List<GuestHimeStatus> GetBestFriends()
    {
        // Mutual follows only. Returns null rather than an empty list when there are no friends at
        // all.
        return GetList(GameDefine.FollowHimeState.FOLLOW_MUTUAL);
    }

    /// <summary>
    /// フォローの該当数取得
    /// </summary>
    /// <returns>フォローの該当数</returns>
    public int GetFollowsCount()
    {
        List<GuestHimeStatus> list = GetFollows();
        return list == null ? 0 : list.Count;
    }

    /// <summary>
    /// フォロワーの該当数取得
    /// </summary>
    /// <returns>フォロワーの該当数</returns>
    public int GetFollowersCount()
    {
        List<GuestHimeStatus> list = GetFollowers();
        return list == null ? 0 : list.Count;
    }

    /// <summary>
    /// ベストフレンドの該当数取得
    /// </summary>
    /// <returns>ベストフレンドの該当数</returns>
    public int GetBestFriendsCount()
    {
        List<GuestHimeStatus> list = GetBestFriends();
        return list == null ? 0 : list.Count;
    }

    /// <summary>
    /// フレンド情報追加
    /// </summary>
    /// <param name="friend"></param>
    /// <param name="nextGuest"></param>
    /// <param name="nowRealTime"></param>
    public void AddFriend(IGuestHimeStatus friend, NextGuestDto nextGuest, double nowRealTime)
    {
        if (friend == null || nextGuest == null)
            return;

        // An existing entry with the same openId is left untouched, so calling this again with
        // newer data changes nothing; the SetNext overloads handle updates.
        GuestHimeStatus add = GetFriend(friend.openId);
        if (add == null)
        {
            if (friends == null)
                friends = new List<GuestHimeStatus>();
            GuestHimeStatus guest = new GuestHimeStatus(friend);
            // The copy constructor above takes expireSeconds from the source as-is, and SetNext
            // then recomputes it from nextGuest.aliveTime and nowRealTime.
            guest.SetNext(nextGuest, nowRealTime);
            friends.Add(guest);
        }
    }

    /// <summary>
    /// 次のゲストヒメ情報設定
    /// </summary>
    /// <param name="friend">ゲストヒメ</param>
    public void SetNext(IGuestHimeStatus friend)
    {
        if (friend == null)
            return;

        GuestHimeStatus guest = GetFriend(friend.openId);
        if (guest != null)
        {
            // Only point and followState are filled, because the one-argument
            // GuestHimeStatus.SetNext reads nothing else from the DTO.
            NextGuestDto nextGuest = new NextGuestDto();
            nextGuest.point = friend.point;
            nextGuest.followState = friend.followState;
            guest.SetNext(nextGuest);
        }
    }

    /// <summary>
    /// 次のゲストヒメ情報設定
    /// </summary>
    /// <param name="openId">次のゲストヒメ</param>
    /// <param name="nextGuest"></param>
    /// <param name="aliveReset"></param>
    public void SetNext(UInt64 openId, NextGuestDto nextGuest, bool aliveReset = false)
    {
        GuestHimeStatus guest = GetFriend(openId);
        if (guest != null)
        {
            guest.SetNext(nextGuest);
            // Zeroing aliveTime makes GetAliveTime return 0 at once, even though expireSeconds
            // keeps its old value.
            if (aliveReset)
                guest.aliveTime = 0;
        }
    }

    /// <summary>
    /// 次のゲストヒメ情報設定
    /// </summary>
    /// <param name="openId">次のゲストヒメ</param>
    /// <param name="nextGuest"></param>
    /// <param name="nowRealTime"></param>
    public void SetNext(UInt64 openId, NextGuestDto nextGuest, double nowRealTime)
    {
        GuestHimeStatus guest = GetFriend(openId);
        if (guest != null)
            guest.SetNext(nextGuest, nowRealTime);
    }
}

/// <summary>
/// ゲストヒメ情報
/// </summary>
public class GuestHimeStatus : IGuestHimeStatus
{
    public GuestHimeStatus()
    {
    }

    public GuestHimeStatus(IGuestHimeStatus copyClass)
    {
        double expireSeconds = 0;
        if (copyClass != null)
            expireSeconds = copyClass.expireSeconds;
        Set(copyClass, expireSeconds);
    }

    public GuestHimeStatus(IGuestHimeStatus copyClass, double nowRealTime)
    {
        double expireSeconds = 0;
        // An aliveTime of 0 clears the expiry, and a nowRealTime of 0 keeps the source's
        // expireSeconds. Otherwise the expiry is nowRealTime plus aliveTime, so 100.5 and 60 give
        // 160.5.
        if (copyClass != null)
            expireSeconds = copyClass.aliveTime == 0 ? 0 : nowRealTime == 0 ? copyClass.expireSeconds : nowRealTime + copyClass.aliveTime;
        Set(copyClass, expireSeconds);
    }

    public UInt64 openId { get; set; }

    /// <summary>
    /// The JSON keys name and level map to userName and userLevel.
    /// </summary>
    [JsonName("name")]
    public string userName { get; set; }

    [JsonName("level")]
    public Int16 userLevel { get; set; }

    public int totalHp { get; set; }

    public int totalStr { get; set; }

    public int point { get; set; }

    public GameDefine.FollowHimeState followState { get; set; }

    public HimeStatus status { get; set; }

    public UInt64 lastLoginDate { get; set; }

    public UInt64 aliveTime { get; set; }

    public double expireSeconds { get; set; }

    public int crownCount { get; set; }

    public UInt64 startFollowTime { get; set; }

    public UInt64 limitFollowTime { get; set; }

    public int leagueRankId { get; set; }

    /// <summary>
    /// 次のゲストヒメ情報をマージ
    /// </summary>
    /// <param name="nextGuest"></param>
    public void SetNext(NextGuestDto nextGuest)
    {
        if (nextGuest == null)
            return;
        point = nextGuest.point;
        followState = nextGuest.followState;
    }

    /// <summary>
    /// 次のゲストヒメ情報をマージ
    /// </summary>
    /// <param name="nextGuest"></param>
    /// <param name="nowRealTime"></param>
    public void SetNext(NextGuestDto nextGuest, double nowRealTime)
    {
        if (nextGuest == null)
            return;
        point = nextGuest.point;
        followState = nextGuest.followState;
        aliveTime = nextGuest.aliveTime;
        // Same rule as the timed constructor, except that a nowRealTime of 0 keeps this entry's
        // current expireSeconds. Example: nowRealTime 200 and aliveTime 30 give an expiry of 230.
        expireSeconds = nextGuest.aliveTime == 0 ? 0 : nowRealTime == 0 ? expireSeconds : nowRealTime + nextGuest.aliveTime;
        startFollowTime = nextGuest.startFollowTime;
        limitFollowTime = nextGuest.limitFollowTime;
    }

    /// <summary>
    /// コピーを代入
    /// </summary>
    /// <param name="copyClass"></param>
    /// <param name="expireSeconds"></param>
    public void Set(IGuestHimeStatus copyClass, double expireSeconds)
    {
        if (copyClass == null)
        {
            // A null source leaves every property at its default, including a null status.
            Debug.LogWarning("GuestHimeStatus copyClass Nothing!");
            return;
        }
        openId = copyClass.openId;
        userName = copyClass.userName;
        userLevel = copyClass.userLevel;
        totalHp = copyClass.totalHp;
        totalStr = copyClass.totalStr;
        point = copyClass.point;
        followState = copyClass.followState;
        // A new HimeStatus is built from the source's status instead of sharing the same
        // reference.
        status = new HimeStatus(copyClass.status);
        lastLoginDate = copyClass.lastLoginDate;
        aliveTime = copyClass.aliveTime;
        this.expireSeconds = expireSeconds;
        crownCount = copyClass.crownCount;
        startFollowTime = copyClass.startFollowTime;
        limitFollowTime = copyClass.limitFollowTime;
        leagueRankId = copyClass.leagueRankId;
    }

    /// <summary>
    /// フォロー開始日時の設定
    /// </summary>
    /// <param name="startFollowTime"></param>
    public void SetStartFollowTime(UInt64 startFollowTime)
    {
        this.startFollowTime = startFollowTime;
    }

    /// <summary>
    /// フォロー制限時間の設定
    /// </summary>
    /// <param name="limitFollowTime"></param>
    public void SetLimitFollowTime(UInt64 limitFollowTime)
    {
        this.limitFollowTime = limitFollowTime;
    }

    /// <summary>
    /// フォローしているか
    /// </summary>
    /// <returns></returns>
    public bool IsFollow()
    {
        return followState == GameDefine.FollowHimeState.FOLLOW || followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL;
    }

    /// <summary>
    /// フォロワーか
    /// </summary>
    /// <returns></returns>
    public bool IsFollower()
    {
        return followState == GameDefine.FollowHimeState.FOLLOWER || followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL;
    }

    /// <summary>
    /// ベストフレンドか
    /// </summary>
    /// <returns></returns>
    public bool IsBestFriend()
    {
        return followState == GameDefine.FollowHimeState.FOLLOW_MUTUAL;
    }

    /// <summary>
    /// 残り活動時間取得
    /// </summary>
    /// <returns></returns>
    public UInt64 GetAliveTime()
    {
        // expireSeconds is compared with Time.realtimeSinceStartup, so it must come from that
        // clock. An aliveTime of 0 or a passed expiry gives 0. Example: an expiry of 160.5 at
        // realtime 100.2 returns 60, because the cast drops the fraction.
        if (aliveTime == 0 || expireSeconds <= Time.realtimeSinceStartup)
            return 0;
        return (UInt64)(expireSeconds - Time.realtimeSinceStartup);
    }

    /// <summary>
    /// 最終ログインからの現在時間
    /// </summary>
    /// <returns></returns>
    public UInt64 GetTimeFromLastLogin()
    {
        // Difference between DataManager.GetNowUnixTime and lastLoginDate, in whatever unit the
        // two share.
        return DataManager.GetNowUnixTime() - lastLoginDate;
    }
}
