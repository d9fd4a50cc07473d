/*
 * Shows a single text-entry window whose only button, accept, hands the typed string to
 * OnClickOkButton. A non-empty DefaultName pre-fills the field.
 */
using System;
using UnityEngine;


public class ConfirmWindowEnterName : ConfirmWindow
{
	//-------------------------------------------------------------
	/// <summary>OKボタンが押された時に実行するイベント</summary>
	public event Action<string> OnClickOkButton;

	//-------------------------------------------------------------
	public string DefaultName { get; set;}	//!< 初期入力名.

	//-------------------------------------------------------------
	protected override void OnConfirmStart()
	{
		var mainObject = Instantiate(
				Resources.Load( "Shared/Prefabs/Window/ConfirmWindowEnterName" )
				) as GameObject;

		GameUtility.InitializeLocalTransform( _mainObject, mainObject );
		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		UIInput input = mainObject.transform.Find("Input").GetComponent<UIInput>();
		if (!string.IsNullOrEmpty(DefaultName))
		{
			input.value = DefaultName;
		}
		AddButtonData(ButtonData.ButtonType.ACCEPT, delegate(ConfirmWindow window) {
			if (OnClickOkButton != null) {
				// input.value is read at press time, so the handler receives the current text,
				// which may be empty.
				OnClickOkButton(input.value);
			}
		}, 0.0f);
		size = new Vector2( 510f, 300f );
		yoffset = 300f;
	}


}
