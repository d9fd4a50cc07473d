/*
 * Runs an enhancement screen where one base princess is fed up to eight material princesses.
 * OnEnableStart reads the selection from the home scene manager according to the state it was
 * entered from. UpdateBySelected then totals cost, experience and love power, shows them, and
 * builds the slot icons. A slot tap sends eligible princesses to the select display through
 * partyManager.TmpHimeList. The confirm chain checks count, money, rarity and ability slots before
 * RequestEnhance calls the server, and on success ExecuteEnhance hands off to an execute display,
 * resets the slots and makes the result the new base.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using GameMessage;

/// <summary>
/// 機能拡張の共通表示ロジック
/// </summary>
public class PartyEnhanceDisplay : PartyDisplayBase
{
	/// <summary>
	/// Number of material slots; _selectedList, _iconList and _emptyList are all indexed from 0 to
	/// 7, so _emptyList needs at least this many entries.
	/// </summary>
	public const int			MAX_MATERIAL_SIZE = 8;
	/// <summary>
	/// Added to the love max-up total once for each material whose groupId equals the base's
	/// groupId.
	/// </summary>
	public const int			SAME_HIME_LOVE_MAX_UP = 25;

	[SerializeField]
	private PrincessUserInfo	_baseInfo;
	[SerializeField]
	private UILabel				_costMoney;
	[SerializeField]
	private UISprite[]			_emptyList;
	[SerializeField]
	private UISprite			_selectButton;
	[SerializeField]
	private UISprite			_okButton;
	[SerializeField]
	private PartyEnhanceExecuteDisplay	_executePrefab;
	[SerializeField]
	private GameObject			_confirmContainer;

	// 選択のコストを表示
	private PartyPrice			_price;

	// 最初に選択した姫
	private HimeWork			_baseHime;

	// 選択してる姫リスト
	private List<HimeWork>		_selectedList;
	/// <summary>
	/// One icon per slot, built by UpdateBySelected only while this is null; OnDisableComplete and
	/// ExecuteEnhance destroy the icons and null the list so the next update rebuilds them.
	/// </summary>
	private List<PrincessIconController>	_iconList;

	// 消費経験値
	private int					_gameMoney;
	/// <summary>
	/// _exp and _count are recomputed on every UpdateBySelected; _count is also read by the confirm
	/// checks and the confirm tutorial.
	/// </summary>
	private int					_exp;
	private int					_count;

	/// <summary>
	/// Set by the main tutorial and deleted in OnDisableStart.
	/// </summary>
	private TutorialCursor		_cursor;

	protected override void OnPartyStart()
	{
		// _price must exist before UpdateBySelected runs, because that method calls UpdatePrice on
		// it.
		_price = PartyPrice.Create(_confirmContainer, Localization.Get("evolution_confirm_title"), Vector3.zero);
	}
	public override void OnEnableStart()
	{
		SetActive(true);
		HomeSceneManager manager = partyManager.GetHomeSceneManager();
		// The back button switches to PARTY_ENHANCE_BASE.
		manager.GetHeaderComponent().SetTitleBar(Localize.Get("party_enhance_title"), HomeHeaderButton.LeftType.BACK, () => { manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE, 1.0f); });

		// ヒメ選択のシーンから戻ってきた場合
		if (manager.currentState == HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE)
		{
			// A new base is taken only when exactly one princess is selected; otherwise _baseHime
			// keeps its previous value.
			List<HimeWork> hList = manager.GetHimeListObject(true).Selected;
			if (hList.Count == 1)
			{
				_baseHime = hList[0];
				// The select display's scroll position is reset to the top unless
				// synsEnhanceBaseScrollRate is set.
				if(partyManager._enhanceSelectDisplay.synsEnhanceBaseScrollRate == false)
				{
					partyManager._enhanceSelectDisplay.LastScrollBarRate = 0;
				}
			}
			// Entering from base selection drops any earlier materials and starts with eight empty
			// slots.
			_selectedList = new List<HimeWork>();
			for (int count = 0; count < MAX_MATERIAL_SIZE; ++count)
			{
				_selectedList.Add(null);
			}
		}
		else if (manager.currentState == HomeSceneManager.DisplayState.PARTY_ENHANCE_SELECT)
		{
			// 選択結果確認
			List<HimeWork> hList = manager.GetHimeListObject(true).Selected;
			// The first eight selected princesses fill the slots in order and the rest are nulled;
			// with 3 selected, slots 0 to 2 are filled and 3 to 7 are null. This branch writes
			// into the existing _selectedList, so that list must already have been created.
			for (int count = 0; count < MAX_MATERIAL_SIZE; ++count)
			{
				if (hList.Count > count)
				{
					_selectedList[count] = hList[count];
				}
				else
				{
					_selectedList[count] = null;
				}
			}
		}

		// Entered from any other state, _selectedList keeps its current contents.
		UpdateBySelected();
	}

	public override void OnEnableComplete()
	{
		// チュートリアル
		if (partyManager.GetHomeSceneManager().prevState == HomeSceneManager.DisplayState.PARTY_ENHANCE_BASE)
		{
			// Each tutorial runs only until its flag has been recorded.
			if(TutorialManager.IsTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_MAIN) == false)
			{
				StartCoroutine(ExecuteMainTutorial());
			}
		}
		else if (partyManager.GetHomeSceneManager().prevState == HomeSceneManager.DisplayState.PARTY_ENHANCE_SELECT)
		{
			if (TutorialManager.IsTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_CONFIRM) == false)
			{
				StartCoroutine(ExecuteConfirmTutorial());
			}
		}
	}

	public override void OnDisableStart()
	{
		if (_cursor != null)
		{
			// Removes the tutorial cursor when the screen starts to close.
			_cursor.Delete();
		}
	}

	public override void OnDisableComplete()
	{
		_baseInfo.ResetDisplay();
		if (_iconList != null)
		{
			foreach (PrincessIconController icon in _iconList)
			{
		        // The icons are destroyed so that the next entry rebuilds them from the current
		        // selection.
		        Destroy(icon.gameObject);
			}
			_iconList.Clear();
			_iconList = null;
		}

		SetActive(false);
	}

	private void UpdateBySelected()
	{
		// All totals restart from zero, because the selection may have changed completely.
		_gameMoney = 0;
		_exp = 0;
		_count = 0;

		int lovePow = 0;
		int lovePowUpMax = 0;
		bool isSameGroup = false;

		foreach (HimeWork work in _selectedList)
		{
			if (work == null)
			{
				continue;
			}
			_count++;

			// 最大プリンセスレベルにたっしていない場合計算して加算する
			if (_baseHime.IsLevelMax() == false)
			{
				// Experience accumulates only while the base is below max level; otherwise _exp
				// stays 0. A material with the base's attribute is scaled by ATTRIBUTE_BONUS_RATE
				// and floored, so with a rate of 1.5, 101 becomes 151.
				if (work.Attribute == GetBaseHime().Attribute)
				{
					_exp += Mathf.FloorToInt(work.EnhanceExp * GameDefine.ATTRIBUTE_BONUS_RATE);
				}
				else
				{
					_exp += work.EnhanceExp;
				}
			}

			// Love power counts from every material, whatever its level or attribute.
			lovePow += work.BaseInfo.lovePower;

			HimeInfo.HimeCategoryType type = HimeInfo.GetHimeCategoryTypeWithHimeId(work.BaseInfo.id);
			// AmourLoveMaxUpAttribute materials add their specialUpMaxLovePower only when their
			// attribute matches the base's attribute; all other materials always add it.
			if (type == HimeInfo.HimeCategoryType.AmourLoveMaxUpAttribute)
			{
				if (GetBaseHime().Attribute == work.BaseInfo.attributeType)
				{
					lovePowUpMax += work.BaseInfo.specialUpMaxLovePower;
				}
			}
			else
			{
				lovePowUpMax += work.BaseInfo.specialUpMaxLovePower;
			}

			// 同じグループのヒメかどうか
			if (_baseHime.BaseInfo.groupId == work.BaseInfo.groupId)
			{
				// For example, two same-group materials with specialUpMaxLovePower 10 each give 2
				// × (10 + 25) = 70.
				lovePowUpMax += SAME_HIME_LOVE_MAX_UP;
				isSameGroup = true;
			}
		}

		// The cost is the base's EnhancePrice times the number of filled slots; for example, a
		// price of 300 with 3 materials costs 900.
		_gameMoney = GetBaseHime().EnhancePrice * _count;
		_price.UpdatePrice(_gameMoney);

		// 変化がないなら通常のヒメ情報表示に戻す
		if (_count == 0)
		{
			// With no materials selected, the plain status is shown without any preview.
			_baseInfo.UpdateStatus(_baseHime);
		}
		else
		{
			_baseInfo.UpdateStatus(_baseHime, _exp, lovePow, lovePowUpMax, isSameGroup);
		}

		if (_iconList == null)
		{
			_iconList = new List<PrincessIconController>();
			for (int start = 0; start < MAX_MATERIAL_SIZE; ++start)
			{
				// Each icon is parented to its slot sprite's parent and placed at the sprite's
				// position with z -1 so that it draws in front; the empty sprite is hidden when
				// the slot is filled.
				PrincessIconController icon = PrincessIconController.CreateFull(_emptyList[start].transform.parent.gameObject, _selectedList[start], PrincessIconController.IconMode.LV, true);
				Vector3 vec = _emptyList[start].transform.localPosition;
				vec.z = -1.0f;
				icon.transform.localPosition = vec;
				icon.LongPressAction = OnPrincessIconLong;
				icon.ClickAction = OnClickIcon;
				icon.SetDepth(10);
				_iconList.Add(icon);
				_emptyList[start].enabled = (_selectedList[start] == null ? true : false);
			}
		}

		// 確定ボタンをアクティブに
		if (_count > 0)
		{
			// The OK button is clickable only while at least one material is chosen.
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
	/// 指定しているヒメ
	/// </summary>
	/// <returns>The base hime.</returns>
	public HimeWork GetBaseHime()
	{
		return _baseHime;
	}

	/// <summary>
	/// 選択している素材ヒメ
	/// </summary>
	/// <returns>The selected hime list.</returns>
	public List<HimeWork> GetSelectedHime()
	{
		return _selectedList;
	}

	private void OnClickIcon(PrincessIconController icon)
	{
		OnMultiSelectButton();
	}

	/// <summary>
	/// 姫選択ボタンを押した
	/// </summary>
	private void OnMultiSelectButton()
	{
		SoundManager.PlaySE("Common", "tap");
		// ダミーリストを作る
		List<HimeWork> hList = new List<HimeWork>();
		foreach (IUserHimeStatus userHime in DataManager.GetUserStatus().himeList)
		{
			// The candidate list leaves out party members, the base princess itself (matched by
			// OriginalId) and favorites.
			HimeWork _work = new HimeWork(userHime);
			// 部隊入っているか、進化確定で選ばれているヒメ、お気に入りのヒメは除外
			if (_work.IsParty() == true || _baseHime.OriginalId == _work.OriginalId || _work.IsFavorite == true)
			{
				continue;
			}
			hList.Add(_work);
		}

		// The select display reads its candidates from TmpHimeList.
		partyManager.TmpHimeList = hList;

		// 機能拡張ヒメ選択へ
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_SELECT);
	}

	/// <summary>
	/// 機能拡張の確認ボタン
	/// </summary>
	private void OnConfirmButton()
	{
		_OnConfirmButtonRarelity();
	}

	// SS以上のレア度で選択されていたら、確認ウィンドウを表示して続けるか確認して進める
	private void _OnConfirmButtonRarelity()
	{
		// The checks run in order: empty selection, insufficient money, rarity, then ability
		// slots. Each warning returns early, and its YES button continues to the next step.
		if (_count == 0)
		{
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_empty"));
			return;
		}
		else if (_gameMoney > DataManager.GetUserBaseStatus().gameMoney)
		{
			CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_need_kero_error"));
			return;
		}

		foreach (HimeWork work in _selectedList)
		{
			if (work == null)
			{
				continue;
			}

			// The first SS-or-higher material opens a single warning. YES runs the ability check
			// through endAction, so it starts only after the window has closed.
			if (work.Rarelity >= Rarelity.SS)
			{
				ConfirmWindow window = CommonWindowBase.Create<ConfirmWindow>(partyManager.GetHomeSceneManager().gameObject);
				window.MainText = Localize.Get("party_window_rare_warning") + Localize.Get("party_window_continue_conf");
				window.MainTextAlign = ConfirmWindow.Align.CENTER;
				window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cancel) => {cancel.Close();});
				window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ok) => {ok.endAction = () =>{_OnConfirmButtonAbilityEvo();};ok.Close();});
				window.Open();
				SoundManager.PlaySE("Common", "decision");
				return;
			}
		}

		_OnConfirmButtonAbilityEvo();
	}

	// 機能拡張で素材に能力保持数拡張ヒメが選択されているか
	private void _OnConfirmButtonAbilityEvo()
	{
	    // Free ability slots equal 3 minus the slot cost, and the cost drops by one at the love
	    // border. For example, a cost of 2 with love at the border leaves 2 free slots, so three
	    // AmourAbilitySlot materials trigger the warning.
	    int abilityCount = _baseHime.AbilitySlotCost;
	    if (_baseHime.Love >= GameDefine.BORDER_LOVE_KEYOPEN)
	    {
	        abilityCount--;
	    }
		int availableAbilityCount = 3 - abilityCount;
		int extensionFoodCount = 0;
		foreach (var food in _selectedList)
		{
			if (food == null) { continue; }
			if (HimeInfo.GetHimeCategoryTypeWithHimeId(food.HimeId) != HimeInfo.HimeCategoryType.AmourAbilitySlot) { continue; }

			extensionFoodCount++;
		}

		if (availableAbilityCount < extensionFoodCount)
		{
			var window = CommonWindowBase.Create<ConfirmWindow>(partyManager.GetHomeSceneManager().gameObject);
			window.MainText = Localize.Get("party_window_ability_slot_warning") + Localize.Get("party_window_continue_conf");
			window.MainTextAlign = ConfirmWindow.Align.CENTER;
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, (cancel) => {cancel.Close();});
			// YES here starts the request directly, because this is the last check.
			window.AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES, (ok) => { ok.Close(); StartCoroutine(RequestEnhance()); });
			window.Open();
			SoundManager.PlaySE("Common", "decision");
			return;
		}

		SoundManager.PlaySE("Common", "decision");
		StartCoroutine(RequestEnhance());
	}

	/// <summary>
	/// ヒメ機能拡張の合成を行う
	/// </summary>
	private IEnumerator RequestEnhance()
	{
		// The dummy hit area blocks UI input until the response arrives; it is cleared on error or
		// at the end of ExecuteEnhance.
		ScreenManager.SetUIDammyHitArea(true);
		yield return 0;

		List<int> mtrlOrgIds = new List<int>();
		foreach (HimeWork work in _selectedList)
		{
			if (work == null)
			{
				continue;
			}

			// Materials are sent by OriginalId, and empty slots are skipped.
			mtrlOrgIds.Add(work.OriginalId);
		}

		UchihimeGameService.Instance.HimeLevelUp(
		orgHimeId: _baseHime.OriginalId,
		mtrlOrgHimeIdList: mtrlOrgIds,
		responseSuccess: (HimeLevelUpDto dto) =>
		{
			Debug.Log("Hime Levelup Ratio : " + dto.ratio);

			DebugManager.DrawDebugMessageBox("HimeLevelUp:success", 3);

			// The returned princess becomes the enhancement result passed on to the execute
			// display.
			StartCoroutine(ExecuteEnhance(new HimeWork(dto.hime), dto.levelupStatus, dto.ratio));
		},
		responseError: (SgApiErrorInfo errorInfo) =>
		{
			Debug.Log("fail");
			// On error, input is unblocked and the selection is left as it was.
			ScreenManager.SetUIDammyHitArea(false);
		});
	}

	/// <summary>
	/// 機能拡張の確認ウィンドウ内容確定の実施
	/// </summary>
	private IEnumerator ExecuteEnhance(HimeWork toHime, List<HimeLevelUpStatus> levelupStatus, float ratio)
	{
		PartyEnhanceExecuteDisplay executeDisplay = (PartyEnhanceExecuteDisplay)Instantiate(_executePrefab);
		GameUtility.InitializeLocalTransform(partyManager.gameObject, executeDisplay.gameObject);

		// The base icon copy sits at depth 100, above the material copies at depth 50, and both
		// use z -5.
		PrincessIconController baseIcon = PrincessIconController.CreateFull(executeDisplay.gameObject, _baseInfo.Work, PrincessIconController.IconMode.NONE, true);
		Vector3 vec3 = _baseInfo.GetIconPosition();
		vec3.z = -5.0f;
		baseIcon.transform.localPosition = vec3;
		baseIcon.SetDepth(100);

		List<PrincessIconController>	matIconList = new List<PrincessIconController>();
		for (int index = 0; index < _iconList.Count; ++index)
		{
			PrincessIconController icon = _iconList[index];
			if (icon.Work == null)
			{
				continue;
			}

			PrincessIconController newIcon = PrincessIconController.CreateFull(executeDisplay.gameObject, icon.Work, PrincessIconController.IconMode.NONE, true);
			// The slot icon's own offset and its parent's offset are added to place the copy at
			// the same spot inside the execute display.
			vec3 = icon.transform.localPosition + icon.transform.parent.localPosition;
			vec3.z = -5.0f;
			newIcon.transform.localPosition = vec3;
			newIcon.SetDepth(50);

			matIconList.Add(newIcon);
		}

		executeDisplay.SetData(baseIcon, matIconList, toHime, levelupStatus, ratio);

		// Cleanup waits until every copied material icon has finished loading.
		for (int index = 0; index < matIconList.Count; ++index)
		{
			while (matIconList[index].IsLoaded == false)
			{
				yield return 0;
			}
		}

		// 終わったら初期化
		yield return new WaitForSeconds(0.1f);

		// After the short delay, the old slot icons and the selection are cleared, so the next
		// UpdateBySelected rebuilds everything from empty.
		_baseInfo.RemoveIcon();
		for (int index = 0; index < _iconList.Count; ++index)
		{
			PrincessIconController icon = _iconList[index];
	        Destroy(icon.gameObject);
		}
		_iconList.Clear();
		_iconList = null;

		_selectedList = new List<HimeWork>();
		for (int count = 0; count < MAX_MATERIAL_SIZE; ++count)
		{
			_selectedList.Add(null);
		}

		ScreenManager.SetUIDammyHitArea(false);

		// 実行画面をアクティブに(戻るボタンを機能させないため、アクティブ非アクティブの検証が終わったら戻す)
		partyManager.GetHomeSceneManager().RegistDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_EXECUTE, executeDisplay);
		// The execute display is registered before the switch so that the manager can find it for
		// that state.
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ENHANCE_EXECUTE, -0.5f);

		// The screen continues with the enhanced princess as its base.
		_baseHime = toHime;
		yield return 0;
	}

	/// <summary>
	/// 機能拡張チュートリアル
	/// </summary>
	private IEnumerator ExecuteMainTutorial()
	{
		bool talk = true;
		// The coroutine waits until the speech's endAction clears talk.
		CommonTextSpeak speak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_enhance_main"), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
		speak.transform.localPosition = new Vector3(0.0f, -200.0f, -150.0f);
		speak.endAction = () => { talk = false; };

		while (talk)
		{
			yield return 0;
		}

		// カーソルの表示
		Vector3 pos = GameUtility.GetNGUIGlobalPosition(_selectButton.gameObject);
		// The cursor is offset up and to the left of the select button and placed in front at z
		// -100.
		pos.x -= 100.0f;
		pos.y += 100.0f;
		pos.z = -100.0f;

		_cursor = TutorialCursor.Create(gameObject, pos, -135.0f);

		// The flag is recorded after the cursor appears, so this tutorial does not run again.
		TutorialManager.AddTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_MAIN);
	}

	/// <summary>
	/// 機能拡張チュートリアル(以下用)
	/// </summary>
	private IEnumerator ExecuteConfirmTutorial()
	{
		// ヒメ選択に行っていない場合は飛ばす
		if (_count == 0)
		{
			// No flag is recorded here, so the confirm tutorial can still run on a later return
			// that has materials.
			yield break;
		}

		CommonTextSpeak speak = CommonTextSpeak.OpenTalk(gameObject, Localize.Get("tutorial_enhance_confirm"), CommonTextSpeak.SkipBtnLocation.Default, GameDefine.HimeVoiceType.NONE, "main");
		speak.transform.localPosition = new Vector3(0.0f, -200.0f, -150.0f);
		// The confirm flag is recorded only when the speech ends, so closing the screen before
		// then lets it show again.
		speak.endAction = () => { TutorialManager.AddTutorialFlag(GameDefine.TutorialStateFlag.TUTORIAL_ENHANCE_CONFIRM); };
	}
}
