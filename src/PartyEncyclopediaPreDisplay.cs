/*
 * Drives the screen shown before the party encyclopedia. It builds six menu buttons under its own
 * game object, sends each click to the matching partyManager handler, and fills two labels: the
 * number of hime the user owns and the total in master data. The PartyDisplayBase hooks set the
 * order of work. OnPartyStart creates and wires the buttons, and OnEnableStart refreshes the
 * counts and the title bar. The start and complete hooks switch button colliders on and off around
 * each transition.
 */
using System.Collections.Generic;
using UnityEngine;
using UH;

public class PartyEncyclopediaPreDisplay : PartyDisplayBase
{
    /// <summary>
    /// Shows how many hime entries in the user's achievement list have type GET.
    /// </summary>
    [SerializeField] private UILabel _himeCollectionCount;
    /// <summary>
    /// Shows the total number of hime entries in master data.
    /// </summary>
    [SerializeField] private UILabel _himeEncyclopediaCount;

    private AttributeMenuButton _lightButton;
    private AttributeMenuButton _darkButton;
    private AttributeMenuButton _fireButton;
    private AttributeMenuButton _waterButton;
    private AttributeMenuButton _windButton;
    /// <summary>
    /// Made with CreateButton instead of CreateAttributeMenuButton, so it has no SetAttribute call
    /// and is the one button not typed as AttributeMenuButton.
    /// </summary>
    private CommonMenuButton _specialButton;

    protected override void OnPartyStart()
    {
        // Buttons come in LEFT/RIGHT pairs that share index 0, 1 or 2: light and dark, fire and
        // water, wind and special. Each attribute button gets its GameDefine attribute set right
        // after it is created.
        _lightButton = HomeMenuButtonUtil.CreateAttributeMenuButton(this.gameObject, 
																Localization.Get("attribute_light"), CommonMenuButton.ColorType.GREEN, 0, 
						0.08f, HomeMenuButtonUtil.PositionType.LEFT, 0.175f); // 光属性
        _lightButton.SetAttribute(GameDefine.AttributeType.LIGHT);
        _darkButton = HomeMenuButtonUtil.CreateAttributeMenuButton(this.gameObject,
																Localization.Get("attribute_dark"), CommonMenuButton.ColorType.GREEN, 0, 
					0.08f, HomeMenuButtonUtil.PositionType.RIGHT, 0.175f); // 闇属性
        _darkButton.SetAttribute(GameDefine.AttributeType.DARK);
        _fireButton = HomeMenuButtonUtil.CreateAttributeMenuButton(this.gameObject,
																Localization.Get("attribute_fire"), CommonMenuButton.ColorType.GREEN, 1, 
						0.08f, HomeMenuButtonUtil.PositionType.LEFT, 0.175f); // 炎属性
        _fireButton.SetAttribute(GameDefine.AttributeType.FIRE);
        _waterButton = HomeMenuButtonUtil.CreateAttributeMenuButton(this.gameObject,
																Localization.Get("attribute_water"), CommonMenuButton.ColorType.GREEN, 1, 
						0.08f, HomeMenuButtonUtil.PositionType.RIGHT, 0.175f); // 水属性
        _waterButton.SetAttribute(GameDefine.AttributeType.WATER);
        _windButton = HomeMenuButtonUtil.CreateAttributeMenuButton(this.gameObject,
																Localization.Get("attribute_wind"), CommonMenuButton.ColorType.GREEN, 2, 
						0.08f, HomeMenuButtonUtil.PositionType.LEFT, 0.175f); // 風属性
        _windButton.SetAttribute(GameDefine.AttributeType.WIND);
        _specialButton = HomeMenuButtonUtil.CreateButton(this.gameObject, 
																		Localization.Get("attribute_special"), CommonMenuButton.ColorType.GREEN, 2, 
						0.08f, HomeMenuButtonUtil.PositionType.RIGHT, 0.175f); // 特殊

        UIEventListener.Get(_lightButton.gameObject).onClick += OnShineButton;
        UIEventListener.Get(_darkButton.gameObject).onClick += OnDarkButton;
        UIEventListener.Get(_fireButton.gameObject).onClick += OnFireButton;
        UIEventListener.Get(_waterButton.gameObject).onClick += OnWaterButton;
        UIEventListener.Get(_windButton.gameObject).onClick += OnWindButton;
        UIEventListener.Get(_specialButton.gameObject).onClick += OnSpecialButton;
        // Colliders start off, so clicks are ignored until OnEnableComplete turns them on.
        SetButtonActive(false);
    }

    public override void OnEnableStart()
    {
        // Reset first so that a null hime list shows "0" rather than a count left over from an
        // earlier enable.
        _himeCollectionCount.text = "0";

				// Only entries of type GET are counted; for five entries of which three are GET,
				// the label reads "3".
				if (DataManager.GetUserStatus().achievement.hime != null)
				{
					//判斷是否表鑑收集數。 所持姬
					List<AlbumHimeOneData> albumList = DataManager.GetUserStatus().achievement.hime.FindAll (
						(AlbumHimeOneData obj) => { return obj.type == GameDefine.HimeAlbumType.GET; });
					if(albumList != null){
						_himeCollectionCount.text = "" + albumList.Count;
					}
				}
        _himeEncyclopediaCount.text = "" + DataManager.GetMasterData().hime.Count;
        // Clears the encyclopedia display's stored scroll bar rate before this screen is shown.
        partyManager._encyclopediaDisplay.ResetLastScrollBarRate();

        SetActive(true);
        // The back button returns to PARTY_TOP, passing 1f to SwitchDisplay.
        partyManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(Localize.Get("party_home_library"), HomeHeaderButton.LeftType.BACK, delegate
        {
            partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_TOP, 1f);
        });
    }

    public override void OnEnableComplete()
    {
        SetButtonActive(true);
    }

    /// <summary>
    /// Colliders go off as soon as hiding starts, so these buttons take no clicks during the
    /// outgoing transition; SetActive(false) waits for OnDisableComplete.
    /// </summary>
    public override void OnDisableStart()
    {
        SetButtonActive(false);
    }

    public override void OnDisableComplete()
    {
        SetActive(false);
    }

    /// <summary>
    /// Turns click input for the fire, water, wind and light buttons on or off through their
    /// colliders, leaving the objects visible.
    /// </summary>
    private void SetButtonActive(bool active)
    {
        _fireButton.collider.enabled = active;
        _waterButton.collider.enabled = active;
        _windButton.collider.enabled = active;
        _lightButton.collider.enabled = active;
    }

    /// <summary>
    /// Each click handler ignores the clicked object and calls the partyManager method for the same
    /// attribute; the light button maps to OnShineButton.
    /// </summary>
    private void OnFireButton(GameObject go)
    {
        partyManager.OnFireButton();
    }

    private void OnWaterButton(GameObject go)
    {
        partyManager.OnWaterButton();
    }

    private void OnWindButton(GameObject go)
    {
        partyManager.OnWindButton();
    }

    private void OnShineButton(GameObject go)
    {
        partyManager.OnShineButton();
    }

    private void OnSpecialButton(GameObject go)
    {
        partyManager.OnSpecialButton();
    }

    private void OnDarkButton(GameObject go)
    {
        partyManager.OnDarkButton();
    }
}
