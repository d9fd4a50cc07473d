/*
 * Shows the registration choice from a prefab. Each of its three buttons raises the matching event
 * and does nothing if none is subscribed.
 */
using UnityEngine;

public class ConfirmWindowUserRegistration : ConfirmWindow
{
	public event System.Action OnClickNewGameButton;
	public event System.Action OnClickLanrorioButton;
	public event System.Action OnClickMigrationButton;

	protected override void OnConfirmStart()
	{
		var resource = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Shared/Prefabs/Window/ConfirmWindowUserRegistration"))) as GameObject;
		GameUtility.InitializeLocalTransform(_mainObject, resource);
		var anchor = resource.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;
		// The base window sprite is hidden so only the prefab's own graphics show.
		windowSprite.enabled = false;

		var newGameButton = resource.transform.Find("NewGameButton").GetComponent<UchihimeButtonBase>();
		newGameButton.clickAction = () =>
		{
			if (OnClickNewGameButton != null) OnClickNewGameButton();
		};

		var lanrorioButton = resource.transform.Find("LanrorioButton").GetComponent<UchihimeButtonBase>();
		lanrorioButton.clickAction = () =>
		{
			if (OnClickLanrorioButton != null) OnClickLanrorioButton();
		};

		var migrationButton = resource.transform.Find("MigrationButton").GetComponent<UchihimeButtonBase>();
		migrationButton.clickAction = () =>
		{
			if (OnClickMigrationButton != null) OnClickMigrationButton();
		};

		size = new Vector2(540, 630);
		yoffset = 0.0f;
	}
}
