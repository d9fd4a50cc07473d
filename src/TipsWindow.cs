/*
 * Puts a tips dialog on top of ConfirmWindow: on start it loads a prefab skin, anchors it to the
 * window sprite, fills the title and body labels, and sets the window's size, vertical offset and
 * depth. Buttons start greyed out until SetButtonColor(true) is called. Button sounds play only
 * while ScreenManager.TipsNextEnable is set.
 */
using UnityEngine;

public class TipsWindow : ConfirmWindow
{
	private UILabel _titleLabel;
	private UILabel _textLabel;
	private int _verticalSpacing = 0;

	public string TitleText { get; set; }
	public bool forceCenter{ get; set; }
	public bool autoRepositionText{ get; set; }

	#region Protected Member Functions
	protected override void OnWindowDestroy()
	{
		if( _textLabel != null )
		{
		}
		base.OnWindowDestroy();
	}

	protected override void OnConfirmStart()
	{
		GameObject skin = (GameObject)Instantiate( Resources.Load( "Shared/Prefabs/TipsWindow" ) );
		GameUtility.InitializeLocalTransform( _mainObject, skin );
		skin.GetComponent<UIAnchor>().container = windowSprite.gameObject;
		_titleLabel = skin.transform.Find( "Title" ).GetComponent<UILabel>();
		_textLabel = skin.transform.Find( "Text" ).GetComponent<UILabel>();

		if( _titleLabel != null )
		{
			_titleLabel.text = TitleText;
		}

		if( _textLabel != null )
		{
			_textLabel.text = MainText;
			if (ScreenManager.TipsNextEnable && autoRepositionText)
			{
				// Moves the body text 50 units down from its prefab position, but only when
				// ScreenManager.TipsNextEnable and autoRepositionText are both true.
				_textLabel.transform.localPosition = new Vector3 (_textLabel.transform.localPosition.x, _textLabel.transform.localPosition.y - 50, _textLabel.transform.localPosition.z);
			}
		}

		// サイズ・表示位置
		size = new Vector2( 540, 342 );
		if( !forceCenter )
		{
			// With the 342 height, this gives -450 + 171 = -279, which places the window low on
			// the screen; forceCenter sets the offset to 0 instead.
			yoffset = -450 + (size.y / 2);
		}
		else
		{
			yoffset = 0;
		}
		// デプス
		SetDepth( 100f );
	}

	protected override void CreateConfirmButton( float x, ButtonData data )
	{
		base.CreateConfirmButton (x, data);

		// Each created button starts grey, so callers must call SetButtonColor(true) to show the
		// buttons as active.
		SetButtonColor (false);
	}

	public void SetButtonColor(bool isActive)
	{
		if (buttonObjects == null) return;
		foreach (GameObject obj in buttonObjects)
		{
			if (obj != null)
			{
				// Tints every UIWidget under the button's parent, so sibling sprites and labels
				// change colour along with the button itself.
				UIWidget[] widgets = obj.transform.parent.GetComponentsInChildren<UIWidget>();
				if (widgets != null)
				{
					foreach (UIWidget w in widgets)
					{
						w.color = isActive ? Color.white : Color.gray;
					}
				}
			}
		}
	}

	protected override void PlayButtonSound( ButtonData data )
	{
		// The base sound is never called here, so buttons stay silent while TipsNextEnable is
		// false.
		if( ScreenManager.TipsNextEnable )
		{
			SoundManager.PlaySE( "Common", data.IsDecide ? "decision" : "back", false );
		}
	}
	#endregion
}
