/*
 * A menu button that shows an attribute icon beside the shared background. Its Initialize colours
 * and sizes only the background, so the title width is left as it is.
 */
using UnityEngine;

public class AttributeMenuButton : CommonMenuButton
{
	[SerializeField]
	private UISprite _attributeIcon;

	public override void Initialize (ColorType c, int w, int h)
	{
		_bg.SetColor(c);
		_bg.buttonWidth = w;
		_bg.buttonHeight = h;

		NGUITools.UpdateWidgetCollider(gameObject);
	}

	public void SetAttribute(GameDefine.AttributeType attr)
	{
		// Any attribute value not listed here leaves the current icon sprite unchanged.
		switch(attr)
		{
			case GameDefine.AttributeType.DARK: 	_attributeIcon.spriteName = "icon_yami";	break;		//闇
			case GameDefine.AttributeType.FIRE: 	_attributeIcon.spriteName = "icon_hi";		break;		//火
			case GameDefine.AttributeType.LIGHT: 	_attributeIcon.spriteName = "icon_hikari";	break;		//光
			case GameDefine.AttributeType.WATER: 	_attributeIcon.spriteName = "icon_mizu";	break;		//水
			case GameDefine.AttributeType.WIND: 	_attributeIcon.spriteName = "icon_kaze";	break;		//風
		}
	}

}
