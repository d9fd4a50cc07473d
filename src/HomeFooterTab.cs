/*
 * Drives the home screen's footer tab bar. Start binds each tab's child sprites and routes taps on
 * its Base sprite to the handler named in tabData. Each frame, Update maps the scene manager's
 * target display state to a tab and calls SetTab to highlight it. SetBlack, SetWhite and the
 * single-tab variants gray out or re-enable tabs through SetTabSprite. The On* handlers play a tap
 * sound and ask HomeSceneManager to switch screens unless the daily check takes over. A coroutine
 * shows or hides the League tab's event mark every five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class HomeFooterTab : MonoBehaviour
{
    /// <summary>
    /// Base length of the icon wiggle in SetTab; the three steps use 0.125, 0.25 and 0.125 of it.
    /// </summary>
    private const float ANIMATION_TIME = 0.6f;
    private const int TAB_COUNT = 5;

    //! タブの種類
    public enum TabType
    {
        /// <summary>
        /// No tabData entry has this type, and Update never picks it, so it only appears as
        /// SelectedTab's starting value.
        /// </summary>
        NONE,             //!< なし
        MENU,             //!< メニュー
        PARTY,            //!< 部隊
        QUEST,            //!< クエスト
        GACHA,            //!< ガチャ
        HOME,             //!< ホーム
        SHOP,             //!< ショップ
        FRIEND,           //!< フレンド
        LEAGUE,           //!< リーグ
    }
    
    //! タブデータ
    private class TabData
    {
        /// <summary>
        /// Compared against the requested TabType in SetTab and the gray/white methods to find this
        /// tab's entry.
        /// </summary>
        public TabType type;
        /// <summary>
        /// Format string; SetTab fills {0} with "select" or "default" to build the Base sprite
        /// name.
        /// </summary>
        public string spriteName;
        public string objectName;
        /// <summary>
        /// Name of the private handler on this component that the tab's UIButtonMessage calls when
        /// the tab is tapped.
        /// </summary>
        public string functionName;
        public UISprite sprite;
        public UISprite icon;
        public UISprite label;
        /// <summary>
        /// Optional extra widgets; null when the tab has no "Etc" child.
        /// </summary>
        public GameObject etc;
    }

    //! ホームシーンマネージャ
    private HomeSceneManager _manager;
    //! ホームシーンマネージャ取得
    private HomeSceneManager homeManager
    {
        get
        {
            // Found once by walking up the hierarchy and then cached; if no parent manager exists,
            // the search repeats on every access.
            if (_manager == null)
            {
                _manager = NGUITools.FindInParents<HomeSceneManager>(this.gameObject);
            }
            return _manager;
        }
    }
    /// <summary>
    /// Starts as NONE, so the first Update that maps to a real tab always differs and triggers
    /// SetTab.
    /// </summary>
    public TabType SelectedTab { get; private set; }

    //! 定義
    private TabData[] tabData = new TabData[] 
    {
        new TabData() { type = TabType.HOME, spriteName = "footer_base_{0}", objectName = "Home", functionName = "OnHome" },
        new TabData() { type = TabType.PARTY, spriteName = "footer_base_{0}", objectName = "Party", functionName = "OnParty" },
        new TabData() { type = TabType.QUEST, spriteName = "footer_base_{0}", objectName = "Quest", functionName = "OnQuest" },
        new TabData() { type = TabType.GACHA, spriteName = "footer_base_{0}", objectName = "Gacha", functionName = "OnGacha" },
        new TabData() { type = TabType.SHOP, spriteName = "footer_base_{0}", objectName = "Shop", functionName = "OnShop" },
		new TabData() { type = TabType.LEAGUE, spriteName = "footer_base_{0}", objectName = "League", functionName = "OnLeague" },
    };

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Each tab object must have Base, Icon and Label children, or the Find and GetComponent
        // chain fails; Etc is optional.
        foreach (TabData data in tabData)
        {
            // Tansform取得
            Transform parent = transform.Find(data.objectName);
            // スプライト取得
            data.sprite = parent.Find("Base").GetComponent<UISprite>();

            // Point the button at this object so a tap calls functionName, for example OnHome, on
            // this component.
            UIButtonMessage message = data.sprite.GetComponent<UIButtonMessage>();
            message.target = gameObject;
            message.functionName = data.functionName;

            // 他のスプライトを取得
            data.icon = parent.Find("Icon").GetComponent<UISprite>();
            data.label = parent.Find("Label").GetComponent<UISprite>();
            Transform etc = parent.Find("Etc");
            if (etc != null)
            {
                data.etc = parent.Find("Etc").gameObject;
            }
        }
        
        // The League tab's Etc child is required here even though the loop treats Etc as optional.
        GameObject eventMark = transform.Find("League/Etc").gameObject;
        // Fades the mark's alpha between its current value and 0 every second, forever, since -1
        // loops with Yoyo reverses each cycle.
        HOTween.To( eventMark.GetComponent<UIWidget>(), 1f, new TweenParms()
            .Prop( "alpha", 0f )
            .Loops( -1, LoopType.Yoyo )
            .Ease( EaseType.EaseInOutQuad )
        );
        // Hidden until CheckLeagueEvent finds an open league event.
        eventMark.SetActive( false );

        StartCoroutine( CheckLeagueEvent() );
    }

    // Update is called once per frame
    void Update()
    {
        // Uses targetState rather than currentState, so the highlight follows the screen being
        // switched to.
        HomeSceneManager.DisplayState state = homeManager.targetState;
        TabType tab = SelectedTab;

        // States not listed here leave tab unchanged, so the previous highlight stays.
        switch (state)
        {
            case HomeSceneManager.DisplayState.MYPAGE_TOP:
                tab = TabType.HOME;
                break;

            case HomeSceneManager.DisplayState.PARTY_TOP:
            case HomeSceneManager.DisplayState.PARTY_EDIT:
            case HomeSceneManager.DisplayState.PARTY_EDIT_SELECT:
            case HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE:
            case HomeSceneManager.DisplayState.PARTY_ENHANCE:
            case HomeSceneManager.DisplayState.PARTY_ENHANCE_SELECT:
            case HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE:
            case HomeSceneManager.DisplayState.PARTY_EVOLUTION:
            case HomeSceneManager.DisplayState.PARTY_ABILITY_BASE:
            case HomeSceneManager.DisplayState.PARTY_ABILITY:
            case HomeSceneManager.DisplayState.PARTY_ABILITY_SELECT:
            case HomeSceneManager.DisplayState.PARTY_ABILITY_HIMESELECT:
            case HomeSceneManager.DisplayState.PARTY_PREVIEW:
            case HomeSceneManager.DisplayState.PARTY_SELL_BASE:
            case HomeSceneManager.DisplayState.PARTY_SELL:
            case HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA:
                tab = TabType.PARTY;
                break;

            case HomeSceneManager.DisplayState.GACHA_TOP:
                tab = TabType.GACHA;
                break;

            case HomeSceneManager.DisplayState.QUEST_AREA:
            case HomeSceneManager.DisplayState.QUEST_AREA_EVENT:
            case HomeSceneManager.DisplayState.QUEST_STAGE:
            case HomeSceneManager.DisplayState.QUEST_RANKING_TOP:
            case HomeSceneManager.DisplayState.QUEST_RANKING:
            case HomeSceneManager.DisplayState.QUEST_TOWER_TOP:
            case HomeSceneManager.DisplayState.QUEST_AREA_RANKING_EVENT:
                tab = TabType.QUEST;
                break;

            case HomeSceneManager.DisplayState.QUEST_FRIEND:
            case HomeSceneManager.DisplayState.QUEST_CONFIRM:
                // These screens are shared by normal and league quests, so the current area's
                // quest decides which tab lights up.
                tab = homeManager.GetQuestManager().AreaStatus.Quest.IsLeague ? TabType.LEAGUE : TabType.QUEST;
                break;

			case HomeSceneManager.DisplayState.MENU_TOP:
			case HomeSceneManager.DisplayState.MENU_POST:
				tab = TabType.MENU;
				break;

            case HomeSceneManager.DisplayState.SHOP_TOP:
            case HomeSceneManager.DisplayState.SHOP_BUY:
                tab = TabType.SHOP;
                break;
            case HomeSceneManager.DisplayState.MENU_FRIEND_TOP:
            case HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW:
            case HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOWER:
            case HomeSceneManager.DisplayState.MENU_FRIEND_BEST:
                tab = TabType.FRIEND;
                break;

            case HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP:
            case HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP:
                tab = TabType.LEAGUE;
                break;
        }

        // SetTab runs only on a change, so the icon animation plays once per switch and not every
        // frame.
        if (tab != SelectedTab)
        {
            SetTab(tab);
        }
    }

    //! メニューを選択状態にする
    public void SetTab(TabType type)
    {
        // A type with no tabData entry, such as MENU or FRIEND, sets every tab to its default
        // sprite and animates none.
        foreach (TabData data in tabData)
        {
            if (data.type == type)
            {
                // For example, "footer_base_{0}" becomes "footer_base_select".
                data.sprite.spriteName = string.Format(data.spriteName, "select");

                // アニメーション
                Sequence anim = new Sequence();
                // Icon wiggle with ANIMATION_TIME 0.6: to +15 degrees in 0.075 s, to -15 in 0.15
                // s, back to 0 in 0.075 s, 0.3 s in total.
                anim.Append(HOTween.To(
                    data.icon.transform,
                    ANIMATION_TIME * 0.125f,
                    new TweenParms().Prop("rotation", new Vector3(0, 0, 15)).Ease(EaseType.EaseInOutQuad)));
                anim.Append(HOTween.To(
                    data.icon.transform,
                    ANIMATION_TIME * 0.25f,
                    new TweenParms().Prop("rotation", new Vector3(0, 0, -15)).Ease(EaseType.EaseInOutQuad)));
                anim.Append(HOTween.To(
                    data.icon.transform,
                    ANIMATION_TIME * 0.125f,
                    new TweenParms().Prop("rotation", new Vector3(0, 0, 0)).Ease(EaseType.EaseInOutQuad)));
                anim.Play();
            }
            else 
            {
                data.sprite.spriteName = string.Format(data.spriteName, "default");
            }
        }

        SelectedTab = type;
    }
    
    //! メニューを一時的に無効にする
    public void SetBlack(TabType ignoreType)
    {
        // Every tab except ignoreType is grayed and made untappable; ignoreType itself is set back
        // to white.
        foreach (TabData data in tabData)
        {
            if (data.type == ignoreType)
            {
                SetTabSprite(data, true);
            }
            else
            {
                SetTabSprite(data, false);
            }
        }
    }

    //! 個別に黒にする
    public void SetOneBlack(TabType setType)
    {
        // Only the matching tab changes; the others keep their current look.
        foreach (TabData data in tabData)
        {
            if (data.type == setType)
            {
                SetTabSprite(data, false);
            }
        }
    }

    //! 指定したタブ以外を有効にする
    public void SetWhite(List<TabType> ignoreTypes = null)
    {
        // Counts the ignored types that are still unmatched; once it reaches zero, the remaining
        // tabs skip the inner search.
        int ignoreCount = (ignoreTypes != null && ignoreTypes.Count > 0) ? ignoreTypes.Count : 0;
        
        foreach (TabData data in tabData)
        {
            bool enable = true;
            // Example: ignoreTypes {GACHA} gives count 1, GACHA is disabled and the count drops to
            // 0, so SHOP and LEAGUE are enabled without searching.
            if (ignoreCount > 0)
            {
                foreach (TabType type in ignoreTypes)
                {
                    if (data.type == type)
                    {
                        enable = false;
                        ignoreCount--;
                        break;
                    }
                }
            }

			// Every tab is written, so tabs not in ignoreTypes are re-enabled even if an earlier
			// call disabled them.
			SetTabSprite(data, enable);
        }
    }

    //! 個別に白にする
    public void SetOneWhite(TabType setType)
    {
        // Only the matching tab is re-enabled; the others are left as they are.
        foreach (TabData data in tabData)
        {
            if (data.type == setType)
            {
                SetTabSprite(data, true);
            }
        }
    }

    //! データを元にタブのスプライトを設定
    private void SetTabSprite(TabData data, bool enable)
    {
        if (enable)
        {
            data.sprite.color = Color.white;
            // Disabling the Base collider is what blocks taps; the gray color is only visual.
            data.sprite.collider.enabled = true;
            data.icon.color = Color.white;
            data.label.color = Color.white;
            if (data.etc != null)
            {
                // Passing true also colors widgets on inactive children, so a hidden event mark
                // has the right tint when it appears.
                foreach (UIWidget widget in data.etc.GetComponentsInChildren<UIWidget>(true))
                {
                    widget.color = Color.white;
                }
            }
        }
        else
        {
            data.sprite.color = Color.gray;
            data.sprite.collider.enabled = false;
            // リーグだけは特別に当たりを判定させる
            if ( TutorialManager.IsTutorialEnd && DataManager.Instance.GetIsLeagueLock() && data.type == TabType.LEAGUE )
			{
				// Keeps a grayed League tab tappable when the tutorial is over and league is
				// locked, so OnLeague can show its locked alert.
				data.sprite.collider.enabled = true;
			}
            data.icon.color = Color.gray;
            data.label.color = Color.gray;
            if (data.etc != null)
            {
                foreach (UIWidget widget in data.etc.GetComponentsInChildren<UIWidget>(true))
                {
                    widget.color = Color.gray;
                }
            }
        }
    }

    private void OnMenu()
    {
        // A tap on the screen already shown does nothing, not even the sound.
        if (homeManager.currentState == HomeSceneManager.DisplayState.MENU_TOP)
        {
            return; 
        }
        SoundManager.PlaySE("Common", "tap");

        // A true result means the daily check took over, so the switch is skipped.
        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_TOP, -1);
        }
    }

    private void OnParty()
    {
        if (homeManager.currentState == HomeSceneManager.DisplayState.PARTY_TOP)
        {
            return; 
        }
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, -1);
        }

        // Runs whether or not the daily check took over; OnMenu has no such call.
        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.PARTY);
    }

    private void OnQuest()
    {
        // Runs before the early return, so this refresh happens even when the quest screen is
        // already shown.
        homeManager.UpdateNewInfo();

        // questState holds the quest screen to open; the checks below reset it to QUEST_AREA when
        // that screen has nothing to show.
        if (homeManager.currentState == homeManager.questState)
        {
            return;
        }
        // エリア情報一覧が揃っていなかったら通常クエストに遷移する
        if ( homeManager.questState == HomeSceneManager.DisplayState.QUEST_AREA_EVENT )
        {
            bool isShow = false;
            IList<QuestManagerData.AreaData> eventList = homeManager.GetQuestManager().GetEventAreaList();
            foreach ( QuestManagerData.AreaData areaData in eventList )
            {
                // One open event area is enough to keep the event area list.
                if ( areaData.Quest.IsOpen() )
                {
                    isShow = true;
                    break;
                }
            }
            if ( isShow == false )
            {
                homeManager.questState = HomeSceneManager.DisplayState.QUEST_AREA;
            }
        }
        else if (homeManager.questState == HomeSceneManager.DisplayState.QUEST_RANKING_TOP )
        {
            bool isOpenRankingStage = DataManager.GetActiveRankingQuest() != null;
            if ( isOpenRankingStage == false )
            {
                homeManager.questState = HomeSceneManager.DisplayState.QUEST_AREA;
            }
        }
        else if ( homeManager.questState == HomeSceneManager.DisplayState.QUEST_TOWER_TOP )
        {
            bool isOpenTowerStage = DataManager.GetActiveTowerQuest() != null;
            if ( isOpenTowerStage == false )
            {
                homeManager.questState = HomeSceneManager.DisplayState.QUEST_AREA;
            }
        }
        else
        {
            // Any other remembered quest state falls back to the normal area list.
            homeManager.questState = HomeSceneManager.DisplayState.QUEST_AREA;
        }
        
        
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            // The ranking top opens through its own switch method; every other quest state uses
            // SwitchDisplay.
            if ( homeManager.questState == HomeSceneManager.DisplayState.QUEST_RANKING_TOP )
            {
                homeManager.SwitchRankingTop( -1, HomeSceneManager.DisplayState.NONE, false );
            }
            else
            {
                homeManager.SwitchDisplay( homeManager.questState, -1 );
            }
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.QUEST);
    }

    private void OnGacha()
    {
        if (homeManager.currentState == HomeSceneManager.DisplayState.GACHA_TOP)
        {
            return; 
        }
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.GACHA_TOP, -1);
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.GACHA);
    }

    private void OnHome()
    {
        if (homeManager.currentState == HomeSceneManager.DisplayState.MYPAGE_TOP)
        {
            return; 
        }
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, -1);
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.HOME);
    }

    private void OnShop()
    {
        if (homeManager.currentState == HomeSceneManager.DisplayState.SHOP_TOP )
        {
            return;
        }
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1);
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.SHOP);
    }

    private void OnFriend()
    {
        if (homeManager.currentState == HomeSceneManager.DisplayState.MENU_FRIEND_TOP)
        {
            return;
        }
        SoundManager.PlaySE("Common", "tap");

        if (!DailyCheck())
        {
            homeManager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP, -1);
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.FRIEND);
    }
	
	private void OnLeague()
	{
        // A locked league shows an alert with one close button and returns before the tap sound or
        // any screen switch.
        if ( DataManager.Instance.GetIsLeagueLock() )
		{
			var confirmWindow = CommonWindowBase.Create<ConfirmWindow>( GameUtility.GetTopUIRootObject() );
			// Putting the window on the TopUI layer makes it render with the top UI root it is
			// parented to.
			confirmWindow.gameObject.layer = (int)Layer.TopUI;
			confirmWindow.MainText = Localize.Get( "league_locked_menu_alert" );
			confirmWindow.AddButtonData( ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, cw2 => cw2.Close());
			confirmWindow.Open();
			return;
		}

        var league_event_area = DataManager.Instance.GetActiveLeagueEventQuest();
        // With no active league event, or one not in its OPENING state, the tab opens the normal
        // league top.
        if ( league_event_area == null ||
            league_event_area.GetLeagueEventState() != GameDefine.QuestOpenState.OPENING )
        {
            if (homeManager.currentState == HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP)
            {
                return;
            }
            SoundManager.PlaySE("Common", "tap");

            if (!DailyCheck())
            {
                homeManager.SwitchDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP, -1);
            }
        }
        else
        {
            if (homeManager.currentState == HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP)
            {
                return;
            }
            SoundManager.PlaySE("Common", "tap");

            if (!DailyCheck())
            {
                // While an event is open, the tab opens the event top, passing QUEST_LEAGUE_TOP as
                // the second argument.
                homeManager.SwitchLeagueEventTop(-1, HomeSceneManager.DisplayState.QUEST_LEAGUE_TOP);
            }
        }

        homeManager.GetPowerInfoGroup().CheckPowerInfo(PowerInfoGroup.PowerInfoPlace.LEAGUE);
	}
	
	//! 日課チェック
    private bool DailyCheck()
    {
        // A true result tells every handler to skip its own screen switch.
        return homeManager.DailyCheck();
    }

    private IEnumerator CheckLeagueEvent()
    {
        GameObject eventMark = transform.Find("League/Etc").gameObject;

        // Waits one frame before the first check.
        yield return null;

        while (true)
        {
            var leagueEventAreaInfo = DataManager.Instance.GetActiveLeagueEventQuest();
            if (leagueEventAreaInfo != null &&
                leagueEventAreaInfo.IsOpenLeagueEvent())
            {
                eventMark.SetActive(true);
            }
            else
            {
                eventMark.SetActive(false);
            }

            // The mark's visibility follows the event's open state within five seconds.
            yield return new WaitForSeconds(5f);
        }
    }

    private void OnDestroy()
    {
        // Ends the CheckLeagueEvent loop along with any other coroutine on this component.
        StopAllCoroutines();
    }

}
