/*
 * Shows the user policy dialog from a prefab, with a button that opens the policy in a web view on
 * the top UI root. Agree and not-agree buttons only raise events and do not close the window, so
 * subscribers decide what follows.
 */
using UnityEngine;

public class ConfirmWindowUserPolicy : ConfirmWindow
{
	public event System.Action OnClickAgreeButton;
	public event System.Action OnClickNotAgreeButton;
	
	protected override void OnConfirmStart ()
	{
		var resource = (UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Shared/Prefabs/Window/ConfirmWindowUserPolicy"))) as GameObject;
		GameUtility.InitializeLocalTransform(_mainObject, resource);
		var anchor = resource.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;

		var userPolicyButton = resource.transform.Find("UserPolicyButton").GetComponent<UchihimeButtonBase>();
		userPolicyButton.clickAction = () =>
		{
			var window = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.USER_POLICY_PARROT_URL, Localize.Get("web_view_title_user_policy"));
			window.Open();
		};

		AddButtonData(ConfirmWindow.ButtonData.ButtonType.NOT_AGREE,
		              new System.Action<ConfirmWindow>((ConfirmWindow window) =>
		                                               {
			if (OnClickNotAgreeButton != null) OnClickNotAgreeButton();
		}));

		AddButtonData(ConfirmWindow.ButtonData.ButtonType.AGREE,
		              new System.Action<ConfirmWindow>((ConfirmWindow window) =>
		                                               {
			if (OnClickAgreeButton != null) OnClickAgreeButton();
		}));

		// The fixed size and zero yoffset are set at the end of OnConfirmStart, after the buttons
		// are added.
		size = new Vector2(540, 630);
		yoffset = 0.0f;
	}
}
