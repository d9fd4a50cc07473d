/*
 * Base NGUI button with optional tap sounds and gray-out support. Awake runs the subclass OnAwake
 * hook, then enables the button, which makes its widgets white and turns its collider on. A click
 * plays the configured sound, runs the assigned action, then calls the Click hook. ButtonDisable
 * grays the widgets and turns the collider off, so NGUI stops delivering clicks.
 */
using System;
using UnityEngine;

/// <summary>
/// ボタンのベース
/// </summary>
public class UchihimeButtonBase : TalsaRa.MonoBehaviourExtend
{
    public static readonly Color GRAY = new Color(0.5f, 0.5f, 0.5f, 1.0f);

    #region delegate

    /// <summary>
    /// Write-only property; each assignment replaces the single stored action.
    /// </summary>
    public Action clickAction
    {
        set { _clickAction = value; }
    }

    #endregion

    private Action _clickAction;

    private void Awake()
    {
        // OnAwake runs before ButtonEnable, so subclass setup happens before colors and the
        // collider are reset.
        this.OnAwake();
        this.ButtonEnable();
    }

    #region UI-NGUI

    /// <summary>
    /// ボタンクリック時に発生
    /// </summary>
    void OnClick()
    {
        // The sound plays before the action, and the Click hook runs last.
        this.PlaySE();
        if (_clickAction != null)
        {
            _clickAction();
        }

        this.Click();
    }

    #endregion

    /// <summary>
    /// Play SE
    /// </summary>
    protected virtual void PlaySE()
    {
        // NONE plays nothing; the other types map to a key in the "Common" sound group.
        if (seType != ButtonSEType.NONE)
            SoundManager.PlaySE("Common", this.ResolveSEKey(), false);
    }

    public enum ButtonSEType
    {
        NONE,
        TAP,
        DECISION,
        BACK,
    }

    [SerializeField]
    public ButtonSEType seType = ButtonSEType.NONE;

    private string ResolveSEKey()
    {
        switch (seType)
        {
            case ButtonSEType.TAP:
                return "tap";

            case ButtonSEType.DECISION:
                return "decision";

            case ButtonSEType.BACK:
                return "back";

            default:
                return string.Empty;
        }
    }

    #region method
    protected void Gray()
    {
        // Passing true includes inactive children, so hidden widgets are recolored too.
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        int l = widgets.Length;
        for (int i = 0; i < l; i ++){
            widgets[i].color = GRAY;
        }
    }

    protected void ResetColor()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        int l = widgets.Length;
        for (int i = 0; i < l; i++)
        {
            widgets[i].color = Color.white;
        }
    }

    protected virtual void OnAwake(){}
    protected virtual void Click() {}
    
    public virtual void ButtonEnable() {
        this.ResetColor();
        this.GetCollider().enabled = true;
    }
    
    public virtual void ButtonDisable()
    {
        this.Gray();
        this.GetCollider().enabled = false;
    }
    #endregion

    /// <summary> 
    /// ボタンColliderの取得。 
    /// たまに webplayerでbutton dataが消えるので
    /// </summary> 
    protected BoxCollider GetCollider()
    {
        // The collider is looked up on every call. A missing one is added, sized to the widgets by
        // NGUITools, and made a trigger.
        _collider = GetComponent<BoxCollider>();
        if (_collider == null)
        {
            _collider = gameObject.AddComponent<BoxCollider>();
            NGUITools.UpdateWidgetCollider(gameObject);
            _collider.isTrigger = true;
        }
        return _collider;
    }

    protected BoxCollider _collider;
}
