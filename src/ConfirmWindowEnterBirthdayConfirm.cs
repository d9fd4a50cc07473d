/*
 * Shows a read-only summary of an entered year and month. OnConfirmStart writes Year and Month
 * into two labels and wires back and accept buttons to parameterless events, so handlers must keep
 * their own copy of the values.
 */
using System;
using UnityEngine;


public class ConfirmWindowEnterBirthdayConfirm : ConfirmWindow
{
	/// <summary>誕生日確認ウィンドウで決定ボタンが押された時に実行するイベント</summary>
	public event Action OnClickAcceptButton;

	/// <summary>誕生日確認ウィンドウでもどるボタンが押された時に実行するイベント</summary>
	public event Action OnClickBackButton;

	//-------------------------------------------------------------
	public string Year {
		get;
		set;
	}

	public string Month {
		get;
		set;
	}

	//-------------------------------------------------------------
	protected override void OnConfirmStart()
	{
		var mainObject = Instantiate(
			Resources.Load( "Shared/Prefabs/Window/ConfirmWindowEnterBirthdayConfirm" )
		) as GameObject;

		GameUtility.InitializeLocalTransform( _mainObject, mainObject );
		mainObject.GetComponent<UIAnchor>().container = windowSprite.gameObject;

		var year = mainObject.transform.Find( "Date/Year" ).GetComponent<UILabel>();
		var month = mainObject.transform.Find( "Date/Month" ).GetComponent<UILabel>();

		// Empty values keep the prefab's label text instead of blanking it. Year and Month are
		// read only here, so setting them after the window starts has no effect.
		if( !( string.IsNullOrEmpty( Year ) ) ) {
			year.text = Year;
		}
		if( !( string.IsNullOrEmpty( Month ) ) ) {
			month.text = Month;
		}

		AddButtonData(
			ButtonData.ButtonType.BACK,
			delegate(ConfirmWindow window) {
				if( OnClickBackButton != null ) {
					OnClickBackButton();
				}
			},
			0.05f
		);
		
		AddButtonData(
			ButtonData.ButtonType.ACCEPT,
			delegate(ConfirmWindow window) {
				if( OnClickAcceptButton != null ) {
					OnClickAcceptButton();
				}
			},
			0.05f
		);

		size = new Vector2(510f, 450f);
		yoffset = 0f;
	}
}
