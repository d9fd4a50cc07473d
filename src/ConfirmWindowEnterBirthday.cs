/*
 * Shows a year-and-month entry form. OnConfirmStart loads the prefab, seeds its two UIInput fields
 * from DefaultYear and DefaultMonth, and wires back and accept buttons to the events. The defaults
 * are read only here, so they must be set before the window starts.
 */
using System;
using UnityEngine;

public class ConfirmWindowEnterBirthday : ConfirmWindow
{
	/// <summary>
	/// <see cref="ConfirmWindowEnterBirthday.OnClickAcceptButton"/>イベントを作成するデリゲート.
	/// 入力された誕生日を引数とする.
	/// </summary>
	/// <param name="year">入力された誕生日の年.</param>
	/// <param name="month">入力された誕生日の月.</param>
	public delegate void AcceptButtonClickDelegate( string year, string month );

	/// <summary>誕生日入力ウィンドウで決定ボタンが押された時に実行するイベント</summary>
	public event AcceptButtonClickDelegate OnClickAcceptButton;

	/// <summary>誕生日入力ウィンドウでもどるボタンが押された時に実行するイベント</summary>
	public event Action OnClickBackButton;

	//-------------------------------------------------------------
	public string DefaultYear {
		get;
		set;
	}

	public string DefaultMonth {
		get;
		set;
	}

	//-------------------------------------------------------------
	protected override void OnConfirmStart()
	{
		var mainObject = Instantiate(
			Resources.Load( "Shared/Prefabs/Window/ConfirmWindowEnterBirthday" )
		) as GameObject;

		GameUtility.InitializeLocalTransform( _mainObject, mainObject );
		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		var inputYear = mainObject.transform.Find( "Inputs/InputYear" ).GetComponent<UIInput>();
		var inputMonth = mainObject.transform.Find( "Inputs/InputMonth" ).GetComponent<UIInput>();

		// A null or empty default leaves whatever text the prefab's input already holds.
		if( !( string.IsNullOrEmpty( DefaultYear ) ) ) {
			inputYear.value = DefaultYear;
		}
		if( !( string.IsNullOrEmpty( DefaultMonth ) ) ) {
			inputMonth.value = DefaultMonth;
		}

		AddButtonData( ButtonData.ButtonType.BACK, delegate( ConfirmWindow window ) {
			if( OnClickBackButton != null ) {
				OnClickBackButton();
			}
		}, 0.05f);

		AddButtonData( ButtonData.ButtonType.ACCEPT, delegate( ConfirmWindow window ) {
			if( OnClickAcceptButton != null ) {
				// The inputs are read when the button is pressed, so edits made after opening
				// reach the handler. Values are passed as raw strings with no range check, so a
				// month typed as "13" arrives unchanged.
				OnClickAcceptButton( inputYear.value, inputMonth.value );
			}
		}, 0.05f );

		size = new Vector2( 510f, 450f );
		yoffset = 0f;
	}

}
