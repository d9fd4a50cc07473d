/*
 * Lets the user enter a migration code and apply it to this device. Accept starts
 * MigrationSettingCoroutine and raises OnClickAcceptButton with the typed value; the coroutine
 * first registers the device when NativePlatformManager requires it, stores the code, calls
 * MigrationSetting, and on success clears local data and returns to the title scene.
 * ParentGameObject must be set before Open() since every result window is created under it.
 */
using UnityEngine;
using System.Collections;

public class ConfirmWindowMigrationSetting : ConfirmWindow
{
	public event System.Action<ConfirmWindow> OnClickBackButton = null;
	public event System.Action<ConfirmWindow, string> OnClickAcceptButton = null;

	/// <summary>
	/// Set in OnConfirmStart and read both on accept and later inside the coroutine, so the code
	/// applied is whatever the field holds when the coroutine reaches that step.
	/// </summary>
	protected UIInput _input = null;

	public GameObject ParentGameObject
	{
		set;
		get;
	}

	protected override void OnConfirmStart()
	{
		GameObject instance = Instantiate(Resources.Load("Shared/Prefabs/Window/ConfirmWindowMigrationSetting")) as GameObject;
		GameUtility.InitializeLocalTransform(_mainObject, instance);
		
		UIAnchor anchor = instance.GetComponent<UIAnchor>();
		anchor.container = this.windowSprite.gameObject;

		windowSprite.spriteName = "common_option_bg";


		_input = instance.transform.Find("Input").GetComponent<UIInput>();

		AddButtonData(ButtonData.ButtonType.BACK, ((window) =>
		{
			if (OnClickBackButton != null)
			{
				OnClickBackButton(this);
			}
		}), 0.03f);

		AddButtonData(ButtonData.ButtonType.ACCEPT, ((window) =>
		{
			// Nothing here closes this window, so each press starts its own coroutine.
			StartCoroutine(MigrationSettingCoroutine());
			if (OnClickAcceptButton != null)
			{
				OnClickAcceptButton(this, _input.value);
			}
		}), 0.03f);

		size = new Vector2(640, 960);
		yoffset = 0f;
	}

	private IEnumerator MigrationSettingCoroutine()
	{
		ScreenManager.ShowConnecting();

		// Registration must complete before the migration request; its error callback hides the
		// connecting overlay and shows the message itself, so the yield break below leaves nothing
		// to clean up.
		if (TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.IsNeedDeviceRegister())
		{
			var deviceRegister = NativePlatformApi.DeviceRegister(
				(dto) =>
				{
				},
				(errorDto) =>
				{
					ScreenManager.HideConnecting();
					string message = string.Format("[NativePlatformApi.DeviceRegister.Error] code: {0}, message: {1}, detail: {2}", errorDto.code, errorDto.message, errorDto.detail);
					Debug.LogError(message);
					MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);

					ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(ParentGameObject);
					confirmWindow.MainText = errorDto.message;
					confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, (obj) => {obj.Close(); }, 0.00f);
					confirmWindow.Open();
				});

			yield return StartCoroutine(deviceRegister.WaitForCompletion());

			if (deviceRegister.error != null)
			{
				yield break;
			}
		}

		// The code is stored on NativePlatformManager before MigrationSetting is called.
		TalsaRa.MonoBehaviourSingleton<NativePlatformManager>.Instance.migration = _input.value;

		var migrationSetting = NativePlatformApi.MigrationSetting((dto) =>
		{
			ConfirmWindow confirmWindow = CommonWindowBase.Create<ConfirmWindow>(ParentGameObject);
			confirmWindow.MainText = Localize.Get("MIGRATION_SETTING_SUCCESS");
			confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_GREEN, (obj) => {obj.Close();}, 0.00f);
			// The success dialog's endAction removes all local data and changes to the Title
			// scene.
			confirmWindow.endAction = () =>
			{
				DataManager.RemoveAllData();
				GameManager.ChangeScene(GameManager.Scenes.Title, null, true, false, new GameManager.WaitFunction[0]);
			};
			confirmWindow.Open();
		},
		(errorDto) =>
		{
			string message = string.Format("[NativePlatformApi.MigrationSetting.Error] code: {0}, message: {1}, detail: {2}", errorDto.code, errorDto.message, errorDto.detail);
			Debug.LogError(message);
			MonoBehaviourSingleton<UchihimeLogger>.Instance.Log(message);

			System.Action <string> showErrorWindow = (mainText) =>
			{
				var confirmWindow = CommonWindowBase.Create<ConfirmWindow>(ParentGameObject);
				confirmWindow.MainText = mainText;
				confirmWindow.AddButtonData(ConfirmWindow.ButtonData.ButtonType.CLOSE_RED, (obj) => {obj.Close(); }, 0.00f);
				confirmWindow.Open();
			};

			// api.notFound gets the code-not-found text; every other code shows the generic
			// failure text plus the server message.
			if (errorDto.code == "api.notFound")
			{
				showErrorWindow(Localize.Get("MIGRATION_SETTING_CODE_NOT_FOUND"));
			}
			else
			{
				showErrorWindow(string.Format("{0}\n\n{1}", Localize.Get("MIGRATION_SETTING_ERROR"), string.Format(Localize.Get("API_ERROR_WND_TITLE"), errorDto.message)));
			}
		});

		yield return StartCoroutine(migrationSetting.WaitForCompletion());

		// The MigrationSetting error callback does not hide the overlay, so this line does it
		// after the request completes, for success and failure alike.
		ScreenManager.HideConnecting();
	}
}
