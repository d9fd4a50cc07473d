/*
 * Builds the home menu screen: buttons are laid out in rows by index, with paired left and right
 * positions, and a banner sits in a serialized parent. Each button's handler plays a sound, then
 * switches the home display state, opens a window or web view, or returns to the title scene. When
 * the release check reports the mag flag, an extra blue button takes the right side of row 3, and
 * the return-to-title button moves to a centered row 4. The manager found on start registers this
 * display as MENU_TOP, and the banner is refreshed every time the screen is enabled.
 */
using UnityEngine;

public class MenuDisplay : DisplayBase
{
    /// <summary>
    /// Set in OnStart and used by every handler for display switching and as the parent of the
    /// windows they create.
    /// </summary>
    private HomeSceneManager _manager;

    [SerializeField] private GameObject _shabiBannerParent;

    /// <summary>
    /// Created once in OnStart, and OnEnableStart shows it for the Menu area each time.
    /// </summary>
    private ShabiBannerCell _shabiBanner;

    private CommonMenuButton _invitationButton;
    private CommonMenuButton _searchIdButton;
    private CommonMenuButton _infoButton;
    private CommonMenuButton _campaignCodeButton;
    private CommonMenuButton _opetionButton;
    private CommonMenuButton _moonKakeraButton;
    private CommonMenuButton _helpButton;
    private CommonMenuButton _returnTitleButton;
    private CommonMenuButton _magButton;

    public override void OnStart()
    {
        _manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
        _manager.RegistDisplay(HomeSceneManager.DisplayState.MENU_TOP, this);
        float buttonScale = 0.08f;
        // Each row index is shared by one SMALL_LEFT and one SMALL_RIGHT button, so both buttons
        // at index 0 sit on the same row.
        _invitationButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_friend_invite"), CommonMenuButton.ColorType.GREEN, 0, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_LEFT, 0);
        _searchIdButton = HomeMenuButtonUtil.CreateButton(gameObject,Localization.Get("menu_home_id_search"), CommonMenuButton.ColorType.GREEN, 0, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_RIGHT,0f);
        _infoButton = HomeMenuButtonUtil.CreateButton(gameObject,Localization.Get("menu_home_info"), CommonMenuButton.ColorType.GREEN, 1, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_LEFT,0f);
        
        _campaignCodeButton = HomeMenuButtonUtil.CreateButton(gameObject,Localization.Get("menu_home_campaign"), CommonMenuButton.ColorType.GREEN, 1, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_RIGHT,0f);
        _opetionButton = HomeMenuButtonUtil.CreateButton(gameObject,Localization.Get("menu_home_option"), CommonMenuButton.ColorType.GREEN, 2, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_LEFT,0f);
        _moonKakeraButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_moon_piece"), CommonMenuButton.ColorType.GREEN, 2, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_RIGHT, 0f);
        _helpButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_help"), CommonMenuButton.ColorType.GREEN, 3, buttonScale,HomeMenuButtonUtil.PositionType.SMALL_LEFT,0);
        // GetReleaseCheck is tested for null before mag is read. Without the flag, the title
        // button keeps row 3 on the right, and _magButton stays null with no handler attached.
        if (DataManager.GetReleaseCheck() != null && DataManager.GetReleaseCheck().mag)
        {
            _returnTitleButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_go_title"), CommonMenuButton.ColorType.RED, 4, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_CENTER, 0);
            _magButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_mag"), CommonMenuButton.ColorType.BLUE, 3, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_RIGHT, 0);
            UIEventListener.Get(_magButton.gameObject).onClick += OnMagButton;
        }
        else
        {
            _returnTitleButton = HomeMenuButtonUtil.CreateButton(gameObject, Localization.Get("menu_home_go_title"), CommonMenuButton.ColorType.RED, 3, buttonScale, HomeMenuButtonUtil.PositionType.SMALL_RIGHT, 0);
        }
        UIEventListener.Get(_invitationButton.gameObject).onClick += OnFriendInviteButton;
        UIEventListener.Get(_searchIdButton.gameObject).onClick += OnIDSearchButton;
        UIEventListener.Get(_infoButton.gameObject).onClick += OnInfoButton;
        UIEventListener.Get(_campaignCodeButton.gameObject).onClick += OnSerialCodeInputButton;
        UIEventListener.Get(_opetionButton.gameObject).onClick += OnOptionButton;
        UIEventListener.Get(_moonKakeraButton.gameObject).onClick += OnMoonFragmentInfoButton;
        UIEventListener.Get(_helpButton.gameObject).onClick += OnHelpButton;
        UIEventListener.Get(_returnTitleButton.gameObject).onClick += OnTitleButton;

        // The banner goes under the serialized parent, not under this object, and is only shown
        // once the display is enabled.
        _shabiBanner = ShabiBannerCell.Create(_shabiBannerParent);
        SetActive(false);
    }

    public override void OnUpdate()
    {
    }

    public override void OnEnableStart()
    {
        SetActive(true);
        // Back returns to MYPAGE_TOP. The header is shared, so the title and buttons are set again
        // on every enable.
        _manager.GetHeaderComponent().SetTitleBar(Localize.Get("menu_title"), HomeHeaderButton.LeftType.BACK, () => { _manager.SwitchDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP, 1f); },
                                                  HomeHeaderButton.RightType.NONE, null);
        _shabiBanner.ShowBanner(ShabiBanner.AreaType.Menu);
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

    private void OnOptionButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        // The options window is parented to the manager's object and opened in HOME mode.
        var options = OptionWindow.CreateOptionWIndow(_manager.gameObject, OptionWindowObject.WindowType.HOME);
        options.Open();
    }

    private void OnShopButton()
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.SHOP_TOP, -1f);
    }
    
    private void OnMoonFragmentInfoButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        // Asynchronous: the window opens later, in the callback. A non-null result opens the
        // fragment info window, and a null result opens a notice saying there are no fragments.
        UchihimeGameService.Instance.MoonPieceUserDataGet((dto) => {
            Debug.Log("Dto is null " + (dto == null));
            if (dto != null)
            {
                MoonFragmentInfoWindow window = MoonFragmentInfoWindow.CreateMoonFragmentInfoWindow(_manager.gameObject, dto);
                window.Open();

            }
            else
            {
                //過去互換性必要
              ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
              window.MainText = Localize.Get("moon_fragment_empty");
              window.MainTextAlign = ConfirmWindow.Align.CENTER;
              // The close handler turns off the window's button colliders before switching back to
              // MENU_TOP and closing the window.
              window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (w) => {
                  w.SetButtonColliderEnable(false);
                  _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_TOP, 1f);
                  w.Close();
              }, 0.0f);
              window.Open();
            }
        }, (fail) => {
            // On failure the error message is only logged, and no window is shown.
            Debug.LogError(fail.errorMsg);
        });
    }

    private void OnHelpButton(GameObject go)
    {
        // The web view is parented to the top UI root rather than the manager, and shows the help
        // URL under a localized title.
        WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.HELP_URL, Localize.Get("web_view_title_help"));
        window.Open();
    }

    private void OnFriendSearchAndChangeNameButton()
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME, -1f);
    }

    private void OnSerialCodeInputButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.CAMPAIGN, -1f);
    }
    
    private void OnInfoButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.DAILY_NOTICE_URL, Localize.Get("web_view_title_daily_notice"));
        window.Open();
    }

    /// <summary>
    /// Shows a fixed text in a confirm window whose single close button goes to OnConfirmClose.
    /// </summary>
    private void OnCopyRightButton()
    {
        SoundManager.PlaySE("Common", "tap");
        ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(_manager.gameObject);
        window.MainText = "COPY RIGHT";
        window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, OnConfirmClose, 0.0f);
        window.Open();
    }

    private void OnTitleButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "decision");
        // Leaves the home scene completely, with no argument for the title scene.
        GameManager.ChangeScene(GameManager.Scenes.Title, null);
    }

    private void OnConfirmClose(ConfirmWindow w)
    {
        w.Close();
    }

    private void OnFriendInviteButton(GameObject go)
    {
        SoundManager.PlaySE("Common", "tap");
        //フレンド申請
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.FRIEND_INVITE, -1f);
    }
    
    private void OnIDSearchButton(GameObject go)
    {
        //id検索
        SoundManager.PlaySE("Common", "tap");
        _manager.SwitchDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME, -1f);
    }
    
    private void OnMagButton(GameObject go)
    {
        //MAG
        SoundManager.PlaySE("Common", "tap");
        // The MAG URL comes from GetMAGUrl at tap time, and the title is empty and then hidden
        // before the window opens.
        WebViewWindow window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.GetMAGUrl(), string.Empty);
        window.HideTitle();
        window.Open();
    }
    
}
