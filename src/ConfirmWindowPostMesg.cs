/*
 * Loads a titled-message prefab under the main object, anchors it to the window sprite, fills its
 * Title and Text labels and sizes the window to the text.
 */
using UnityEngine;

public class ConfirmWindowPostMesg : ConfirmWindow {
	private UILabel _titleLabel;
	private UILabel _textLabel;

	public ConfirmWindowPostMesg(){
	}
	
	protected override void OnConfirmStart(){
		var obj = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowPostMesg"));
		GameUtility.InitializeLocalTransform (_mainObject, obj);
		
		var anchor = obj.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;
		
		this._titleLabel = obj.transform.Find ("Title").GetComponent<UILabel> ();
		this._textLabel = obj.transform.Find ("Text").GetComponent<UILabel> ();
		this._titleLabel.text = this.Title;
		this._textLabel.text = this.MainText;
		this._textLabel.pivot = UIWidget.Pivot.TopLeft;
		
		// Height grows with the text: a 100-pixel label gives 540 by 330.
		this.size = new Vector2(540, 230 + this._textLabel.height);
		this.yoffset = 0;
	}
}
