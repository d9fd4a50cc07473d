/*
 * Builds the migration menu window from its prefab and wires its two choices. The create button
 * asks NativePlatformApi for a new migration token and, on success, closes this window and opens a
 * ConfirmWindowMigrationCreate showing that token. The setting button closes this window and opens
 * ConfirmWindowMigrationSetting. Both follow-up windows rebuild a fresh ConfirmWindowMigration
 * from their back button, passing on ParentGameObject and this window's back-button subscribers,
 * so the caller must set ParentGameObject before Open().
 */
using UnityEngine;

public class ConfirmWindowMigration : ConfirmWindow
{
	public event System.Action<ConfirmWindow> OnClickCreatePasscordButton = null;
	public event System.Action<ConfirmWindow> OnClickSettingPasscordButton = null;
	public event System.Action<ConfirmWindow> OnClickBackButton = null;

	/// <summary>
	/// Passed unchanged to CommonWindowBase.Create for each window spawned from here, and copied
	/// onto each rebuilt menu so the whole chain shares one parent.
	/// </summary>
	public GameObject ParentGameObject
	{
		set;
		get;
	}

	protected override void OnConfirmStart()
	{
		GameObject instance = Instantiate(Resources.Load("Shared/Prefabs/Window/ConfirmWindowMigration")) as GameObject;
		GameUtility.InitializeLocalTransform(_mainObject, instance);

		UIAnchor anchor = instance.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;

		windowSprite.spriteName = "common_option_bg";


		UchihimeButtonBase createButton = instance.transform.Find("CreateButton").GetComponent<UchihimeButtonBase>();
		// Create is offered only when NativePlatformManager reports no application creation is
		// needed; otherwise the button stays visible but greyed and unclickable.
		if (!TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.IsNeedApplicationCreate())
		{
			createButton.clickAction = () =>
			{
				ScreenManager.ShowConnecting();
				NativePlatformApi.MigrationCreate((dto) => 
				{
					// The success path only assigns endAction and then calls Close(); the token
					// window is created from endAction, not directly in this callback.
					endAction = () =>
					{
						ScreenManager.HideConnecting();

						var confirmWindowMigrationCreate = CommonWindowBase.Create<ConfirmWindowMigrationCreate>(ParentGameObject);
						confirmWindowMigrationCreate.Passcord = dto.migration.token;
						confirmWindowMigrationCreate.OnClickSendMailButton += (_migrationCreateWindow) => 
						{
							string subject = Localize.Get("MIGRATION_CREATE_MAIL_SUBJECT");
							// The token fills {0} of the localized mail template; the recipient
							// argument is left empty.
							string body = string.Format(Localize.Get("MIGRATION_CREATE_MAIL_TEXT"), dto.migration.token);
							AndExtension.SendMail(string.Empty, subject, body, null);
						};
						confirmWindowMigrationCreate.OnClickBackButton += (_migrationCreateWindow) => 
						{
							_migrationCreateWindow.endAction = () => 
							{
								var confirmWindow = CommonWindowBase.Create<ConfirmWindowMigration>(ParentGameObject);
								confirmWindow.ParentGameObject = ParentGameObject;
								// Copies this window's back-button subscribers as they stand at
								// this moment, so Back on the rebuilt menu leads where this one
								// did.
								confirmWindow.OnClickBackButton += this.OnClickBackButton;
								confirmWindow.Open();
							};
							_migrationCreateWindow.Close();

						};
						confirmWindowMigrationCreate.OnClickCloseButton += (_migrationCreateWindow) => 
						{ _migrationCreateWindow.Close(); };
						confirmWindowMigrationCreate.Open();
					};

					Close();
				}, (errorDto) => 
				{
					ScreenManager.HideConnecting();
					string message = string.Format("[NativePlatformApi.MigrationCreate.Error] code: {0}, message: {1}, detail: {2}", errorDto.code, errorDto.message, errorDto.detail);
					Debug.LogError(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);

					System.Action<string> showErrorWindow = (mainText) =>
					{
						var confirmWindow = CommonWindowBase.Create<ConfirmWindow>(ParentGameObject);
						confirmWindow.MainText = mainText;
						confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, (obj) => {obj.Close(); }, 0.00f);
						confirmWindow.Open();
					};

					// An expired API session first triggers ApplicationReset; the expiry text is
					// shown if the reset succeeds, and the reset's own error message if it fails.
					if (errorDto.code == "api.expired")
					{
						NativePlatformApi.ApplicationReset((_dto) => 
						{
							showErrorWindow(string.Format(Localize.Get("API_ERROR_WND_TITLE_NORMAL"), Localize.Get("MIGRATION_CREATE_EXPIRED")));
						}, (_errorDto) => 
						{
							showErrorWindow(string.Format(Localize.Get("API_ERROR_WND_TITLE"), _errorDto.message));
						});
					}
					else if (errorDto.code == "user.notFound")
					{
						showErrorWindow(string.Format(Localize.Get("API_ERROR_WND_TITLE_NORMAL"), Localize.Get("MIGRATION_CREATE_USER_NOT_FOUND")));
					}
					else
					{
						// Any other code shows the generic failure text, a blank line, then the
						// server message.
						showErrorWindow(string.Format("{0}\n\n{1}", Localize.Get("MIGRATION_CREATE_ERROR"), string.Format(Localize.Get("API_ERROR_WND_TITLE"), errorDto.message)));
					}
				});

				// Raised right after the request is issued, without waiting for either callback.
				if (OnClickCreatePasscordButton != null)
				{
					OnClickCreatePasscordButton(this);
				}
			};
		}
		else
		{
			// Passing true also reaches inactive child widgets, so every part of the button is
			// greyed; disabling the collider is what blocks clicks.
			foreach (var widget in createButton.GetComponentsInChildren<UIWidget>(true))
			{
				widget.color = Color.gray;
			}
			createButton.collider.enabled = false;
		}

		UchihimeButtonBase settingButton = instance.transform.Find("SettingButton").GetComponent<UchihimeButtonBase>();
		settingButton.clickAction = () =>
		{
			// Same pattern as create: the settings window is built from endAction, and Close()
			// runs after subscribers have been notified.
			endAction = () =>
			{
				var confirmWindow = CommonWindowBase.Create<ConfirmWindowMigrationSetting>(ParentGameObject);
				confirmWindow.ParentGameObject = ParentGameObject;
				confirmWindow.OnClickBackButton += (_migrationSettingWindow) =>
				{
					_migrationSettingWindow.endAction = () => 
					{
						var _confirmWindow = CommonWindowBase.Create<ConfirmWindowMigration>(ParentGameObject);
						_confirmWindow.ParentGameObject = ParentGameObject;
						_confirmWindow.OnClickBackButton += this.OnClickBackButton;
						_confirmWindow.Open();
					};
					_migrationSettingWindow.Close();
				};
				confirmWindow.Open();
			};

			if (OnClickSettingPasscordButton != null)
			{
				OnClickSettingPasscordButton(this);
			}

			Close();
		};

		// Back only raises OnClickBackButton; closing or navigating is left to subscribers.
		AddButtonData(ButtonData.ButtonType.BACK, ((window) =>
		{
			if (OnClickBackButton != null)
			{
				OnClickBackButton(this);
			}
		}), 0.02f);

		size = new Vector2(640, 960);
		yoffset = 0f;
	}
}
