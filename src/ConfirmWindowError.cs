/*
 * Shows a title and message taken from the base's Title and MainText, growing the window's height
 * to fit the message.
 */
using UnityEngine;

public class ConfirmWindowError : ConfirmWindow 
{
	private UILabel _titleLabel;
	private UILabel _textLabel;


	protected override void OnConfirmStart()
	{
		GameObject mainObject = (GameObject)Instantiate( 
			                          Resources.Load("Shared/Prefabs/ConfirmWindowError") );
		GameUtility.InitializeLocalTransform( _mainObject, mainObject );
		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		_titleLabel = mainObject.transform.Find("Title").GetComponent<UILabel>();
		_textLabel = mainObject.transform.Find("Text").GetComponent<UILabel>();

		_titleLabel.text = Title;
		_textLabel.text = MainText;
		_textLabel.pivot = UIWidget.Pivot.TopLeft;

		// Height is 230 plus the label's height after its text is set, so a 60-unit message gives
		// a 540 by 290 window.
		size = new Vector2( 540f, 230f + _textLabel.height);
		yoffset = 0f;
	}
}
