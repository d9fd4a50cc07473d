/*
 * Shows a newly created migration Passcord with three actions (send by mail, back and close), each
 * of which only raises its event with this window, leaving mail, closing and navigation to
 * subscribers. Passcord must be set before Open() for the label to be filled.
 */
using UnityEngine;

public class ConfirmWindowMigrationCreate : ConfirmWindow
{
	public event System.Action<ConfirmWindow> OnClickSendMailButton = null;
	public event System.Action<ConfirmWindow> OnClickBackButton = null;
	public event System.Action<ConfirmWindow> OnClickCloseButton = null;

	public string Passcord
	{
		set;
		get;
	}

	protected override void OnConfirmStart()
	{
		GameObject instance = Instantiate(Resources.Load("Shared/Prefabs/Window/ConfirmWindowMigrationCreate")) as GameObject;
		GameUtility.InitializeLocalTransform(_mainObject, instance);
		
		UIAnchor anchor = instance.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;

		windowSprite.spriteName = "common_option_bg";


		// A null or empty Passcord leaves the prefab's label text unchanged.
		if (!string.IsNullOrEmpty(Passcord))
		{
			instance.transform.Find("Passcord").GetComponent<UILabel>().text = Passcord;
		}

		UchihimeButtonBase button = instance.transform.Find("SendMailButton").GetComponent<UchihimeButtonBase>();
		button.clickAction = () =>
		{
			if (OnClickSendMailButton != null)
			{
				OnClickSendMailButton(this);
			}
		};

		AddButtonData(ButtonData.ButtonType.BACK, ((window) =>
		{
			if (OnClickBackButton != null)
			{
				OnClickBackButton(this);
			}
		}), 0.03f);

		AddButtonData(ButtonData.ButtonType.CLOSE_GREEN, ((window) =>
		{
			if (OnClickCloseButton != null)
			{
				OnClickCloseButton(this);
			}
		}), 0.03f);

		size = new Vector2(640, 960);
		yoffset = 0f;
	}
}
