/*
 * Shows an expansion-complete dialog whose count label animates from the old count to the new one.
 * SetUp picks a localized title and text by type and stores the counts. OnConfirmStart builds the
 * prefab, shows the old count and sets openEnd to start the tween. It then adds a close button
 * that runs the supplied okAction.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

/// <summary>
/// ダイアログ(拡張完了)
/// </summary>
public class ConfirmWindowShopExtendComplete : ConfirmWindow
{
    public enum TextType
    {
        HIME=0,
        FRIEND=1
    }

    private int _nowCount;
    private int _targetCount;

    private int _tmpCount ;
    /// <summary>
    /// HOTween drives this property by its name string, so renaming it or making it non-public
    /// would stop the count animation.
    /// </summary>
    public int TmpCount
    {
        get { return _tmpCount; }
        set { _tmpCount = value; }
    }

    private UILabel _targetLabel;

    private string _text;
    private UILabel _textLabel;

    private string _title;
    private UILabel _titleLabel;

	private Action<ConfirmWindow> _okAction;

    protected override void OnConfirmStart()
    {
        GameObject prefab = Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowShopExtendComplete")) as GameObject;
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        _targetLabel = prefab.transform.Find("Target").GetComponent<UILabel>();
        _textLabel = prefab.transform.Find("Text").GetComponent<UILabel>();
        _titleLabel = prefab.transform.Find("Title").GetComponent<UILabel>();

        _targetLabel.text = _nowCount.ToString();
        _textLabel.text = _text;
        _titleLabel.text = _title;

        TmpCount = _nowCount;
        // The tween starts from openEnd, not immediately; each update copies TmpCount into the
        // label, for example counting from 20 to 30 over 0.5 seconds.
        openEnd = () => 
        {
            HOTween.To(this, 0.5f, new TweenParms().Prop("TmpCount", _targetCount).OnUpdate(() =>
            {
                _targetLabel.text = TmpCount.ToString();
            }));
        };

        AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, _okAction,0f);    

        size = new Vector2(540f, 290f + 30f);
        yoffset = 0;
    }

    public void SetUp(TextType type, int nowCount, int targetCount, Action<ConfirmWindow> okAction)
    {
        // Any other type leaves the title and text null.
        switch (type)
        {
        case TextType.HIME:
            _title = Localize.Get("shop_extend_comp_hime_title");
            _text = Localize.Get("shop_extend_comp_hime");
            break;
        case TextType.FRIEND:
            _title = Localize.Get("shop_extend_comp_friend_title");
            _text = Localize.Get("shop_extend_comp_friend");
            break;
        }

		_nowCount = nowCount;
		_targetCount = targetCount;
		_okAction = okAction;
	}
}
