/*
 * Drives the home screen's "my page" top display, which a HomeSceneManager ancestor shows and
 * hides through the enable and disable hooks. On enable it refreshes new-info state, sets the
 * header, rebuilds the deck character list and may show a tutorial cursor on the footer; on
 * completion it fills the banner and puts one randomly chosen deck character in the room view.
 * While shown, OnUpdate re-checks once per second which side buttons (ranking, tower) are visible
 * and updates the badge counts. Every navigation handler calls DailyCheck first and stops if it
 * returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MyPageTopDisplay : DisplayBase
{
    /// <summary>
    /// Minimum seconds between the side-button refreshes triggered from OnUpdate.
    /// </summary>
    private const float RANKING_WAIT_TIME = 1f;
    /// <summary>
    /// Y offset for the side button group when neither the ranking nor the tower button is visible.
    /// </summary>
    private static readonly float POST_BTN_POS_Y = 133f;
    /// <summary>
    /// Slot 0 holds the first visible side button and slot 1 the second; ranking always takes slot
    /// 0 when shown, so tower moves to slot 1 only when ranking is also visible.
    /// </summary>
    private static readonly Vector3[] BTN_POSITIONS = new Vector3[]
    {
        new Vector3(-245f, -294f, 0f), 
        new Vector3(-110f, -294f, 0f)
    };
    
    [SerializeField] private HomeTopBannerCell _banner;
    [SerializeField] private RoomHimeGroup _roomHimeGroup;
    [SerializeField] private GameObject _sideButtonGroup;
    
    [SerializeField] private UchihimeBadgeButton _towerBtn;
    [SerializeField] private UchihimeBadgeButton _rankingBtn;
    [SerializeField] private UchihimeBadgeButton _postBtn;
    [SerializeField] private UchihimeBadgeButton _friendBtn;

    /// <summary>
    /// Starts at 0, so the first refresh from OnUpdate happens once Time.time passes 1 second.
    /// </summary>
    private float _lastRankingTime;
    
    private HomeSceneManager _manager;
    /// <summary>
    /// Filled in OnEnableStart and read in OnEnableComplete, so that order is required for a room
    /// character to appear.
    /// </summary>
    private List<HimeWork> _deckHimeList;

    private TutorialCursor _tutorialCursor;

    public override void OnStart()
    {
        // Needs a HomeSceneManager on a parent object; without one the next line throws.
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, this);

        _deckHimeList = new List<HimeWork>();
        _towerBtn.clickAction = OnTowerButton;
        _rankingBtn.clickAction = OnRankingButtom;
        _postBtn.clickAction = OnClickHeaderPostBtn;
        _friendBtn.clickAction = OnClickHeaderFriendBtn;
        
        _towerBtn.seType = UchihimeButtonBase.ButtonSEType.TAP;
        _rankingBtn.seType = UchihimeButtonBase.ButtonSEType.TAP;
        _postBtn.seType    = UchihimeButtonBase.ButtonSEType.TAP;
        _friendBtn.seType  = UchihimeButtonBase.ButtonSEType.TAP;

        _postBtn.badgePosition = new Vector3(35f, 33f);
        _postBtn.SetBadgeDepth(1);
        _friendBtn.badgePosition = new Vector3(35f, 33f);
        _friendBtn.SetBadgeDepth(1);

        // Hidden until the manager enables this display and OnEnableStart runs.
        SetActive(false);
    }

    public override void OnUpdate()
    {
        // Example: last refresh at 10.0 and Time.time 11.2 gives 1.2 > 1, so it refreshes and
        // stores 11.2; a difference of exactly 1.0 does not refresh.
        if (Time.time - _lastRankingTime > RANKING_WAIT_TIME)
        {
            _lastRankingTime = Time.time;
            UpdateRankingButton();
        }
    }

    /// <summary>
    ///  ランキングボタンの表示切り替え
    /// </summary>
    private void UpdateRankingButton()
    {
        var rankingQuest = false;
        var towerQuest = false;
        
        QuestAreaInfo active = DataManager.GetActiveRankingQuest();
        var activeTower = DataManager.GetActiveTowerQuest();
        
        GameDefine.QuestOpenState state = GameDefine.QuestOpenState.CLOSE_BEFORE;
        // With no active ranking quest the state stays CLOSE_BEFORE and the ranking button is
        // hidden.
        if (active != null)
        {
            state = active.GetRankingState();
            // Only these four states show the ranking button; any other state hides it.
            if (state == GameDefine.QuestOpenState.OPENING ||
                state == GameDefine.QuestOpenState.COUNTING ||
                state == GameDefine.QuestOpenState.OPEN_AFTER ||
                state == GameDefine.QuestOpenState.OPEN_BEFORE)
            {
                rankingQuest = true;
            }
        }

        if (activeTower != null)
        {
            towerQuest = activeTower.IsViewTower();
        }

        if (rankingQuest)
        {
            _rankingBtn.transform.localPosition = BTN_POSITIONS[0];
            _rankingBtn.gameObject.SetActive(true);
        }
        else
        {
            _rankingBtn.gameObject.SetActive(false);
        }

        if (towerQuest)
        {
            // Example: ranking shown puts tower at (-110, -294); ranking hidden puts tower at
            // (-245, -294).
            _towerBtn.transform.localPosition = rankingQuest ? BTN_POSITIONS[1] : BTN_POSITIONS[0];
            _towerBtn.gameObject.SetActive(true);
        }
        else
        {
            _towerBtn.gameObject.SetActive(false);
        }

        if (towerQuest || rankingQuest)
        {
            _sideButtonGroup.transform.localPosition = Vector3.zero;
        }
        else
        {
            // Neither button is visible, so the whole group moves up by POST_BTN_POS_Y.
            _sideButtonGroup.transform.localPosition = new Vector3(0f, POST_BTN_POS_Y);
        }

        // Badge counts follow the same once-per-second refresh as the button layout.
        _postBtn.UpdateBadgeCount(DataManager.GetUnreadAndNewPostCt());
        _friendBtn.UpdateBadgeCount(DataManager.GetUnreadAndNewFollowerCt());
    }

    public override void OnEnableStart()
    {
        // 新着情報の更新
        _manager.GetNewInfoManager().UpdateNewInfo(_manager.GetQuestManager());
        
        // Runs at once so the buttons are right the moment the display appears, without waiting
        // for OnUpdate's timer.
        UpdateRankingButton();
        _manager.GetHeaderComponent().SetTitleBar(Localize.Get("mypage_top_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.MENU, OnMenu);
        SetActive(true);
        
        //  お部屋リスト作るよー
        //  デッキに入ってる姫をListに変換してから使う
        {
            // Cleared first so re-enabling does not add the deck characters twice.
            _deckHimeList.Clear();
            
            //  デッキから作るよー
            IUserDeckStatus deckStatus = DataManager.GetUserStatus().GetActiveDeck();
            if ( deckStatus != null && deckStatus.orgIds != null )
            {
                //  デッキの分だけ入れてみる
                for ( int i = 0; i < deckStatus.orgIds.Length; i++ )
                {
                    if ( deckStatus.orgIds[ i ] <= 0 ) continue;//  空っぽだったら破棄
                    
                    _deckHimeList.Add(new HimeWork(deckStatus.orgIds[i]));
                }
            }
        }
        
        //  サブチュートリアル中はチュートリアルカーソルをフッターのボタンにつける
        CheckSubTutorial();
    }

    public override void OnEnableComplete()
    {
        // Banner setup happens only after the enable transition has completed.
        _banner.SetBanner(DataManager.GetBannerAddressList(DataManager.Banner.HOME));

        // With an empty deck the room is left as it was.
        if (_deckHimeList.Count > 0)
        {
            // Range(0, 1000) returns 0 to 999, reduced modulo the list size; for example 3
            // characters and a roll of 500 give index 2.
            int _index = UnityEngine.Random.Range(0, 1000) % _deckHimeList.Count;
            HimeWork hime = _deckHimeList[_index];
            _roomHimeGroup.SetRoom(hime);
        }
    }

    private void OnMenu()
    {
        // Pressing menu while the menu is already current does nothing.
        if (_manager.currentState == HomeSceneManager.DisplayState.MENU_TOP)
        {
            return;
        }

        // A true result from DailyCheck cancels the navigation; the button handlers below follow
        // the same rule.
        if (_manager.DailyCheck())
        {
            return;
        }

        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_TOP, -1.0f);
    }

    /// <summary>
    /// Only plays the tap sound; it does not navigate.
    /// </summary>
    private void OnNewInfoButton()
    {
        SoundManager.PlaySE("Common", "tap");
    }

    private void OnRankingButtom()
    {
        SoundManager.PlaySE("Common", "tap");
        if (_manager.DailyCheck())
        {
            return;
        }
        _manager.SwitchRankingTop(-1);        
    }
    
    private void OnTowerButton()
    {
        SoundManager.PlaySE("Common", "tap");
        if (_manager.DailyCheck())
        {
            return;
        }
        _manager.SwitchTowerTop(-1f, HomeSceneManager.DisplayState.MYPAGE_TOP);        
    }

    private void OnClickHeaderFriendBtn()
    {
        SoundManager.PlaySE("Common", "tap");
        //  デイリー予約チェック
        if (_manager.DailyCheck()) { return; }

        //  フォロワー画面
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, -1f);
	}

    private void OnClickHeaderPostBtn()
    {
        SoundManager.PlaySE("Common", "tap");
        //  デイリー予約チェック
        if (_manager.DailyCheck())
        {
            return;
        }

        //  お知らせ画面
        _manager.SwitchMenuPost(-1f);
    }

    public override void OnDisableStart()
    {
        // Disabling runs in two phases: banner and room teardown start here and finish in
        // OnDisableComplete.
        _banner.DisableBanner();
        _roomHimeGroup.RoomDisableStart();
    }

    public override void OnDisableComplete()
    {
        _roomHimeGroup.RoomDisableComplete();
        // Hides the footer cursor so it does not stay on screen after this display closes.
        SetActiveFooterTutorialCursor(false);
        SetActive(false);
    }

    void CheckSubTutorial()
    {
        if ( TutorialManager.DoesQuestSubTutorial )
        {
            // The cursor is created once, parented to the footer, and on later enables only shown
            // again.
            if ( _tutorialCursor == null )
            {
                Vector3 _pos = new Vector3( 0.0f, 0.0f, 0.0f );
                //  矢印のデフォから始める
                _pos += new Vector3( -90f, 130f, -60f );//  ボックスに合わせると小さく出る
                                                    
                // The final position is (-90, 130, -60) relative to the footer object.
                _tutorialCursor = TutorialCursor.Create( _manager.GetFooterComponent().gameObject, _pos, 130f );
            }
            else
            {
                SetActiveFooterTutorialCursor(true);
            }
        }
        else
        {
            //  サブチュートリアル中でないので消す
            if ( _tutorialCursor != null )
            {
                // Removes the cursor once the sub-tutorial is no longer in progress.
                _tutorialCursor.Delete();
            }
        }
    }

    public void SetActiveFooterTutorialCursor(bool isVisible)
    {
        // Does nothing outside the sub-tutorial or before a cursor exists.
        if ( TutorialManager.DoesQuestSubTutorial && _tutorialCursor != null )
        {
            _tutorialCursor.gameObject.SetActive(isVisible);
        }
    }
}
