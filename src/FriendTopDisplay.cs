/*
 * Drives the friend top screen: it builds five menu buttons, shows mutual, follow and follower
 * counts with an unread-follower badge, and routes each tap to another home display state.
 * HomeSceneManager is found in the parents on start, and the display registers itself there. The
 * manager then calls OnEnableStart and OnDisableComplete as the screen is shown and hidden. The
 * static sort type and the static list-rebuild callback are shared with whichever friend list view
 * calls SetAction. SortList reorders a list in place by the sort type that was set last.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendTopDisplay : DisplayBase
{
    /// <summary>
    ///
    /// フレンドリーストのソート
    ///
    /// </summary>
    // ソートタイプ
    public enum SortType
    {
        /// <summary>
        /// NONE has no case in SortList, so, like DEFAULT, it leaves the list in its current order.
        /// </summary>
        NONE,
        DEFAULT,
        LV,
        HIME_LV,
        HP,
        STR,
        ATTR,
        PLAYTIME,
    }

    /// <summary>
    /// Static, so the chosen order is kept across instances and while the screen is hidden;
    /// SortList reads it on every call.
    /// </summary>
    public static SortType _sortType = SortType.DEFAULT;	// ソートタイプ

    public static List<GuestHimeStatus> _friendList = new List<GuestHimeStatus>();

    private HomeSceneManager _manager;
    [SerializeField] private UILabel _bestFriendNum;
    [SerializeField] private UILabel _followNum;
    [SerializeField] private UILabel _followerNum;

    /// <summary>
    /// The three friend-list buttons all switch to the same MENU_FRIEND_FOLLOW state, and this
    /// reference is how they tell that shared screen which list to show.
    /// </summary>
    [SerializeField] private FriendDisplay _friendDisplay;

    private FriendMenuButton _buttonBestFriend;
    private FriendMenuButton _buttonFollow;
    private FriendMenuButton _buttonFollower;
    private CommonMenuButton _buttonSearch;
    private CommonMenuButton _buttonInvitation;
    /// <summary>
    /// Stays null until the first time OnEnableStart finds unread or new followers, and is reused
    /// after that.
    /// </summary>
    private CommonBadge _followerNotiBadge;

    public bool _debug_Enable_ShowFriendInvite = false;

    /// <summary>
    /// Static callback that SetSort invokes to rebuild the visible list once the sort type has
    /// changed.
    /// </summary>
    private static Action _setList;

    /// <summary>
    /// Must run before SetSort, because SetSort invokes the stored callback directly.
    /// </summary>
    public static void SetAction(Action setList)
    {
        _setList = setList;
    }

    public override void OnStart()
    {
        // The manager must be an ancestor of this object; every later call goes through it,
        // including registration, the header bar and display switching.
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, this);
        float butotnScale = 0.22f;
        float positionOffsetUp = 0.14f;
        // All five buttons get the same scale and upward offset, and their position on screen
        // comes from the index argument, 0 to 4.
        _buttonBestFriend = HomeMenuButtonUtil.CreateFriendMenuButton(gameObject, Localization.Get("FOLLOWSTATE_USER_FOLLOW_MUTUAL"), CommonMenuButton.ColorType.GREEN, 0, butotnScale, HomeMenuButtonUtil.PositionType.CENTER, positionOffsetUp);
        _buttonFollow = HomeMenuButtonUtil.CreateFriendMenuButton(gameObject, Localization.Get("FOLLOWSTATE_USER_FOLLOW"), CommonMenuButton.ColorType.GREEN, 1, butotnScale, HomeMenuButtonUtil.PositionType.CENTER, positionOffsetUp);
        _buttonFollower = HomeMenuButtonUtil.CreateFriendMenuButton(gameObject, Localization.Get("FOLLOWSTATE_USER_FOLLOWER"), CommonMenuButton.ColorType.GREEN, 2, butotnScale, HomeMenuButtonUtil.PositionType.CENTER, positionOffsetUp);
        _buttonSearch = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("FRIEND_MENU_SEARCH"), CommonMenuButton.ColorType.GREEN, 3, butotnScale, HomeMenuButtonUtil.PositionType.CENTER, positionOffsetUp);
        _buttonInvitation = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("friend_home_invite"), CommonMenuButton.ColorType.BLUE, 4, butotnScale, HomeMenuButtonUtil.PositionType.CENTER, positionOffsetUp);
        UIEventListener.Get(_buttonBestFriend.gameObject).onClick += OnBestButton;
        UIEventListener.Get(_buttonFollow.gameObject).onClick += OnFollowButton;
        UIEventListener.Get(_buttonFollower.gameObject).onClick += OnFollowerButton;
        UIEventListener.Get(_buttonSearch.gameObject).onClick += OnSearchButton;
        UIEventListener.Get(_buttonInvitation.gameObject).onClick += OnFriendInviteButton;
        // Hidden until the manager enables this display, and OnEnableStart turns it back on.
        SetActive(false);
    }

    public override void OnEnableStart()
    {
        // Mutual friends also appear in the follow and follower totals, so they are subtracted
        // from both. For example, 12 follows and 5 mutual give 7 follows, and 3 followers with 5
        // mutual gives -2, which is clamped to 0.
        int bestFriendCount = DataManager.GetLocalUserData().GetBestFriendCt();
        int followCount = DataManager.GetFollowCountWithCheck() - bestFriendCount;
        int followerCount = DataManager.GetFollowerCountWithCheck() - bestFriendCount;
        if (followCount < 0)
        {
            followCount = 0;
        }
        if (followerCount < 0)
        {
            followerCount = 0;
        }

        _buttonBestFriend.SetValue(GameDefine.GetLocalString("FOLLOWSTATE_USER_COUNT", bestFriendCount));
        _buttonFollow.SetValue(GameDefine.GetLocalString("FOLLOWSTATE_USER_COUNT", followCount));
        _buttonFollower.SetValue(GameDefine.GetLocalString("FOLLOWSTATE_USER_COUNT", followerCount));
        
        // The badge needs both at least one non-mutual follower and a nonzero unread-or-new count.
        // Otherwise an existing badge is only hidden, never destroyed.
        if (followerCount > 0 
          && DataManager.GetUnreadAndNewFollowerCt() > 0)
        {
          if (_followerNotiBadge == null)
          {
            // Parented to the follower button, so its x and y are set relative to that button.
            _followerNotiBadge = CommonBadge.Create(_buttonFollower.gameObject);
            _followerNotiBadge.x = 234;
            _followerNotiBadge.y = 40;
          }
          _followerNotiBadge.gameObject.SetActive(true);
          _followerNotiBadge.UpdateCount(DataManager.GetUnreadAndNewFollowerCt());
        }
        else
        {
          if (_followerNotiBadge != null)
          {
            _followerNotiBadge.gameObject.SetActive(false);
          }
        
        }
        
        SetActive(true);
        // The header back button returns to MYPAGE_TOP. The title bar is reset on every enable,
        // because other displays change the same header.
        _manager.GetHeaderComponent().SetTitleBar(Localize.Get("friend_top_title"), HomeHeaderButton.LeftType.BACK, () => { _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1.0f); }, HomeHeaderButton.RightType.NONE, null);
        // Sends the mutual-friend count, as a string, each time the screen is opened.
        SimbaUnityPluginWrapper.Instance.SendUserActionWithEventIdOnly(SimbaConstants.SOCIAL_ACTION_COUNT_FRIENDS, bestFriendCount.ToString());
    }

    public override void OnEnableComplete()
    {
    }

    public override void OnDisableStart()
    {
    }

    public override void OnDisableComplete()
    {
        SetActive(false);
    }

    private void OnFollowButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        // The state is set before the switch so that the shared follow screen opens on this list.
        _friendDisplay.SetFriendState(FriendDisplay.FriendState.FRIEND);
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW, -1f);
    }

    private void OnFollowerButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        _friendDisplay.SetFriendState(FriendDisplay.FriendState.FOLLOWER);
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW, -1f);
    }

    private void OnSearchButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME, -1f);
    }

    private void OnBestButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        _friendDisplay.SetFriendState(FriendDisplay.FriendState.BEST);
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW, -1f);
    }
    
    private void OnFriendInviteButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.FRIEND_INVITE, -1f);
    }
    
    /// <summary>
    ///  ソートセット
    /// </summary>
    public void SetSort(SortType st)
    {
        // The new type is stored first, so the callback's rebuild, which can call SortList, sees
        // it.
        _sortType = st;
        _setList();
    }

    /// <summary>
    /// リストソート
    /// </summary>
    public static void SortList(List<GuestHimeStatus> list)
    {
        // Every sort case orders its main key in descending order, except PLAYTIME. Ties fall
        // through to later keys, and status.id descending is the last key in each case.
        switch (_sortType)
        {
            case SortType.DEFAULT:
                break;
            case SortType.LV:
                // Positive when b is higher, so higher values come first. For example, userLevel
                // 10 against 30 gives 20, which puts the level-30 entry ahead.
                list.Sort((x, y) =>
                {
                    GuestHimeStatus a = x;
                    GuestHimeStatus b = y;
                    int num = 0;
                    if (b.userLevel != a.userLevel)
                    {
                        num = b.userLevel - a.userLevel;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }
                    return num;
                });
                break;
            case SortType.HIME_LV:
                list.Sort((x, y) =>
                {
                    GuestHimeStatus a = x;
                    GuestHimeStatus b = y;
                    int num = 0;
                    if (b.status.level != a.status.level)
                    {
                        num = b.status.level - a.status.level;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }
                    return num;
                });
                break;
            case SortType.STR:
                list.Sort((x, y) =>
                {
                    GuestHimeStatus a = x;
                    GuestHimeStatus b = y;
                    int num = 0;
                    if (b.totalStr != a.totalStr)
                    {
                        num = b.totalStr - a.totalStr;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }
                    return num;
                });
                break;
            case SortType.HP:
                list.Sort((x, y) =>
                {
                    GuestHimeStatus a = x;
                    GuestHimeStatus b = y;
                    int num = 0;
                    if (b.totalHp != a.totalHp)
                    {
                        num = b.totalHp - a.totalHp;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }
                    return num;
                });
                break;
            case SortType.ATTR:
                // Attribute is read from a HimeWork built from each status on every comparison.
                // Ties are broken by hime level and then by id, both descending.
                list.Sort((x, y) => {
                GuestHimeStatus a = x;
                GuestHimeStatus b = y;
                HimeWork himeA = new HimeWork(a.status);
                HimeWork himeB = new HimeWork(b.status);
                    int num = 0;
                    if (himeB.Attribute != himeA.Attribute)
                    {
                        num = (int)himeB.Attribute - (int)himeA.Attribute;
                    }
                    else if (b.status.level != a.status.level)
                    {
                        num = b.status.level - a.status.level;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }
                    return num;
                });
                break;
            case SortType.PLAYTIME:
                list.Sort((x, y) =>
                {
                    GuestHimeStatus a = x;
                    GuestHimeStatus b = y;
                    int num = 0;
                    // Ascending by time since last login, so the most recently active friend comes
                    // first. Equal times fall back to hime level descending and then id
                    // descending.
                    if (a.GetTimeFromLastLogin() != b.GetTimeFromLastLogin())
                    {
                        if (a.GetTimeFromLastLogin() > b.GetTimeFromLastLogin())
                        {
                            num = 1;
                        }
                        else if (a.GetTimeFromLastLogin() < b.GetTimeFromLastLogin())
                        {
                            num = -1;
                        }
                        else
                        {
                            num = 0;
                        }
                    }
                    else if (b.status.level != a.status.level)
                    {
                        num = b.status.level - a.status.level;
                    }
                    else if (b.status.id != a.status.id)
                    {
                        num = b.status.id - a.status.id;
                    }

                    return num;
                });
                break;
        }
    }
}
