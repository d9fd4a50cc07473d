/*
 * Menu button background: width goes straight to the mirrored sprite, height is stored as a scale
 * against a 109-unit base, and SetColor picks the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISpriteMirror))]
public class CommonMenuButtonBackground : TalsaRa.MonoBehaviourExtend
{
	private const float DEFAULT_HEIGHT = 109f;

	[SerializeField]
	private UISpriteMirror _mirror;

	public int buttonWidth
	{
		get { return _mirror.width; }
		set { _mirror.width = value; }
	}

	public int buttonHeight
	{
		get 
		{
			// With scaleY 2 this gives 218. The int cast truncates, so a read can come back below
			// the height written.
			float h = DEFAULT_HEIGHT * scaleY;
			return (int)h;	
		}
		set { scaleY = value / DEFAULT_HEIGHT; }
	}

	public void SetColor(CommonMenuButton.ColorType c)
	{
		switch(c)
		{
			case CommonMenuButton.ColorType.BLUE:
				_mirror.spriteName = "menu_btn_half_blue";
				break;

			case CommonMenuButton.ColorType.GREEN:
				_mirror.spriteName = "menu_btn_half";
				break;
			
			case CommonMenuButton.ColorType.RED:
				_mirror.spriteName = "menu_btn_half_red";
				break;
		}
	}
}
