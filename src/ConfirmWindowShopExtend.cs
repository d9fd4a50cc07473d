/*
 * Asks the player to confirm an expansion, showing the current and target counts and a cost
 * message. SetUp picks the message and stores the counts and callbacks. OnConfirmStart later
 * builds the prefab from those fields and adds No and Yes buttons, so SetUp must be called first.
 */
using UnityEngine;
using System;

/// <summary>
/// ダイアログ(Yes・No)
/// </summary>
public class ConfirmWindowShopExtend : ConfirmWindow
{
    /// <summary>
    /// Selects in SetUp which expansion the message describes.
    /// </summary>
    public enum TextType
    {
        HIME=0,
        FRIEND=1
    }

    private int _nowCount;
    private int _targetCount;

    private UILabel _nowLabel;
    private UILabel _targetLabel;
    
    private string _text;
    private UILabel _textLabel;

	private Action<ConfirmWindow> _cancelAction;
	private Action<ConfirmWindow> _okAction;
	
    protected override void OnConfirmStart()
    {
        GameObject prefab = Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowShopExtend")) as GameObject;
        GameUtility.InitializeLocalTransform(_mainObject, prefab);
        prefab.GetComponent<UIAnchor>().container = windowSprite.gameObject;

        _nowLabel = prefab.transform.Find("Now").GetComponent<UILabel>();
        _targetLabel = prefab.transform.Find("Target").GetComponent<UILabel>();
        _textLabel = prefab.transform.Find("Text").GetComponent<UILabel>();

        _nowLabel.text = _nowCount.ToString();
        _targetLabel.text = _targetCount.ToString();
        _textLabel.text = _text;

        AddButtonData(ConfirmWindow.ButtonData.ButtonType.NO, _cancelAction, 0f);
        // Yes stores a wrapper in endAction before calling Close, so _okAction is handed to the
        // window's end handling instead of being called straight from the click. The null check
        // lets okAction be null.
        AddButtonData(ConfirmWindow.ButtonData.ButtonType.YES,(cw) => { cw.endAction = (() => { if(_okAction!=null)_okAction(cw); }); cw.Close();}, 0f);

        size = new Vector2(540f, 375f);
        yoffset = 0;
    }

    public void SetUp(TextType type, int nowCount, int targetCount, System.Action<ConfirmWindow> cancelAction, Action<ConfirmWindow> okAction)
    {
        switch(type)
        {
            case TextType.HIME:
                // The moon-piece message is chosen whenever the balance reaches that cost,
                // including exact equality. For example, a balance equal to
                // HIME_BOX_EXPANSION_COST_MOON_PIECE picks shop_extend_hime_moon_piece, while one
                // less falls back to shop_extend_hime with HIME_BOX_EXPANSION_COST.
                if (DataManager.GetMoonPiece() >= GameDefine.HIME_BOX_EXPANSION_COST_MOON_PIECE)
                {
                    _text = GameDefine.GetLocalString("shop_extend_hime_moon_piece", GameDefine.HIME_BOX_EXPANSION_COST_MOON_PIECE);
                }
                else
                {
                    _text = GameDefine.GetLocalString("shop_extend_hime", GameDefine.HIME_BOX_EXPANSION_COST);
                }
                break;
            case TextType.FRIEND:
                if (DataManager.GetMoonPiece() >= GameDefine.FORROW_EXPANSION_COST_MOON_PIECE)
                {
                    _text = GameDefine.GetLocalString("shop_extend_friend_moon_piece", GameDefine.FORROW_EXPANSION_COST_MOON_PIECE);
                }
                else
                {
                    _text = GameDefine.GetLocalString("shop_extend_friend", GameDefine.FORROW_EXPANSION_COST);
                }
                break;
        }

		_nowCount = nowCount;
		_targetCount = targetCount;
		_cancelAction = cancelAction;
		_okAction = okAction;
	}
}
