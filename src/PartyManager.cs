/*
 * Owns the party section of the home scene. Start collects each party display from the child
 * objects and registers it with the HomeSceneManager under its display state. From then on, every
 * button handler plays the tap sound and asks that manager to switch state. The attribute buttons
 * first set a filter on the encyclopedia display and then switch to it. The displays reach this
 * object through their parents, read the public display properties to touch one another, and share
 * a temporary princess list through TmpHimeList.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartyManager : MonoBehaviour {

	// コンポーネント
	private HomeSceneManager _homeManager;

	// ステート
	private HomeSceneManager.DisplayState _state;

	/// <summary>
	/// These properties are assigned in Start and are null before it runs, or when no child has
	/// that component; PartyTopDisplay reads several of them.
	/// </summary>
	public PartyTopDisplay _topDisplay {
		get;
		private set;
	}
	public PartyEditDisplay _editDisplay {
		get;
		private set;
	}
	public PartyEditSelectDisplay _editSelectDisplay {
		get;
		private set;
	}
	public PartyEnhanceBaseListDisplay _enhanceBaseDisplay {
		get;
		private set;
	}
	public PartyEnhanceDisplay _enhanceDisplay {
		get;
		private set;
	}
	public PartyEnhanceSelectListDisplay _enhanceSelectDisplay {
		get;
		private set;
	}
	public PartyEvolutionBaseListDisplay _evolutionBaseDisplay {
		get;
		private set;
	}
	public PartyEvolutionDisplay _evolutionDisplay {
		get;
		private set;
	}
	public PartyAbilityBaseListDisplay _abilityBaseDisplay {
		get;
		private set;
	}
	public PartyAbilityDisplay _abilityDisplay {
		get;
		private set;
	}
	public PartyAbilitySelectDisplay _abilitySelectDisplay {
		get;
		private set;
	}
	public PartyAbilitySelectListDisplay _abilitySelectHimeDisplay {
		get;
		private set;
	}
	public PartyPreviewDisplay _previewDisplay {
		get;
		private set;
	}
	public PartySellBaseDisplay _sellBaseDisplay {
		get;
		private set;
	}
	public PartySellDisplay _sellDisplay {
		get;
		private set;
	}
	public PartyEncyclopediaDisplay _encyclopediaDisplay {
		get;
		private set;
	}
	public PartyEncyclopediaPreDisplay _encyclopediaPreDisplay {
		get;
		private set;
	}

	// 本クラス内でのみ使用するhimeIdのリスト.
	private List<HimeWork> _tmpHimeList;

	// プロパティ.
	public List<HimeWork> TmpHimeList {
		get {
			return _tmpHimeList;
		}
		set {
			// A null assignment is logged as an error and ignored, keeping the previous list.
			if( value == null ) {
				Debug.LogError("Can't set null");
			}
			else {
				_tmpHimeList = value;
			}
		}
	}

	// 未獲得のアシストキャラ用のcellObjetList.
	public List<AbilityCellObject> tmpAbilityCellObjectList;

	void Awake() {
		// Created in Awake, ahead of every Start, so displays reading the list during their own
		// Start find it ready.
		_tmpHimeList = new List<HimeWork>();
	}

	// Use this for initialization
	void Start() {

		// With default arguments Unity's GetComponentInChildren searches only active GameObjects
		// and returns the first match, so each display must be active and unique under this object
		// when Start runs.
		_topDisplay = GetComponentInChildren<PartyTopDisplay>();
		_editDisplay = GetComponentInChildren<PartyEditDisplay>();
		_editSelectDisplay = GetComponentInChildren<PartyEditSelectDisplay>();
		_enhanceBaseDisplay = GetComponentInChildren<PartyEnhanceBaseListDisplay>();
		_enhanceDisplay = GetComponentInChildren<PartyEnhanceDisplay>();
		_enhanceSelectDisplay = GetComponentInChildren<PartyEnhanceSelectListDisplay>();
		_evolutionBaseDisplay = GetComponentInChildren<PartyEvolutionBaseListDisplay>();
		_evolutionDisplay = GetComponentInChildren<PartyEvolutionDisplay>();
		_abilityBaseDisplay = GetComponentInChildren<PartyAbilityBaseListDisplay>();
		_abilityDisplay = GetComponentInChildren<PartyAbilityDisplay>();
		_abilitySelectDisplay = GetComponentInChildren<PartyAbilitySelectDisplay>();
		_abilitySelectHimeDisplay = GetComponentInChildren<PartyAbilitySelectListDisplay>();
		_previewDisplay = GetComponentInChildren<PartyPreviewDisplay>();
		_sellBaseDisplay = GetComponentInChildren<PartySellBaseDisplay>();
		_sellDisplay = GetComponentInChildren<PartySellDisplay>();
		_encyclopediaDisplay = GetComponentInChildren<PartyEncyclopediaDisplay>();
		_encyclopediaPreDisplay = GetComponentInChildren<PartyEncyclopediaPreDisplay>();

		// 登録
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_TOP, _topDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_EDIT, _editDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_EDIT_SELECT, _editSelectDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE, _enhanceBaseDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE, _enhanceDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_SELECT, _enhanceSelectDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE, _evolutionBaseDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION, _evolutionDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_BASE, _abilityBaseDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, _abilityDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_SELECT, _abilitySelectDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_HIMESELECT, _abilitySelectHimeDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_PREVIEW, _previewDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_SELL_BASE, _sellBaseDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_SELL, _sellDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA, _encyclopediaDisplay);
		GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_PRE_ENCYCLOPEDIA, _encyclopediaPreDisplay);
	}
	
	// Update is called once per frame
	void Update() {
	}

	// 編成ボタン.
	public void OnEditButton() {
		SoundManager.PlaySE("Common", "tap");
		// Editing opens its screen directly; enhance, evolution, ability and sell open their base
		// list states first.
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EDIT);
	}

	// 強化ボタン.
	public void OnEnhanceButton() {
		SoundManager.PlaySE("Common", "tap");
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE);
	}

	// 進化ボタン.
	public void OnEvolutionButton() {
		SoundManager.PlaySE("Common", "tap");
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_EVOLUTION_BASE);
	}
	// 能力継承ボタン.
	public void OnAbilityButton() {
		SoundManager.PlaySE("Common", "tap");
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_BASE);
	}
	// プレビューボタン.
	public void OnPreviewButton() {
		SoundManager.PlaySE("Common", "tap");
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_PREVIEW);
	}
	// 売却ボタン.
	public void OnSellButton() {
		SoundManager.PlaySE("Common", "tap");
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_SELL_BASE);
	}
	// 図鑑ボタン.
	public void OnEncyclopediaButton() {
		SoundManager.PlaySE("Common", "tap");
		// Opens the pre-encyclopedia state, where the attribute buttons below lead on to the
		// encyclopedia itself.
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_PRE_ENCYCLOPEDIA);
	}

	// ヘルプボタン.
	public void OnHelpButton() {
		SoundManager.PlaySE("Common", "tap");
		// The web view is attached to the top UI root rather than to this object.
		WebViewWindow win = WebViewWindow.Create( GameUtility.GetTopUIRootObject(), GameDefine.PARTY_HELP_URL,
		                                         Localize.Get("web_view_title_help") );
		win.Open();
	}

	// Firebutton.
	public void OnFireButton() {
		SoundManager.PlaySE("Common", "tap");
		// The attribute is set before switching, so the encyclopedia is already filtered when its
		// display is enabled.
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.FIRE);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}
	
	// Waterbutton.
	public void OnWaterButton() {
		SoundManager.PlaySE("Common", "tap");
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.WATER);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}
	
	// Windbutton.
	public void OnWindButton() {
		SoundManager.PlaySE("Common", "tap");
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.WIND);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}

	//  Shinebutton.
	public void OnShineButton() {
		SoundManager.PlaySE("Common", "tap");
		// The shine button maps to the LIGHT attribute.
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.LIGHT);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}

	// Specialbutton.
	public void OnSpecialButton() {
		SoundManager.PlaySE("Common", "tap");
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.SPECIAL);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}
	
	// Darkbutton.
	public void OnDarkButton() {
		SoundManager.PlaySE("Common", "tap");
		_encyclopediaDisplay.SetAttirbute(GameDefine.AttributeType.DARK);
		GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENCYCLOPEDIA);
	}

	public HomeSceneManager GetHomeSceneManager() {
		if(_homeManager == null) {
			// Searched for once and cached; a missing HomeSceneManager leaves it null and makes
			// every button handler fail.
			_homeManager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		}
		
		return _homeManager;
	}

	public PartyEnhanceDisplay GetEnhanceDisplay() {
		// Returns the same instance as the _enhanceDisplay property.
		return _enhanceDisplay;
	}

	public PartyEditSelectDisplay GetEditSelectDisplay() {
		return _editSelectDisplay;
	}
}
