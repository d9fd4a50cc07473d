/*
 * Shows one ability slot on a party screen in one of three looks: an ability icon with its cost
 * and a delete toggle, an empty slot, or a lock. Toggle presses are reported through
 * OnDidPressSwitchButton. Init must run first, since it wires the delete switch and sets the blank
 * look; after that SetAbilityInfo fills the slot, and SetBlank or SetLockIcon replace what it
 * shows. DeleteFlag is the state a caller reads back; SetBlank, SetLockIcon and a non-null
 * SetAbilityInfo each reset it to false.
 */
using System;
using UnityEngine;

public class AbilityOverCell : MonoBehaviour
{
    [SerializeField] private UISprite _icon;
    [SerializeField] private UchihimeButtonBase _iconButton;
    [SerializeField] private UILabel _costLabel;
    [SerializeField] private UISprite _costLabelBackGround;
    [SerializeField] private UchihimeButtonBase _deleteSwitch;
    [SerializeField] private UILabel _deleteSwitchLabel;
    [SerializeField] private UISprite _deleteSwitchSprite;
    [SerializeField] private GameObject _deleteIcon;
    /// <summary>
    /// Invoked after the toggle has flipped DeleteFlag and redrawn, so handlers read the new value.
    /// </summary>
    public System.Action OnDidPressSwitchButton;

    public HimeAbilityInfo AbilityInfo { get; private set; }

    /// <summary>
    /// Write-only; the action is handed straight to the icon button.
    /// </summary>
    public System.Action IconButtonAction
    {
        set
        {
            this._iconButton.clickAction = value;
        }
    }

    public bool DeleteFlag { get; private set; }

    public void Init()
    {
        this._icon.spriteName = "ability-blank";
        this._costLabel.text = 0.ToString();
        this.DeleteFlag = false;
        this._deleteIcon.SetActive(false);
        this._deleteSwitch.clickAction = OnPressSwitchButton;
    }

    /// <summary>
    /// A null info is stored but leaves the current look untouched, since SetAbilityIcon draws only
    /// when AbilityInfo is set.
    /// </summary>
    public void SetAbilityInfo(HimeAbilityInfo info)
    {
        this.AbilityInfo = info;
        this.SetAbilityIcon();
    }

    public void SetAbilityIcon()
    {
        if (this.AbilityInfo != null)
        {
            this._deleteSwitch.gameObject.SetActive(true);
            this.DeleteFlag = false;
            this.UpdateDeleteSwitch(false);

            // The ability type string is turned into the enum before the sprite is chosen.
            var type = GameDefine.AbilityTypeWithString(this.AbilityInfo.type);
            this._icon.spriteName = GameDefine.GetAbilitySprite(type);
            this._costLabel.text = this.AbilityInfo.skillCost.ToString();
            this._costLabel.gameObject.SetActive(true);
            this._costLabelBackGround.gameObject.SetActive(true); 
        }
    }

    public void SetBlank()
    {
        this.DeleteFlag = false;
        this._deleteSwitch.gameObject.SetActive(false);
        this._icon.spriteName = "ability-blank";
        this._costLabel.text = 0.ToString();
        this._costLabel.gameObject.SetActive(false);
        this._costLabelBackGround.gameObject.SetActive(false);
    }

    /// <summary>
    /// isLoveLock picks between the two lock sprites; the cost and the delete switch are hidden
    /// either way.
    /// </summary>
    public void SetLockIcon(bool isLoveLock)
    {
        this.DeleteFlag = false;
        this._deleteSwitch.gameObject.SetActive(false);
        this._icon.spriteName = isLoveLock ? "icon_livelock" : "icon-keyhole";
        this._costLabel.text = 0.ToString();
        this._costLabel.gameObject.SetActive(false);
        this._costLabelBackGround.gameObject.SetActive(false);
    }

    private void OnPressSwitchButton()
    {
        // Each press flips the flag, so two presses return the slot to its starting state.
        this.DeleteFlag = !this.DeleteFlag;
        this.UpdateDeleteSwitch(this.DeleteFlag);

        if (this.OnDidPressSwitchButton != null)
        {
            this.OnDidPressSwitchButton();
        }
    }

    /// <summary>
    /// Update the delete switch's visual components.
    /// </summary>
    /// <param name="isDelete">If set to <c>true</c> is delete.</param>
    private void UpdateDeleteSwitch(bool isDelete)
    {
        this._deleteIcon.SetActive(isDelete);

        var key = isDelete ? "party_window_ability_error_delete_on" : "party_window_ability_error_delete_off";
        var spriteName = isDelete ? "common_btn_blue_s" : "common_btn_red";

        this._deleteSwitchLabel.text = Localization.Get(key);
        this._deleteSwitchSprite.spriteName = spriteName;

        // Dims the icon to half brightness while the slot is marked for deletion.
        this._icon.color = isDelete ? new Color(0.5f, 0.5f, 0.5f, 1.0f) : Color.white;
    }
}
