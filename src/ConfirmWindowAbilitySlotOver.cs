/*
 * Shows the four current ability slots for a work, without cost totals or a header icon. InitData
 * stores the work and the selected ability, and OnConfirmStart loads the prefab and fills each
 * AbilityOverCell slot with a held ability, a blank or a lock. GetOverWriteIdList returns the ids
 * of the slots the player flagged for deletion. Tapping a slot icon opens a ConfirmWindowAbility
 * for that one ability.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アビリティスロットオーバーのウィンドウです　アビリティ４独占版
/// </summary>
public class ConfirmWindowAbilitySlotOver : ConfirmWindow {
    private List<AbilityOverCell> _abilityCellList;
    private HimeWork _himeWork;

    private HimeAbilityInfo _selectedHimeAbility;

    protected override Vector4 WindowSize {
        get{
            return new Vector4(0.0f, 0.0f, 570.0f, 610.0f);
        }
    }

    /// <summary>
    /// The cells are added in order, so list index i lines up with AbilityInfoList index i below.
    /// </summary>
    private void WidgetSetup(Transform t)
    {
        _abilityCellList = new List<AbilityOverCell>();
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability1").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability2").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability3").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability4").GetComponent<AbilityOverCell>() );
    }

    protected override void OnConfirmStart() {
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAbilitySlotOver"));
		GameUtility.InitializeLocalTransform(_mainObject, obj);
		obj.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        WidgetSetup(obj.transform);

        // Without a work or list, the cells are never initialized and keep their prefab state.
        if (_himeWork != null && _himeWork.AbilityInfoList != null) {
            for (int i = 0; i < _abilityCellList.Count; i++) {
                _abilityCellList[i].Init();
                if (_himeWork.AbilityInfoList.Count > i) {
                    var info = _himeWork.AbilityInfoList[i];

                    // ここでボタン情報のセットをする
                    _abilityCellList[i].SetAbilityInfo( info );
                    // ボタンの追加です
                    _abilityCellList[i].IconButtonAction = () => {
                        ShowConfirmWindowAbilityWindow(info);
                    };
                } else {
                    // Empty slots with an index below AbilitySlotCost are blank, and the rest are
                    // locked. The flag is true only for the last cell while Love is below
                    // BORDER_LOVE_KEYOPEN. Example: AbilitySlotCost 2 with 1 ability makes cell 1
                    // blank and cells 2 and 3 locked.
                    if (_himeWork.AbilitySlotCost > i) {
                        _abilityCellList[i].SetBlank();
                    } else {
                        var flag = (i == _abilityCellList.Count - 1 && 
                                    _himeWork.Love < GameDefine.BORDER_LOVE_KEYOPEN);
                        _abilityCellList[i].SetLockIcon(flag);
                    }
                }
            }
        }
    }

    /// <summary>
    /// アビリティエントリーの情報から、アビリティ窓を表示する
    /// </summary>
    public void ShowConfirmWindowAbilityWindow(HimeAbilityInfo abilityInfo) {
        // The ability is wrapped in a one-entry HimeStatus so that ConfirmWindowAbility reads it
        // at index 0; its green button closes only that child window.
        ConfirmWindowAbility cw = CommonWindowBase.Create<ConfirmWindowAbility>(gameObject);

        var status = new HimeStatus();
        status.abilities = new List<HimeAbilityInfo>();
        status.abilities.Add(abilityInfo);
        var work = new HimeWork(status);
        cw.InitData(work, 0, 0.0f);
        cw.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN,
                         (ConfirmWindow compOk) => {
            cw.Close();
        }, 0.0f);

        SoundManager.PlaySE("Common", "tap", false);
        cw.Open();
    }

    public void InitData(HimeWork himeWork, HimeAbilityInfo selectedAbility) {
        _himeWork = himeWork;
        _selectedHimeAbility = selectedAbility;
    }

    /// <summary>
    /// The cell list is created in OnConfirmStart, so this must be called after the window has
    /// started; each flagged cell's AbilityInfo supplies its id.
    /// </summary>
    public List<int> GetOverWriteIdList() {
        var overWriteList = new List<int>();
        foreach (var cell in _abilityCellList) {
            if (cell.DeleteFlag) {
                overWriteList.Add( cell.AbilityInfo.id );
            }
        }
        return overWriteList;
    }
}
