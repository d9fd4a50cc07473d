/*
 * Builds a data-reset confirmation window. OnConfirmStart instantiates the prefab and anchors it
 * to the window sprite. It then registers a cancel button and a data-reset button that forward to
 * the two public events, and fixes the size at 540 by 640.
 */
using UnityEngine;
using System;

public class ConfirmWindowDataReset : ConfirmWindow
{
	//-------------------------------------------------------------
	/// <summary>OKボタンが押された時に実行するイベント</summary>
	public event System.Action OnClickOkButton;
	
	//-------------------------------------------------------------
	/// <summary>キャンセルボタンが押された時に実行するイベント</summary>
	public event System.Action OnClickCancelButton;

	//-------------------------------------------------------------
	protected override void OnConfirmStart()
	{
		GameObject mainObject = Instantiate( Resources.Load("Shared/Prefabs/Window/ConfirmWindowDataReset") ) as GameObject;
		GameUtility.InitializeLocalTransform( _mainObject, mainObject );

		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		AddButtonData(
			ButtonData.ButtonType.CANCEL,
			delegate(ConfirmWindow window) 
			{
				// With no subscriber, a press does nothing beyond what the base window does.
				if (OnClickCancelButton != null)
				{
					OnClickCancelButton();
				}
			},
			0.03f
		);
		
		
		// The reset button only raises OnClickOkButton; any actual reset is left to the
		// subscriber.
		AddButtonData(ButtonData.ButtonType.DATA_RESET, 
			delegate(ConfirmWindow window) 
			{
				if (OnClickOkButton != null)
				{
					OnClickOkButton();
				}
			},
			0.03f
		);

		size = new Vector2( 540f, 640f );
		yoffset = 0f;
	}
}
