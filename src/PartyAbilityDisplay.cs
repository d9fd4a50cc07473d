/*
 * Runs the screen where a base character is chosen, up to four material characters are picked and
 * an ability from those materials is transferred to the base. On enable it rebuilds the selection
 * from the home scene manager's hime and ability list objects, depending on the current display
 * state. UpdateBySelected then refreshes the price, success-rate label, front view, material icons
 * and OK button. Tapping a material icon collects candidate abilities and switches to the ability
 * selection display. Confirmation runs a chain of windows ending in a coroutine request; its
 * result either plays the execute display or opens a window that can resend the request with
 * overwrite ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PartyAbilityDisplay : PartyDisplayBase 
{
	/// <summary>
	/// Number of material slots. _selectedHimeList and _iconList are sized to it, and _emptyList
	/// must hold at least this many sprites because UpdateBySelected indexes it up to this bound.
	/// </summary>
	public const int MAX_MATERIAL_SIZE = 4;

	[SerializeField] PartyAbilityDisplayFrontView _baseInfo;
	[SerializeField] GameObject _confirmContainer;
	[SerializeField] UILabel _successRate;
	[SerializeField] UISprite[] _emptyList;
	[SerializeField] UISprite _selectButton;
	[SerializeField] UISprite _okButton;
	[SerializeField] PartyAbilityExecuteDisplay _executePrefab;

	/// <summary>
	/// Price widget, created once in OnPartyStart and refreshed from _gameMoney on every
	/// UpdateBySelected.
	/// </summary>
	PartyPrice _price;
	HimeWork _selectedBaseHime;
	HimeAbilityInfo _selectedAbility;
	/// <summary>
	/// Fixed-length list of MAX_MATERIAL_SIZE entries in which null marks an empty slot; the count
	/// of non-null entries drives the success rate and the OK button.
	/// </summary>
	List<HimeWork> _selectedHimeList;
	/// <summary>
	/// Material slot icons, built by UpdateBySelected only while this is null; OnDisableComplete
	/// and ExecuteEnhance destroy them and null the list so the next update rebuilds them.
	/// </summary>
	List<PrincessIconController> _iconList;
	/// <summary>
	/// Cost of the selected ability, or 0 when none is selected; OnConfirmButton compares it with
	/// the user's money.
	/// </summary>
	int _gameMoney;

	protected override void OnPartyStart ()
	{			
		_price = PartyPrice.Create(_confirmContainer, Localization.Get("evolution_confirm_title"), Vector3.zero );
	}

	public override void OnEnableStart ()
	{		
		SetActive(true);

		HomeSceneManager manager = partyManager.GetHomeSceneManager();
		// The back button returns to the PARTY_ABILITY_BASE display.
		manager.GetHeaderComponent().SetTitleBar(Localize.Get("party_ability_title"), HomeHeaderButton.LeftType.BACK, (() => {
			manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_BASE, 1.0f);
		}));

		// In the base-selection state, a single selected character becomes the base, and the
		// ability and all material slots are cleared.
		if (manager.currentState == HomeSceneManager.DisplayState.PARTY_ABILITY_BASE) 
		{
			List<HimeWork> oldSelected = manager.GetHimeListObject(true).Selected;
			if( oldSelected.Count == 1 )
			{
				_selectedBaseHime = oldSelected[0];
				// Unless the selection display is set to keep its scroll position, its last scroll
				// bar rate is reset to 0.
				if (!partyManager._abilitySelectHimeDisplay.synsEnhanceBaseScrollRate )
				{
					partyManager._abilitySelectHimeDisplay.LastScrollBarRate = 0;
				}
			}
			_selectedAbility = null;
			_selectedHimeList = new List<HimeWork>();
			for( int i=0; i<MAX_MATERIAL_SIZE; i++ )
			{
				_selectedHimeList.Add(null);
			}
		}
		else if (manager.currentState == HomeSceneManager.DisplayState.PARTY_ABILITY_HIMESELECT)
		{
			// In the character-select state, the selected characters fill the slots in order and
			// the remaining slots stay null; for example, three selected gives [a, b, c, null].
			// The ability is read from the ability list object only when at least one character
			// was selected; otherwise it stays null.
			_selectedAbility = null;
			_selectedHimeList = new List<HimeWork>();
			for( int i=0; i<MAX_MATERIAL_SIZE; i++ )
			{
				_selectedHimeList.Add(null);
			}
			List<HimeWork> oldSelected = manager.GetHimeListObject(true).Selected;
			for( int i=0; i<MAX_MATERIAL_SIZE; i++ )
			{
				if(oldSelected.Count>i)
				{
					_selectedHimeList[i] = oldSelected[i];
					_selectedAbility = manager.GetAbilityListObject(true).selected.abilityInfo;
				}
				else
				{
					_selectedHimeList[i] = null;
				}
			}
		}

		UpdateBySelected();
	}

	public override void OnEnableComplete ()
	{
	}

	public override void OnDisableStart ()
	{
	}

	public override void OnDisableComplete ()
	{
		// Clears the front view and destroys the slot icons. Nulling _iconList makes the next
		// UpdateBySelected create fresh icons from the current selection.
		_baseInfo.ResetDisplay();
		if (_iconList != null) {
			foreach (PrincessIconController icon in _iconList) {
				GameObject.Destroy(icon.gameObject);
			}
			_iconList.Clear();
			_iconList = null;
		}

		SetActive(false);
	}

	private void UpdateBySelected()
	{
		_gameMoney = (_selectedAbility!=null) ? _selectedAbility.abilityMoney : 0 ;
		_price.UpdatePrice(_gameMoney);			

		// The success rate follows the number of filled slots: 1 gives 10%, 2 gives 20%, 3 gives
		// 40%, 4 gives 100% in yellow, and 0 gives 0%.
		switch( GetSelectedHimeCount() )
		{
		case 1:
		_successRate.text = "10%";
		_successRate.color = Color.white;
		break;
		case 2:
			_successRate.text = "20%";
			_successRate.color = Color.white;
			break;
		case 3:
			_successRate.text = "40%";
			_successRate.color = Color.white;
			break;
		case 4:
			_successRate.text = "100%";
			_successRate.color = Color.yellow;
			break;
		case 0:
		default:
			_successRate.text = "0%";
			_successRate.color = Color.white;
			break;
		}

		// Any material in the AmourAbilityEvo category overrides the count-based rate with 100% in
		// yellow; the loop stops at the first such material.
		foreach( HimeWork mtrlHime in _selectedHimeList ) 
		{ 
			if( mtrlHime == null) continue;
			if (HimeInfo.GetHimeCategoryTypeWithHimeId(mtrlHime.HimeId) == HimeInfo.HimeCategoryType.AmourAbilityEvo) 
			{
				_successRate.text = "100%";
				_successRate.color = Color.yellow;
				break;
			}
		}

		_baseInfo.UpdateStatus(_selectedBaseHime, _selectedAbility);

		// Icons are created only when _iconList is null. While the list exists, the icons and
		// empty-slot markers keep the state they were built with.
		if (_iconList == null) {
			_iconList = new List<PrincessIconController>();
			for( int i=0; i<MAX_MATERIAL_SIZE; ++i )
			{
				// Each icon shares its parent with the slot's empty marker and takes the marker's
				// position with z set to -1 so it sits in front. An empty slot gets an icon with
				// null work, and its marker stays enabled.
				PrincessIconController icon = PrincessIconController.CreateFull( _emptyList[i].transform.parent.gameObject,
				                                               _selectedHimeList[i], PrincessIconController.IconMode.LV, true);
				Vector3 pos = _emptyList[i].transform.localPosition;
				pos.z = -1.0f;
				icon.transform.localPosition = pos;
				icon.LongPressAction = OnPrincessIconLong;
				icon.ClickAction = OnClickIcon;
				_iconList.Add(icon);
				_emptyList[i].enabled = ( _selectedHimeList[i] ==null ) ? true:false;
			}
		}

		// The OK button is tinted white and clickable only when at least one material slot is
		// filled; otherwise it is gray and its collider is off.
		if (GetSelectedHimeCount () > 0) 
		{
			_okButton.color = Color.white;
			_okButton.collider.enabled = true;
		} 
		else 
		{
			_okButton.color = Color.gray;
			_okButton.collider.enabled = false;
		}
	}

	/// <summary>
	/// Counts the non-null slots; for example, [a, null, b, null] gives 2.
	/// </summary>
	private int GetSelectedHimeCount()
	{
		int count = 0;
		foreach( HimeWork mtrlHime in _selectedHimeList ) 
		{ 
			if( mtrlHime == null)continue;
			++count;
		}
		return count;
	}

	public HimeWork GetBaseHime()
	{
		return _selectedBaseHime;
	}

	public List<HimeWork> GetSelectedHime()
	{
		// Returns the live slot list itself, null entries included.
		return _selectedHimeList;
	}

	private void OnClickIcon(PrincessIconController icon)
	{
		OnMultiSelectButton();
	}

	/// <summary>
	/// Builds the candidates for ability selection. Each user character that is not in the party,
	/// is not the base (same OriginalId), is not a favorite and has abilities contributes every
	/// ability the base lacks, except the SpecialLoveUp type. Cells are grouped by ability id, and
	/// each cell collects every character that has that ability; for example, two characters with
	/// ability 5 produce one cell listing both.
	/// </summary>
	void OnMultiSelectButton()
	{
        SoundManager.PlaySE("Common", "tap");
		List<UserHimeStatus> himeStatusList = DataManager.GetUserStatus().himeList;

		List<AbilityCellObject> abilityList = new List<AbilityCellObject>();

		// 共通チェック
		foreach( UserHimeStatus himeStatus in himeStatusList )
		{
			HimeWork work = new HimeWork(himeStatus);
			if( work.IsParty() || _selectedBaseHime.OriginalId == work.OriginalId || work.IsFavorite || work.AbilityInfoList == null || work.AbilityInfoList.Count <= 0 )
				continue;

			foreach( HimeAbilityInfo abilityInfo in work.AbilityInfoList )
			{
				HimeAbilityInfo ownedAbility = _selectedBaseHime.AbilityInfoList.Find((obj) => { return obj.id == abilityInfo.id; });
				if( ownedAbility != null )
					continue;

                if (abilityInfo.type == GameDefine.AbilityType.SpecialLoveUp.ToString())
                    continue;

                AbilityCellObject tmpObj = abilityList.Find((obj) => { return obj.abilityInfo.id == abilityInfo.id; });

                if (tmpObj == null)
                {
                    tmpObj = new AbilityCellObject();
                    tmpObj.abilityInfo = abilityInfo;
                    if (tmpObj.himeWorkList == null)
                    {
                        tmpObj.himeWorkList = new List<HimeWork>();
                    }
                    tmpObj.himeWorkList.Add(work);
                    abilityList.Add(tmpObj);
                }
                else
                {
                    tmpObj.himeWorkList.Add(work);
                }
			}
		}

        // Sorts ascending by ability id using the difference of the two ids.
        abilityList.Sort((x, y) => {
            return x.abilityInfo.id - y.abilityInfo.id;
        });

		// The list is handed to partyManager for the PARTY_ABILITY_SELECT display to read.
		partyManager.tmpAbilityCellObjectList = abilityList;

		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_SELECT, -1.0f);
	}

	void OnConfirmButton()
	{
		// The checks run in order and the first failure shows its message: no material, not enough
		// money, then the base's AbilityCostMax below the ability's skill cost.
		if(GetSelectedHimeCount()<=0)
		{
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_empty"));
			return;
		}

		if (_gameMoney > DataManager.GetUserBaseStatus().gameMoney) {
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_kero_error"));
			return;
		}

		if (_selectedBaseHime.AbilityCostMax < _selectedAbility.skillCost)
		{
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_ability_cost_over_a"));
			return;
		}
		foreach( HimeWork mtrlHime in _selectedHimeList ) 
		{ 
			if( mtrlHime == null)continue;
			// At the first material of rarity R or above, a warning opens whose YES continues to
			// the final validation, so the warning appears at most once.
			if( mtrlHime.Rarelity >= HimeWork.HimeRarelity.R)
			{
				// レア度3以上の場合の警告
				OpenRareWarning();
				return;    
			}
		}

		// ステータス強化確認ウィンドウを開く
		OpenValidation();
	}
	
	/// <summary>
	/// レア度3以上の場合の警告ウィンドウを開く
	/// </summary>
	private void OpenRareWarning()
	{
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(partyManager.GetHomeSceneManager().gameObject);
		cw.MainText = Localize.Get("party_window_rare_warning")+Localize.Get("party_window_continue_conf");
		cw.MainTextAlign = ConfirmWindow.Align.CENTER;
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cancel) =>
		                 {
			cancel.Close();
		}, 0);
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ok) =>
		                 {
			ok.Close();
			OpenValidation();
		}, 0);
		cw.Open();
		SoundManager.PlaySE("Common", "decision");
	}

	/// <summary>
	/// 最終確認ウィンドウを表示
	/// </summary>
	private void OpenValidation()
	{
		// Despite the variable name, this holds the selected ability's name. The text is shown
		// with the current success-rate label.
		string himeName = HimeAbilityInfo.GetAbilityName(_selectedAbility);
		
		ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow>(partyManager.GetHomeSceneManager().gameObject);
		cw.MainText = string.Format(Localize.Get("party_window_ability_validation"), himeName, _successRate.text);
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, ( cancel)=>{
			cancel.Close();
		},0);
		cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, ( ok )=>{
			ok.Close();
			RequestEnhance();
		},0);
		cw.Open();
		SoundManager.PlaySE("Common", "decision");
	}

	/// <summary>
	/// 強化リクエスト
	/// </summary>
	private void RequestEnhance()
	{
		// Only filled slots contribute their OriginalId, in slot order.
		List<int> mtrlOrgIds = new List<int>();
		foreach( HimeWork mtrlHime in _selectedHimeList ) 
		{ 
			if( mtrlHime == null)continue;
			mtrlOrgIds.Add(mtrlHime.OriginalId);
		}

		// The first attempt sends an empty overwrite list and forceFlg false; the retry branches
		// below resend with different values.
		StartCoroutine (RequestHimeAbilityStrength (_selectedBaseHime.OriginalId, mtrlOrgIds, _selectedAbility.id, new List<int>(), false));
	}

	private IEnumerator RequestHimeAbilityStrength (int baseOrgId, List<int> mtrlOrgIds, int abilityId, List<int> overwriteAbilityIdList, bool forceFlg)
	{
		// Blocks UI input for the whole request. The error callback and each non-success branch
		// turn it off, while the success path keeps it on until ExecuteEnhance finishes.
		ScreenManager.SetUIDammyHitArea(true);
		yield return null;
		UchihimeGameService.Instance.HimeAbilityStrength (baseOrgId, mtrlOrgIds, abilityId, overwriteAbilityIdList, forceFlg, (HimeAbilityStrengthDto dto) => {
			RequestSuccessCheck (baseOrgId, mtrlOrgIds, abilityId, overwriteAbilityIdList, forceFlg, dto);
		}, (SgApiErrorInfo errorInfo) => {
			Debug.Log ("fail");
			ScreenManager.SetUIDammyHitArea(false);
		});
	}

	private void RequestSuccessCheck (int baseOrgId, List<int> mtrlOrgIds, int abilityId, List<int> overwriteAbilityIdList, bool forceFlg, HimeAbilityStrengthDto dto)
	{
		// Dispatches on the server's outcome string. Branches other than SUCCESS open a window,
		// and some of them can call RequestHimeAbilityStrength again with the same base, materials
		// and ability.
		switch (HimeAbilityStrengthDto.SuccessTypeWithString (dto.success)) {
		case HimeAbilityStrengthDto.SuccessType.SUCCESS:
			Debug.Log ("Hime Levelup Ratio : " + dto.ratio);
			DebugManager.DrawDebugMessageBox ("HimeAbilityStrength:success", 3.0f);
			StartCoroutine (ExecuteEnhance (dto.hime != null ? new HimeWork (dto.hime) : null, dto.ratio));
			break;
		// Names both the selected ability and the base's ability whose id is dto.ngAbilityId. YES
		// resends with that single id as the overwrite list and forceFlg true.
		case HimeAbilityStrengthDto.SuccessType.GROUP_DUPLICATION:
			string abilityName = HimeAbilityInfo.GetAbilityName (_selectedAbility);
			HimeAbilityInfo ngAbilityInfo = _selectedBaseHime.AbilityInfoList.Find (obj => obj.id == dto.ngAbilityId);
			string ngAbilityName = HimeAbilityInfo.GetAbilityName (ngAbilityInfo);
			
			ConfirmWindow cw = CommonWindowBase.Create<ConfirmWindow> (partyManager.GetHomeSceneManager().gameObject);
			cw.MainText = string.Format (Localize.Get ("party_window_ability_error_group_duplication"), abilityName, ngAbilityName);
			cw.MainText += Localize.Get ("party_window_ability_error_ps");
			
			cw.AddButtonData (ConfirmWindow.ButtonData.ButtonType.NO, ( cancel )=>{
				ScreenManager.SetUIDammyHitArea(false);
				cw.Close ();
			}, 0);
			cw.AddButtonData (ConfirmWindow.ButtonData.ButtonType.YES, ( compOk )=>{
				StartCoroutine (RequestHimeAbilityStrength (baseOrgId, mtrlOrgIds, abilityId, new List<int>{dto.ngAbilityId}, true));
				cw.Close ();
			}, 0);

            SoundManager.PlaySE("Common", "tap");
			ScreenManager.SetUIDammyHitArea(false);
			cw.Open ();
			break;
		// The cost-over window gets the base and the ability. ACCEPT resends with the ids from its
		// GetOverWriteIdList and the original forceFlg.
		case HimeAbilityStrengthDto.SuccessType.COST_OVER:
			ConfirmWindowAbilityCostOver cwAcOver = CommonWindowBase.Create<ConfirmWindowAbilityCostOver> (partyManager.GetHomeSceneManager().gameObject);
			cwAcOver.InitData (_selectedBaseHime, _selectedAbility);

			cwAcOver.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CANCEL, ( compOk )=>{
				ScreenManager.SetUIDammyHitArea(false);
				cwAcOver.Close ();
			}, 0);
			cwAcOver.AddButtonData (ConfirmWindow.ButtonData.ButtonType.ACCEPT, ( compOk )=>{
				ScreenManager.SetUIDammyHitArea(false);
				cwAcOver.Close ();
                StartCoroutine(RequestHimeAbilityStrength(baseOrgId, mtrlOrgIds, abilityId, cwAcOver.GetOverWriteIdList(), forceFlg));
			}, 0);

            SoundManager.PlaySE("Common", "tap");
			ScreenManager.SetUIDammyHitArea(false);
			cwAcOver.Open ();
			break;
		// Works like the cost-over case, but uses the slot-over window's overwrite id list.
		case HimeAbilityStrengthDto.SuccessType.SLOT_OVER:
			ConfirmWindowAbilitySlotOver cwSlotOver = CommonWindowBase.Create<ConfirmWindowAbilitySlotOver> (partyManager.GetHomeSceneManager().gameObject);
			cwSlotOver.InitData (_selectedBaseHime, _selectedAbility);

			cwSlotOver.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CANCEL, ( compOk )=>{
				ScreenManager.SetUIDammyHitArea(false);
				cwSlotOver.Close ();
			}, 0);
			cwSlotOver.AddButtonData (ConfirmWindow.ButtonData.ButtonType.ACCEPT, ( compOk )=>{
				ScreenManager.SetUIDammyHitArea(false);
				cwSlotOver.Close ();
				StartCoroutine (RequestHimeAbilityStrength (baseOrgId, mtrlOrgIds, abilityId, cwSlotOver.GetOverWriteIdList (), forceFlg));
			}, 0);

            SoundManager.PlaySE("Common", "tap");
			ScreenManager.SetUIDammyHitArea(false);
			cwSlotOver.Open ();
			break;
		// Only informs the user that the selected ability is not permitted; closing does not
		// resend.
		case HimeAbilityStrengthDto.SuccessType.SKILL_PERMISSION:
			ConfirmWindow cp = CommonWindowBase.Create<ConfirmWindow> (partyManager.GetHomeSceneManager().gameObject);
			string ngAbilityName_ = HimeAbilityInfo.GetAbilityName (_selectedAbility);
			cp.MainText = string.Format (Localize.Get ("party_window_ability_error_permission"), ngAbilityName_);
			
			cp.AddButtonData (ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (compOk)=>{
				ScreenManager.SetUIDammyHitArea(false);
				cp.Close ();
			}, 0);

            SoundManager.PlaySE("Common", "tap");
			ScreenManager.SetUIDammyHitArea(false);
			cp.Open ();
			break;
		}
	}

	/// <summary>
	/// 強化エフェクト
	/// </summary>
	private IEnumerator ExecuteEnhance(HimeWork toHime, float ratio)
	{
		// Builds the execute display. It holds copies of the base icon and of each filled material
		// icon, placed at their current positions with z set to -5. These copies are passed to
		// SetData with the result character and ratio.
		PartyAbilityExecuteDisplay executeDisplay = Instantiate (_executePrefab) as PartyAbilityExecuteDisplay;
		GameUtility.InitializeLocalTransform (partyManager.gameObject, executeDisplay.gameObject);

		PrincessIconController baseIcon = PrincessIconController.CreateFull (executeDisplay.gameObject, _baseInfo.baseHimeWork, PrincessIconController.IconMode.NONE, true);
		Vector3 vec3 = _baseInfo.GetIconPosition ();
		vec3.z = -5.0f;
		baseIcon.transform.localPosition = vec3;
		
		List<PrincessIconController> matIconList = new List<PrincessIconController> ();
		for (int pos = 0; pos < _iconList.Count; pos++) {
			PrincessIconController icon = _iconList [pos];
			if( icon.Work == null )continue;
			PrincessIconController newIcon = PrincessIconController.CreateFull (executeDisplay.gameObject, icon.Work, PrincessIconController.IconMode.NONE, true);
			// The copies are parented to the execute display rather than the slot parent, so their
			// position is the icon's local position plus its parent's.
			vec3 = icon.transform.localPosition + icon.transform.parent.localPosition;
			vec3.z = -5.0f;
			newIcon.transform.localPosition = vec3;
			matIconList.Add (newIcon);
		}

		executeDisplay.SetData (_selectedAbility, baseIcon, matIconList, toHime, null, ratio);
		
		// Waits until every material copy reports IsLoaded, then a further 0.1 seconds.
		foreach( var icon in matIconList )
		{
			while( icon.IsLoaded == false )
			{
				yield return null;
			}
		}

		yield return new WaitForSeconds (0.1f);
		
		// Resets this screen: clears the front view icon, destroys the slot icons, and empties the
		// ability and the slots so the next UpdateBySelected starts from nothing.
		_baseInfo.RemoveIcon ();

		foreach (var icon in _iconList)
		{
			GameObject.Destroy (icon.gameObject);
		}

		_iconList.Clear ();
		_iconList = null;
		_selectedAbility = null;
		_selectedHimeList = new List<HimeWork>();
		for (int i = 0; i < MAX_MATERIAL_SIZE; i++) {
			_selectedHimeList.Add (null);
		}
		ScreenManager.SetUIDammyHitArea(false);

		partyManager.GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_EXECUTE, executeDisplay);
		partyManager.GetHomeSceneManager().SwitchDisplay ( HomeSceneManager.DisplayState.PARTY_ABILITY_EXECUTE, -0.5f);
		// The base becomes the character returned by the server, or the previous base taken from
		// the icon copy when dto.hime was null.
		_selectedBaseHime = ( toHime !=null ) ? toHime : baseIcon.Work;
		yield return null;
	}
}
