/*
 * Builds and keeps up to date the league event top screen. On enable it sizes the scroll panel and
 * loads the active league event area. If that area or the league master data is missing, it only
 * schedules a dialog that leads back to my page and hides the scroll view. Otherwise it sets the
 * header, puts a placeholder area and stage into the quest manager, and fills the banner, logo,
 * point, rank and next-reward widgets. It then starts two 5-second polling coroutines, one for the
 * life icons and one for the entry button and area bonus, which run until OnDisableComplete kills
 * the tween and stops all coroutines.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;

public class LeagueEventTopDisplay : QuestDisplayBase
{
  #region Constants
  /// <summary>
  /// Header and footer heights are taken off the root height to size the scroll panel, e.g. a
  /// manual height of 1136 gives 1136 - 200 - 120 = 816.
  /// </summary>
  private const float HEADER_HEIGHT = 200f;
  private const float FOOTER_HEIGHT = 120f;
  #endregion

  #region SerializeField
  [SerializeField] private UIScrollView _scrollView = default;
  [SerializeField] private UISprite _logoSprite = default;
  [SerializeField] private HomeTopBannerCell _banner = default;
  [SerializeField] private UILabel _leaguePointLabel = default;
  [SerializeField] private UchihimeButtonBase _ruleButton = default;
  [SerializeField] private UILabel _dailyRankLabel = default;
  [SerializeField] private UchihimeButtonBase _rankingButton = default;
  [SerializeField] private UILabel _eventPointLabel = default;
  [SerializeField] private GameObject _needEventPointRootGameObject = default;
  [SerializeField] private UILabel _needEventPointLabel = default;
  [SerializeField] private GameObject _rewardRootGameObject = default;
  [SerializeField] private UISprite _rewardItemSprite = default;
  [SerializeField] private GameObject _rewardCompleteGameObject = default;
  [SerializeField] private UchihimeButtonBase _entryButton = default;
  [SerializeField] private GameObject _lifeIcons = default;
  [SerializeField] private GameObject _areaBonusGameObject = default;
  [SerializeField] private UISprite _areaBonusTextSprite = default;
  [SerializeField] private UchihimeButtonBase _exchangeButton = default;
  [SerializeField] private UchihimeButtonBase _leagueListButton = default;
  [SerializeField] private UchihimeButtonBase _rewardListButton = default;
  #endregion

  #region Profiles
  /// <summary>
  /// Set in OnEnableStart. SetReward, SetAreaBonus and UpdateWidgets all read it, and they only run
  /// after the null check there has passed.
  /// </summary>
  private QuestAreaInfo _areaInfo = null;
  private IUserStatus _userStatus = null;
  #endregion

  #region Properties
  /// <summary>
  /// NONE means the header gets no back button; any other state becomes the back button's target.
  /// UpdateWidgets clears it to NONE once the event is open.
  /// </summary>
  public HomeSceneManager.DisplayState BackDisplay { get; set; }
  #endregion

  #region Fields
  /// <summary>
  /// Starts at -1 so the first UpdateLife poll draws the icons for any cost of zero or more. It is
  /// not reset on disable, so a later enable with an unchanged cost keeps the sprites already set.
  /// </summary>
  private int _lastLife = -1;
  /// <summary>
  /// Holds the princess reward icon built by SetReward, so the next SetReward call can destroy it
  /// before building another.
  /// </summary>
  private PrincessIconController _rewardPrincessIcon = null;

  /// <summary>エリアボーナスを表示するアイコンの基準座標</summary>
  private Vector3 _areaBonusBasePosition = Vector3.zero;

  /// <summary>エリアボーナスを表示するアイコンのアニメーション</summary>
  private Tweener _areaBonusAnimation = null;
  #endregion

  /// <summary>エリア開始時に初期化する</summary>
  protected override void OnQuestStart()
  {
    BackDisplay = HomeSceneManager.DisplayState.NONE;

    // Recorded so SetAreaBonus can put the icon back at this spot before starting its relative
    // bobbing tween.
    _areaBonusBasePosition = _areaBonusGameObject.transform.localPosition;
  }

  public override void OnEnableStart()
  {
    SetActive(true);

    UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
    // The panel rect sits 40 units down, spans the full root width and has the height left between
    // header and footer.
    _scrollView.panel.SetRect(0f, -40f, root.manualWidth, root.manualHeight - HEADER_HEIGHT - FOOTER_HEIGHT);
    _scrollView.ResetPosition();

    // エリアを取得する
    _areaInfo = DataManager.Instance.GetActiveLeagueEventQuest();
    // On this path no header, widgets, coroutines other than the dialog, or button handlers are
    // set up.
    if ((_areaInfo == null) || (DataManager.GetMasterData().league == null))
    {
      StartCoroutine(OpenLeagueEmptyWindow());
      _scrollView.gameObject.SetActive(false);
      return;
    }

    HomeSceneManager managerScene = questManager.GetHomeSceneManager();
    // The back button appears only when a back target exists and the event is not open. An open
    // event always shows a header with no left button.
    if ((BackDisplay == HomeSceneManager.DisplayState.NONE) || (_areaInfo.IsOpenLeagueEvent()))
    {
      managerScene.GetHeaderComponent().SetTitleBar(Localization.Get("league_event_top_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
    }
    else
    {
      managerScene.GetHeaderComponent().SetTitleBar(Localization.Get("league_event_top_title"), HomeHeaderButton.LeftType.BACK, delegate() { questManager.GetHomeSceneManager().SwitchDisplay(BackDisplay, 1f); }, HomeHeaderButton.RightType.NONE, null);
    }

    _userStatus = DataManager.GetUserStatus();

    MasterLeagueRankDto masterLeagueRank = DataManager.GetMasterData().league.GetMasterLeagueRank(_userStatus.league.leagueRankId);

    // エリアのステータスを更新し、選択候補の先頭ステージの状態にする
    QuestManagerData.AreaData areaStatus = new QuestManagerData.AreaData(null, _areaInfo, null);
    // The placeholder stage has id 0 and a name built from the user's rank name plus the league
    // title, so the quest flow has an area and stage to work with.
    questManager.AreaStatus = areaStatus;
    QuestStageInfo stageInfo = new QuestStageInfo();
    stageInfo.id = 0;
    stageInfo.name = string.Format("{0} {1}", masterLeagueRank.leagueRankName, Localization.Get("league_title"));
    QuestManagerData.StageData stageStatus = new QuestManagerData.StageData(null, stageInfo, _areaInfo.id);
    questManager.StageStatus = stageStatus;

    // バナー
    List<BannerInfo> bannerList = DataManager.GetBannerAddressList(DataManager.Banner.LEAGUE_EVENT);
    if (bannerList != null)
    {
      // Keeps only banners whose optParam equals the user's league rank id.
      _banner.SetBanner(bannerList.FindAll((bannerInfo) => bannerInfo.optParam == _userStatus.league.leagueRankId));
    }

    _logoSprite.spriteName = masterLeagueRank.logoSpriteName;
    _leaguePointLabel.text = _userStatus.league.totalLeaguePoint.ToString();
    _eventPointLabel.text = _userStatus.GetItemNum(GameDefine.ItemType.LEAGUE_EVENT_ITEM).ToString();

    // 自分のランキングを取得して設定
    RankingHimeStatus selfRank = DataManager.Instance.GetLeagueEventRankSelf();
    SetSelfRank(selfRank);
    SetReward(selfRank);

    // Both loops run until StopAllCoroutines in OnDisableComplete.
    StartCoroutine(UpdateLife());
    StartCoroutine(UpdateWidgets());

    _ruleButton.clickAction = OnClickRuleButton;
    _rankingButton.clickAction = OnClickRankingButton;
    _entryButton.clickAction = OnClickEntryButton;
    _exchangeButton.clickAction = OnClickExchangeButton;
    _leagueListButton.clickAction = OnClickLeagueListButton;
    _rewardListButton.clickAction = OnclickRewardListButton;
  }

  /// <summary>
  /// 取得したランキング情報を画面に反映する
  /// </summary>
  private void SetSelfRank(RankingHimeStatus selfRank)
  {
    // A null status or a rank of -1 shows "-".
    if (selfRank != null && selfRank.rank != -1)
    {
      _dailyRankLabel.text = selfRank.rank.ToString();
    }
    else
    {
      _dailyRankLabel.text = string.Format("-");
    }
  }

  /// <summary>
  /// Picks the cheapest point reward that has items and is not yet reached, then shows the points
  /// still needed and its icon. For example, with 50 points and sorted tiers at 0, 100 and 200, it
  /// picks 100 and the label reads 50. If every tier is at or below the current points, only the
  /// complete marker shows. If the list is null or empty, all three reward objects are hidden.
  /// </summary>
  private void SetReward(RankingHimeStatus selfRank)
  {
    List<PointIncentiveInfo> pointIncentiveInfos = DataManager.Instance.GetLeagueEventPointIncentives(_areaInfo.leagueEvent.leagueEventId);
    int currentPoint = _userStatus.GetItemNum(GameDefine.ItemType.LEAGUE_EVENT_ITEM);
    if (pointIncentiveInfos != null && pointIncentiveInfos.Count > 0)
    {
      // Ascending order by point, so the first match found below is the nearest tier.
      pointIncentiveInfos.Sort((a, b) => (a.point - b.point));
      PointIncentiveInfo nextIncentiveInfo = null;

      // 次に獲得できる報酬を探す
      if (currentPoint <= 0)
      {
        // With zero or fewer points, it takes the first tier that has items whatever its point
        // value, so a tier at 0 points can still be shown as next.
        nextIncentiveInfo = pointIncentiveInfos.Find((info) => info.item != null && info.item.Count > 0);
      }
      else
      {
        foreach (PointIncentiveInfo info in pointIncentiveInfos)
        {
          // Strictly greater: a tier equal to the current points counts as already earned.
          if (info.point > currentPoint &&
              info.item != null &&
              info.item.Count > 0)
          {
            // 自身が保有しているポイントよりも大きいポイントの場合は
            // もらえる情報を持っている商品の中で、アイテムが存在しているかチェック。
            nextIncentiveInfo = info;
            break;
          }
        }
      }
      if (nextIncentiveInfo != null)
      {
        _needEventPointRootGameObject.SetActive(true);
        _rewardRootGameObject.SetActive(true);
        _rewardCompleteGameObject.SetActive(false);
        int diffEventPointValue = nextIncentiveInfo.point - currentPoint;
        _needEventPointLabel.text = diffEventPointValue.ToString();

        // Without this, each refresh would stack another icon under the reward root.
        if (_rewardPrincessIcon != null)
        {
          // 報酬アイコンが表示されている場合は削除
          Destroy(_rewardPrincessIcon.gameObject);
        }

        // 報酬アイコンの生成
        ItemData itemData = nextIncentiveInfo.item[0];
        // Only the first item of the tier is shown. A princess reward gets a 100x100 icon at depth
        // 5 with its collider off, so it cannot be tapped, and the plain sprite is hidden.
        if (itemData.type != GameDefine.ItemType.HIME)
        {
          _rewardItemSprite.spriteName = itemData.IconSpriteName;
          _rewardItemSprite.gameObject.SetActive(true);
        }
        else
        {
          HimeWork himeWork = new HimeWork(itemData.id, HimeWork.IdType.HIME, itemData.abilities);
          _rewardPrincessIcon = PrincessIconController.CreateFull(_rewardRootGameObject, himeWork, PrincessIconController.IconMode.ABILITY, true);
          _rewardPrincessIcon.IconSize = new Vector2(100f, 100f);
          _rewardPrincessIcon.GetComponent<BoxCollider>().enabled = false;
          _rewardPrincessIcon.SetDepth(5);
          _rewardItemSprite.gameObject.SetActive(false);
        }
      }
      else
      {
        _rewardCompleteGameObject.SetActive(true);
        _needEventPointRootGameObject.SetActive(false);
        _rewardRootGameObject.SetActive(false);
      }
    }
    else
    {
      _rewardCompleteGameObject.SetActive(false);
      _needEventPointRootGameObject.SetActive(false);
      _rewardRootGameObject.SetActive(false);
    }
  }

  /// <summary>現在のエリアボーナスを表示しアニメーション開始</summary>
  private void SetAreaBonus()
  {
    DailyAreaBonusInfo areaBonusInfo = DataManager.GetQuestAreaBonus(_areaInfo.id);
    // The bonus shows only when bonus info exists and its type is not NONE.
    if (areaBonusInfo != null && areaBonusInfo.type != GameDefine.QuestAreaBonusType.NONE)
    {
      _areaBonusGameObject.SetActive(true);
      _areaBonusTextSprite.spriteName = GameDefine.GetAreaBonusSpriteName(areaBonusInfo.type);
      _areaBonusTextSprite.MakePixelPerfect();

      // The tween is made once while the bonus stays on, so later 5-second polls only refresh the
      // sprite. It moves 10 units up from the base position and back, 0.4 seconds per leg, looping
      // without end.
      if (_areaBonusAnimation == null)
      {
        _areaBonusGameObject.transform.localPosition = _areaBonusBasePosition;

        _areaBonusAnimation = HOTween.To(
          _areaBonusGameObject.transform,
          0.4f,
          new TweenParms().Prop("localPosition", new Vector3(0f, 10f, 0f), true).Ease(EaseType.EaseInOutQuad).Loops(-1, LoopType.Yoyo));
      }
    }
    else
    {
      _areaBonusGameObject.SetActive(false);
      // Killing the tween and clearing the field lets the next shown bonus start a fresh tween
      // from the base position.
      if (_areaBonusAnimation != null)
      {
        _areaBonusAnimation.Kill();
        _areaBonusAnimation = null;
      }
    }
  }

  public override void OnEnableComplete()
  {
  }

  /// <summary>開始状態に合わせて表示の更新</summary>
  private IEnumerator UpdateWidgets()
  {
    // Polls every 5 seconds, so open-state changes and the area bonus show up within that delay.
    while (true)
    {
      GameDefine.QuestOpenState openState = _areaInfo.GetLeagueEventState();

      // エリアに応じて表示を変更する
      if (openState == GameDefine.QuestOpenState.OPENING)
      {
        // The passed true includes inactive children, so every widget under the button is tinted:
        // white and clickable while OPENING, gray with the collider off in any other state.
        _entryButton.collider.enabled = true;

        foreach (UIWidget widget in _entryButton.GetComponentsInChildren<UIWidget>(true))
        {
          widget.color = Color.white;
        }

        // 表示を抜けた後の開始状態が非オープンになるので、ここで上書きする
        if (BackDisplay != HomeSceneManager.DisplayState.NONE)
        {
          // When the event opens while a back target is set, the header is rewritten without a
          // back button and the target is cleared. This matches what OnEnableStart sets for an
          // open event.
          questManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localization.Get("league_event_top_title"), HomeHeaderButton.LeftType.NONE, null, HomeHeaderButton.RightType.NONE, null);
          BackDisplay = HomeSceneManager.DisplayState.NONE;
        }
      }
      else
      {
        _entryButton.collider.enabled = false;

        foreach (UIWidget widget in _entryButton.GetComponentsInChildren<UIWidget>(true))
        {
          widget.color = Color.gray;
        }
      }

      SetAreaBonus();

      yield return new WaitForSeconds(5f);
    }
  }

  private IEnumerator UpdateLife()
  {
    while (true)
    {
      // The icons are redrawn only when the cost differs from the last value drawn.
      int currentLife = _userStatus.league.leagueCost.GetLeagueCostNow();
      if (currentLife != _lastLife)
      {
        SetLifeSprite(currentLife);
        _lastLife = currentLife;
      }
      yield return new WaitForSeconds(5f);
    }
  }
  private void SetLifeSprite(int life)
  {
    // Looks up the children by these exact names under _lifeIcons.
    var life1 = _lifeIcons.transform.Find("Life_1").GetComponent<UISprite>();
    var life2 = _lifeIcons.transform.Find("Life_2").GetComponent<UISprite>();
    var life3 = _lifeIcons.transform.Find("Life_3").GetComponent<UISprite>();
    // 3 lights all three icons, 2 the first two, 1 the first. 0 and any other value, such as a
    // negative cost or one above 3, turns all three off.
    switch (life)
    {
      case 3:
        life1.spriteName = "icon_life_on";
        life2.spriteName = "icon_life_on";
        life3.spriteName = "icon_life_on";
        break;
      case 2:
        life1.spriteName = "icon_life_on";
        life2.spriteName = "icon_life_on";
        life3.spriteName = "icon_life_off";
        break;
      case 1:
        life1.spriteName = "icon_life_on";
        life2.spriteName = "icon_life_off";
        life3.spriteName = "icon_life_off";
        break;
      default:
      case 0:
        life1.spriteName = "icon_life_off";
        life2.spriteName = "icon_life_off";
        life3.spriteName = "icon_life_off";
        break;
    }
  }
  #region ButtonEvent
  /// <summary>挑戦開始ボタン</summary>
  private void OnClickEntryButton()
  {
    // The first callback goes on only if the life check passed and the home scene cost check also
    // passes. The second callback redraws the life icons from the current cost.
    questManager.CheckLeagueLife((result) =>
    {
      if (result && questManager.GetHomeSceneManager().CheckCost())
      {
        StartCoroutine(SwitchToFriend());
      }
    }, () =>
    {
      SetLifeSprite(DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow());
    });
  }

  /// <summary>遷移前の準備を完全に完了してから遷移する</summary>
  private IEnumerator SwitchToFriend()
  {
    // Looks among sibling displays. Waiting for SetFriend before setting the sort, the back state
    // and the switch means the friend list is ready when shown.
    QuestFriendDisplay friendDisplay = transform.parent.GetComponentInChildren<QuestFriendDisplay>();
    yield return StartCoroutine(friendDisplay.SetFriend());

    friendDisplay.SetSort(QuestFriendDisplay.SortType.DEFAULT);
    friendDisplay.BackDisplayState = HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP;
    questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND);
  }

  /// <summary>リーグランキングボタン</summary>
  private void OnClickRankingButton()
  {
    QuestAreaInfo activeEvent = DataManager.Instance.GetActiveLeagueEventQuest();
    // The event id is 0 when there is no active event or it has no league event. The display
    // switches only on success, and a failure callback does nothing.
    int eventId = ((activeEvent != null && activeEvent.leagueEvent != null) ? activeEvent.leagueEvent.leagueEventId : 0);
    UchihimeGameService.Instance.GetLeagueEventRankingSelf(eventId,
        GameDefine.RANKING_LENGTH / 2,
        (dto) =>
        {
          questManager.GetHomeSceneManager().SwitchDisplay(
              HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_RANKING_SELF
          );
        },
        (obj) =>
        {
        }
    );
  }

  /// <summary>リーガルール表示ボタン</summary>
  private void OnClickRuleButton()
  {
    questManager.GetHomeSceneManager().CreateAndOpenWebViewWindow(
      GameDefine.LEAGUE_EVENT_RULE_URL,
      Localization.Get("web_view_title_league_rule"));
  }

  /// <summary>交換所へ遷移する</summary>
  private void OnClickExchangeButton()
  {
    // The exchange display's back target is set to this screen before switching, so its back
    // button returns here.
    LeagueExchangeDisplay display = questManager.GetHomeSceneManager().GetDisplay(HomeSceneManager.DisplayState.LEAGUE_EXCHANGE) as LeagueExchangeDisplay;
    display.SetBackDisplay(HomeSceneManager.DisplayState.QUEST_LEAGUE_EVENT_TOP);
    questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.LEAGUE_EXCHANGE);
  }
  /// <summary>リーグリスト</summary>
  private void OnClickLeagueListButton()
  {
    questManager.GetHomeSceneManager().CreateAndOpenWebViewWindow(
      GameDefine.LEAGUE_LIST_URL,
      Localization.Get("web_view_title_league_list"));
  }

  /// <summary>報酬一覧を表示する</summary>
  private void OnclickRewardListButton()
  {
    questManager.GetHomeSceneManager().CreateAndOpenWebViewWindow(
      GameDefine.LEAGUE_EVENT_REWARD_LIST_URL,
      Localization.Get("web_view_title_league_event_reward_list"));
  }

  private IEnumerator OpenLeagueEmptyWindow()
  {
    // The dialog waits 0.3 seconds before opening. Its close button switches to my page and then
    // closes the window.
    yield return new WaitForSeconds(0.3f);
    ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(questManager.GetHomeSceneManager().gameObject);
    window.MainText = Localization.Get("league_event_top_league_empty");
    window.MainTextAlign = ConfirmWindow.Align.CENTER;
    window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (_window) =>
    {
      questManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
      _window.Close();
    });
    window.Open();
  }
  #endregion
  public override void OnDisableComplete()
  {
    // Stopping all coroutines also ends a pending friend switch or empty-league dialog started
    // from this component.
    if (_areaBonusAnimation != null)
    {
      _areaBonusAnimation.Kill();
      _areaBonusAnimation = null;
    }
    StopAllCoroutines();
    SetActive(false);
  }
}
