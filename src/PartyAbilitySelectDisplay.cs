/*
 * Shows a scrollable list of ability cells, lets the player confirm one in a popup, then switches
 * to the princess-select display. On enable, CheckCurrentHimeInfo decides between two paths. If it
 * is true, only dragging and the scroll position of the existing list are restored. Otherwise the
 * cell list is taken from partyManager and the shared list object is moved under this display.
 * Scroll position is saved on disable and restored on enable through LastScrollBarRate.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class PartyAbilitySelectDisplay : PartyDisplayBase {

	private AbilityListObject _abilityListObject;
	private List<AbilityCellObject> _AbilityCellObjectList;
	private float _LastScrollBarRate;

	private float footerHeight = 150;

	/// <summary>
	/// Always false, so LastScrollBarRate always reads and writes its own field instead of the
	/// ability base display's.
	/// </summary>
	public bool synsEnhanceBaseScrollRate
	{
		get
		{
			return false;
		}
	}

	public float LastScrollBarRate
	{
		get
		{
			if (synsEnhanceBaseScrollRate) return partyManager._abilityBaseDisplay.LastScrollBarRate;
			return _LastScrollBarRate;
		}
		set
		{
			if (synsEnhanceBaseScrollRate) partyManager._abilityBaseDisplay.LastScrollBarRate = value;
			else _LastScrollBarRate = value;
		}
	}

	/*==============================================================*/
	protected override void OnPartyStart()
	{

	}

	public override void OnEnableStart()
	{
		HomeSceneManager manager = partyManager.GetHomeSceneManager();
		manager.GetHeaderComponent().SetTitleBar(
			Localize.Get("party_ability_ability_select_title"),
			HomeHeaderButton.LeftType.BACK, () => {
				manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, 1f);
			},
			HomeHeaderButton.RightType.NONE, null);

		// When true, the list object is kept from before, so it is re-enabled rather than rebuilt.
		if (CheckCurrentHimeInfo())
		{
			if (_abilityListObject != null)
			{
				_abilityListObject.DragEnable(true);
				_abilityListObject.SetDragAreaPos(LastScrollBarRate);
			}
		}
		else
		{
			SetActive(true);
			_AbilityCellObjectList = partyManager.tmpAbilityCellObjectList;

			// A null or empty list opens an error window whose close returns to the ability
			// display; the list is still set up below.
			if (_AbilityCellObjectList == null || _AbilityCellObjectList.Count == 0)
			{
				ConfirmWindow window = CreateSimpleConfirmWindowAndOpen(Localize.Get("party_window_select_ability_error"));
				window.endAction = ()=>{
					manager.SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY, 1f);
				};
			}

			_abilityListObject = manager.GetAbilityListObject(true);

			_abilityListObject.MoveListAndStart(gameObject, _AbilityCellObjectList,
				OnIconClick,
				null,
				cell =>
				{
					// Cell types come from the list object's default rule.
					PartyPrincessCell.CellType cellType = _abilityListObject.UpdateCellTypeDefault(cell);
					return cellType;
				},
				footerHeight, 250f, LastScrollBarRate);
		}
	}
	
	public override void OnEnableComplete()
	{
		_abilityListObject.ShowScrollBar();
	}

	public override void OnDisableStart()
	{
		// The position is captured before the scroll bar is hidden so the next OnEnableStart can
		// restore it.
		LastScrollBarRate = AbilityListObject.GetScrollBarHoldPos(_abilityListObject.GetListScrollRate());
		_abilityListObject.HideScrollBar();
	}

	public override void OnDisableComplete()
	{
		// Mirrors OnEnableStart: a kept list only stops dragging, otherwise the list is moved back
		// and this display is deactivated.
		if (CheckCurrentHimeInfo())
		{
			_abilityListObject.DragEnable(false);
		}
		else
		{
			_abilityListObject.MoveBackListAndEnd();
			SetActive(false);
		}
	}

	/// <summary>
	/// Builds a throwaway status holding only the clicked cell's ability so the confirm window can
	/// show it. Dragging is turned off while the window is open, and either button turns it back
	/// on.
	/// </summary>
	public void OnIconClick(AbilityCell cell)
	{
		HomeSceneManager manager = NGUITools.FindInParents<HomeSceneManager>(gameObject);
		ConfirmWindowAbility confirmWindow = CommonWindowBase.Create<ConfirmWindowAbility>(manager.gameObject);
		HimeStatus _temporaryHimeStatus = new HimeStatus();
		_temporaryHimeStatus.abilities = new List<HimeAbilityInfo>();
		_temporaryHimeStatus.abilities.Add(cell.GetAbilityCellObject().abilityInfo);

		HimeWork _tmpHimeWork = new HimeWork(_temporaryHimeStatus);
		confirmWindow.InitData(_tmpHimeWork, 0, 0.0f);

		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CANCEL, (compOk) => { _abilityListObject.DragEnable(true); confirmWindow.Close(); }, 0.0f);
		confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.NEXT, (compOk) => {
			_abilityListObject.DragEnable(true);
			// The chosen cell and its list are stored on the list object and partyManager before
			// the display switch, which reads them.
			_abilityListObject.selected = cell.GetAbilityCellObject();
			partyManager.TmpHimeList =_abilityListObject.selected.himeWorkList;

			OnConfirmButton();
			confirmWindow.Close();
		}, 0.0f);

		_abilityListObject.DragEnable(false);
		SoundManager.PlaySE("Common", "tap");
		confirmWindow.Open();
	}

	private void OnConfirmButton()
	{
		SoundManager.PlaySE("Common", "tap");
		partyManager.GetHomeSceneManager().SwitchDisplay(HomeSceneManager.DisplayState.PARTY_ABILITY_HIMESELECT, -1f);
	}

	private void OnHiddenFinish()
	{
		// Same capture as in OnDisableStart.
		LastScrollBarRate = AbilityListObject.GetScrollBarHoldPos(_abilityListObject.GetListScrollRate());
	}
}
