/*
 * Builds a confirmation window that offers a cancel button, a mailer button and a privacy policy
 * link. Call SetUp to give the callbacks for the two buttons. Each button stores its callback in
 * endAction and then closes the window.
 */
using System;
using UnityEngine;

public class ConfirmWindowMailer : ConfirmWindow
{
	/// <summary>
	/// Both callbacks may stay null. The button handlers check for null, so calling SetUp is
	/// optional.
	/// </summary>
	System.Action _toMailer = null;
	System.Action _toCancel = null;

	/// <summary>
	/// Raises the confirm start event.
	/// </summary>
	protected override void OnConfirmStart()
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("Shared/Prefabs/ConfirmWindowMailer"));
		GameUtility.InitializeLocalTransform(_mainObject, instance);
		
		UIAnchor anchor = instance.GetComponent<UIAnchor>();
		anchor.container = windowSprite.gameObject;

		UIButtonMessage button = instance.transform.Find ("Privacy").GetComponent<UIButtonMessage>();
		button.target = this.gameObject;
		// UIButtonMessage calls the method by this name, so renaming OnPrivacy breaks the link.
		button.functionName = "OnPrivacy";

		//-- ボタンデータ
		AddButtonData(ButtonData.ButtonType.CANCEL, (obj) =>
		              {
			// The callback is stored in endAction rather than run at once, and it is read only
			// when endAction runs, so a SetUp call made before then still takes effect.
			endAction = () =>
			{
				if (_toCancel != null)
				{
					_toCancel();
				}
			};
			
			obj.Close();
		}, 0.0f );

		AddButtonData(ButtonData.ButtonType.MAILER, (obj) =>
		              {
			endAction = () =>
			{
				if (_toMailer != null)
				{
					_toMailer();
				}
			};
			
			obj.Close();
		}, 0.0f );

		size = new Vector2(540, 386);
		yoffset = 0.0f;
	}

	/// <summary>
	/// プライバシーポリシー
	/// </summary>
	private void OnPrivacy()
	{
		// Opens the privacy policy page in a web view under the topmost UI root.
		var obj = WebViewWindow.Create(GameUtility.GetTopUIRootObject(), GameDefine.PRIVACY_POLICY_URL, Localize.Get("web_view_title_privacy_policy"));
		obj.Open();
	}

	/// <summary>
	/// アドレス帳連携
	/// </summary>
	/// <param name="toMailer">設定ページへ</param>
	/// <param name="toCancel">キャンセル</param>
	public void SetUp(System.Action toMailer, System.Action toCancel)
	{
		_toMailer = toMailer;
		_toCancel = toCancel;
	}
}
