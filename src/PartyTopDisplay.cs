/*
 * Shows the party section's top menu. OnPartyStart builds seven menu buttons in four rows and
 * routes each click to PartyManager, which performs the state switch. The buttons' colliders are
 * on only between enable-complete and disable-start, so taps during transitions are ignored. Each
 * time the menu is shown it sets a help title bar and resets the remembered scroll positions of
 * the party list displays. While it stays shown, a once-per-second check shows or hides a balloon
 * on the enhance button, depending on whether the enhance bonus is active.
 */
using UnityEngine;

public class PartyTopDisplay : PartyDisplayBase {	

	/// <summary>
	/// Scene-assigned balloon; it is reparented under the enhance button when shown.
	/// </summary>
	[SerializeField]
	private UISprite _enhanceSuccessRateUpBalloon;

	private CommonMenuButton _editBtn;
	private CommonMenuButton _enhanceBtn;
	private CommonMenuButton _evolutionBtn;
	private CommonMenuButton _abilityBtn;
	private CommonMenuButton _previewBtn;
	private CommonMenuButton _sellBtn;
	private CommonMenuButton _encycloBtn;  // 図鑑.

	private float currentTime;

	protected override void OnPartyStart() {

		// The same highlight value goes to every button. Row 0 holds the centered edit button, and
		// rows 1 to 3 each hold a left and right pair.
		float hilight = 0.17f;
		_editBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_edit"), CommonMenuButton.ColorType.GREEN, 0, hilight, HomeMenuButtonUtil.PositionType.CENTER );
		_enhanceBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_strength"), CommonMenuButton.ColorType.BLUE, 1, hilight, HomeMenuButtonUtil.PositionType.LEFT );
		_evolutionBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_evolution"), CommonMenuButton.ColorType.BLUE, 1, hilight, HomeMenuButtonUtil.PositionType.RIGHT );
		_abilityBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_ability"), CommonMenuButton.ColorType.BLUE, 2, hilight, HomeMenuButtonUtil.PositionType.LEFT );
		_sellBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_sell"), CommonMenuButton.ColorType.GREEN, 2, hilight, HomeMenuButtonUtil.PositionType.RIGHT );
		_previewBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_info"), CommonMenuButton.ColorType.GREEN, 3, hilight, HomeMenuButtonUtil.PositionType.LEFT );
		_encycloBtn = HomeMenuButtonUtil.CreateButton( gameObject, Localization.Get("party_home_library_btn"), CommonMenuButton.ColorType.GREEN, 3, hilight, HomeMenuButtonUtil.PositionType.RIGHT );

		UIEventListener.Get(_editBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnEditButton();
		};
		UIEventListener.Get(_enhanceBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnEnhanceButton();
		};
		UIEventListener.Get(_evolutionBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnEvolutionButton();
		};
		UIEventListener.Get(_abilityBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnAbilityButton();
		};
		UIEventListener.Get(_sellBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnSellButton();
		};
		UIEventListener.Get(_previewBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnPreviewButton();
		};
		UIEventListener.Get(_encycloBtn.gameObject).onClick += delegate(GameObject go) {
			partyManager.OnEncyclopediaButton();
		};

		// Starts untappable; OnEnableComplete turns the colliders on.
		SetButtonActive (false);

	}

	public override void OnEnableStart() {
		SetActive(true);

		partyManager.GetHomeSceneManager().GetHeaderComponent().SetTitleBar(
			Localize.Get("party_top_title"),
			HomeHeaderButton.LeftType.NONE,
			null,
			HomeHeaderButton.RightType.HELP,
			delegate() {
				partyManager.OnHelpButton();
			}
		);

		// Refreshed at once on enable rather than waiting for the first one-second tick.
		UpdateEnhanceSuccessRateUpBalloon();
	}

	public override void OnEnableComplete() {
		// Resets the list displays to scroll rate 0 each time the top menu is reached, so they do
		// not reopen at an old position.
		ResetAllPartyUIScrollRate();
		SetButtonActive(true);
	}

	public override void OnDisableStart() {
		SetButtonActive(false);
	}

	public override void OnDisableComplete() {

		// あたり判定OFF
		SetActive(false);
	}

	/// <summary>
	/// Every collider assigned here must exist, so this may only run after OnPartyStart.
	/// </summary>
	private void SetButtonActive(bool active) {
		_editBtn.collider.enabled = active;
		_enhanceBtn.collider.enabled = active;
		_evolutionBtn.collider.enabled = active;
		_abilityBtn.collider.enabled = active;
		_previewBtn.collider.enabled = active;
		_sellBtn.collider.enabled = active;
		_encycloBtn.collider.enabled = active;
	}

	public override void OnUpdate() {
		// A one-second timer: on reaching 1 the whole seconds are subtracted, so 1.03 becomes 0.03
		// and the leftover carries into the next interval.
		currentTime += Time.deltaTime;

		if (currentTime >= 1) {
			// 小数部を切り捨てる.
			currentTime -= Mathf.FloorToInt( currentTime );

			UpdateEnhanceSuccessRateUpBalloon();
		}
	}

	private void UpdateEnhanceSuccessRateUpBalloon() {
	
		// While the bonus is on, the balloon is set up only when it is hidden or not animating, so
		// later ticks do not restart a running animation; when it is already visible and animating
		// nothing happens.
		if (DataManager.IsBonusCoefficient(GameDefine.BonusCoefficientType.ENHANCE_UP) == true
		    && (AnimationUtil.IsTweening(_enhanceSuccessRateUpBalloon.transform) == false || _enhanceSuccessRateUpBalloon.gameObject.activeSelf == false)) {
			_enhanceBtn.AddChildWithLocalTransform(_enhanceSuccessRateUpBalloon.gameObject, _enhanceBtn.gameObject);
			_enhanceSuccessRateUpBalloon.transform.localPosition = new Vector3 (-25, 50);
			_enhanceSuccessRateUpBalloon.gameObject.SetActive(true);
			AnimationUtil.CommonBalloon(_enhanceSuccessRateUpBalloon.transform);
		} else if (DataManager.IsBonusCoefficient(GameDefine.BonusCoefficientType.ENHANCE_UP) == false) {
			// When the bonus is off, any running animation is stopped before the balloon is
			// hidden.
			if (AnimationUtil.IsTweening(_enhanceSuccessRateUpBalloon.transform)) {
				AnimationUtil.Kill(_enhanceSuccessRateUpBalloon.transform);
			}
			_enhanceSuccessRateUpBalloon.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 全PartyUIのスクロール位置を初期化する.
	/// </summary>
	private void ResetAllPartyUIScrollRate() {
		partyManager._enhanceBaseDisplay.LastScrollBarRate = 0f;
		partyManager._enhanceSelectDisplay.LastScrollBarRate = 0f;
		partyManager._evolutionBaseDisplay.LastScrollBarRate = 0f;
		partyManager._abilityBaseDisplay.LastScrollBarRate = 0f;
		partyManager._abilitySelectDisplay.LastScrollBarRate = 0f;
		partyManager._abilitySelectHimeDisplay.LastScrollBarRate = 0f;
		partyManager._editSelectDisplay.LastScrollBarRate = 0f;
		partyManager._previewDisplay.LastScrollBarRate= 0f;
		partyManager._sellBaseDisplay.LastScrollBarRate = 0f;
		// The encyclopedia display resets through its own method instead of a LastScrollBarRate
		// assignment.
		partyManager._encyclopediaDisplay.ResetLastScrollBarRate();
	}

}
