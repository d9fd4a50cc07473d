/*
 * Shows a selected ability beside the four current ability slots and tracks their combined cost
 * against the work's AbilityCostMax. After InitData stores the work and the selected ability,
 * OnConfirmStart loads the prefab, binds the header and the four AbilityOverCell slots, and fills
 * each slot with a held ability, a blank or a lock. Pressing a slot's switch calls
 * UpdateResultCost, which recomputes the total. GetOverWriteIdList later reads which slots were
 * flagged for deletion. Tapping any icon opens a ConfirmWindowAbility showing that single ability.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfirmWindowAbilityCostOver : ConfirmWindow {
    private UchihimeButtonBase _addAbilityIconButton;
    private UISprite _addAbilityIcon;
    private UILabel _addAbilityCostLabel;
    private List<AbilityOverCell> _abilityCellList;
    private UILabel _numCostLabel;
    private int _resultCost;
    private UILabel _resultCostLabel;
    private HimeWork _himeWork;

    private HimeAbilityInfo _selectedHimeAbility;

    protected override Vector4 WindowSize {
        get{
            return new Vector4(0.0f, 0.0f, 570.0f, 820.0f);
        }
    }

    /// <summary>
    /// Widgets are bound by fixed prefab paths, and a missing path throws when GetComponent is
    /// called on the null result. The cells are added in order, so cell i matches AbilityInfoList
    /// index i in OnConfirmStart.
    /// </summary>
    private void WidgetSetup(Transform t) {

        _addAbilityIconButton = t.FindChild("Header/AddAbility/Icon").GetComponent<UchihimeButtonBase>();
        _addAbilityIcon = t.FindChild("Header/AddAbility/Icon").GetComponent<UISprite>();
        _addAbilityCostLabel = t.FindChild("Header/AddAbility/Cost").GetComponent<UILabel>();

        _abilityCellList = new List<AbilityOverCell>();
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability1").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability2").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability3").GetComponent<AbilityOverCell>() );
        _abilityCellList.Add( t.FindChild("AbilitiesPanel/Ability4").GetComponent<AbilityOverCell>() );

        _numCostLabel = t.FindChild("AbilitiesPanel/Header/NumCost").GetComponent<UILabel>();
        _resultCostLabel = t.FindChild("AbilitiesPanel/Header/ResultCost").GetComponent<UILabel>();
    }

    /// <summary>
    /// Sums the selected ability's cost with every slot that holds an ability and is not flagged
    /// for deletion. Example: max 10, new ability 4, slots 3, 5 (flagged) and 2 gives 9, shown as
    /// 9/10; if the 5 is unflagged the total is 14, shown red as 14/10.
    /// </summary>
    protected void UpdateResultCost() {
        _resultCost = 0;
        // The work is read without a null check, so InitData must have supplied one before this
        // runs.
        var maxCost = _himeWork.AbilityCostMax;

        if (_selectedHimeAbility != null) {
            _resultCost += _selectedHimeAbility.skillCost;
        }

        for (int i = 0; i < _abilityCellList.Count; i++) {
            if (_abilityCellList[i].AbilityInfo != null && !_abilityCellList[i].DeleteFlag) {
                _resultCost += _abilityCellList[i].AbilityInfo.skillCost;
            }
        }

        if (_resultCost > maxCost) {
            // NGUI color tags show the total in red and the slash and maximum in white.
            _resultCostLabel.text = "[ff0000]" + _resultCost.ToString() + "[ffffff]/" + maxCost.ToString();
        } else {
            _resultCostLabel.text = _resultCost.ToString() + "/" + maxCost.ToString();
        }
    }

    protected override void OnConfirmStart() {
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowAbilityCostOver"));
		GameUtility.InitializeLocalTransform(_mainObject, obj);
		obj.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        WidgetSetup(obj.transform);
        UpdateHeaderAbilityIcon();

        // Holds the cost of all abilities already held, ignoring the new ability and any deletion
        // flags; it is written once to the current-cost label and not updated afterwards.
        int beforeResult = 0;
        if (_himeWork != null && _himeWork.AbilityInfoList != null) {
            for (int i = 0; i < _abilityCellList.Count; i++) {
                // Each cell is reset before it receives an ability, a blank or a lock.
                _abilityCellList[i].Init();
                if (_himeWork.AbilityInfoList.Count > i) {
                    var info = _himeWork.AbilityInfoList[i];

                    // ここでボタン情報のセットをする
                    _abilityCellList[i].SetAbilityInfo( info );
                    // ボタンの追加です
                    _abilityCellList[i].IconButtonAction = () => {
                        ShowConfirmWindowAbilityWindow(info);
                    };
                    _abilityCellList[i].OnDidPressSwitchButton = UpdateResultCost;
                    beforeResult += info.skillCost;

                } else {
                    // Slots past the held abilities are blank while their index is below
                    // AbilitySlotCost, and locked otherwise. The lock flag is true only for the
                    // last cell and only while Love is below BORDER_LOVE_KEYOPEN. Example:
                    // AbilitySlotCost 3 with 2 abilities leaves cell 2 blank and cell 3 locked.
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
        _numCostLabel.text = beforeResult.ToString();
        // At this point no cell is flagged, so the first total is the held costs plus the new
        // ability.
        UpdateResultCost();
    }

    /// <summary>
    /// アビリティエントリーの情報から、アビリティ窓を表示する
    /// </summary>
    public void ShowConfirmWindowAbilityWindow(HimeAbilityInfo abilityInfo) {
        // Wraps the single ability in a new HimeStatus and HimeWork so that ConfirmWindowAbility
        // can read it at index 0. The child window is created under this window's gameObject, and
        // its green button closes only the child.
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

    /// <summary>
    /// Both fields must be set before the window starts, since OnConfirmStart and UpdateResultCost
    /// read them.
    /// </summary>
    public void InitData(HimeWork himeWork, HimeAbilityInfo selectedAbility) {
        _himeWork = himeWork;
        _selectedHimeAbility = selectedAbility;
    }

    private void UpdateHeaderAbilityIcon() {
        if (_selectedHimeAbility != null) {
            // The sprite type comes from the ability's type string, converted by
            // AbilityTypeWithString.
            var type = GameDefine.AbilityTypeWithString(_selectedHimeAbility.type);
            _addAbilityIcon.spriteName = GameDefine.GetAbilitySprite(type);
            _addAbilityCostLabel.text = _selectedHimeAbility.skillCost.ToString();
            _addAbilityIconButton.clickAction = () => {
                ShowConfirmWindowAbilityWindow(_selectedHimeAbility);
            };

        } else {
            // With no selection the header shows the blank sprite with cost 0, and no click action
            // is assigned.
            _addAbilityIcon.spriteName = "ability-blank";
            _addAbilityCostLabel.text = 0.ToString();
        }
    }

    /// <summary>
    /// Returns the ids of flagged cells in slot order. The cell list only exists after
    /// OnConfirmStart, and each flagged cell's AbilityInfo is read for its id.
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
