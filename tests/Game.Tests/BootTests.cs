using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 1-5: boot, title, preparation, download and tutorial, from the boot scene as a player starts the game.</summary>
	public class BootTests : GameTestBase
	{
		[Fact]
		public void A_new_player_agrees_to_the_policy_registers_and_starts_the_tutorial()
		{
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1");
			// 同意しないと規約変更の案内に戻る
			Do("tap ConfirmWindowButton(Clone)[0]", "wait 1");
			Assert.NotNull(Object.FindObjectOfType<ConfirmWindow>());
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1");
			Assert.True(DataManager.GetLocalUserData().DidAgreeUserPolicy);
			Assert.False(NativePlatformManager.Instance.IsNeedDeviceRegister());

			Do("tap NewGameButton");
			UntilScene("Tutorial");
			Assert.NotEqual(0UL, AccountManager.GetUserId());
			Assert.Equal(5000, DataManager.GetGameMoney());
			Assert.Equal(6, DataManager.GetMasterData().questArea.Count);
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_OP, TutorialManager.GetTutorialState());
		}

		[Fact]
		public void A_player_past_the_tutorial_comes_back_to_the_home_screen()
		{
			StartAtHome();
			Assert.NotNull(Object.FindObjectOfType<HomeSceneManager>());
		}

		[Fact]
		public void Maintenance_shows_its_window_retries_and_goes_back_to_the_title()
		{
			Server.Maintenance = true;
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1", "tap NewGameButton", "wait 3");
			// 開く演出(HOTween)が終わって等倍で表示される
			MaintenanceWindow window = Object.FindObjectOfType<MaintenanceWindow>();
			Assert.Equal(Vector3.one, window.transform.localScale);

			// 再接続してもメンテナンス中ならもう一度出る
			Do("send MaintenanceWindow(Clone) OnConnectButton", "wait 3");
			Assert.True(window == null);
			Assert.NotNull(Object.FindObjectOfType<MaintenanceWindow>());

			Do("send MaintenanceWindow(Clone) OnTitleButton");
			UntilScene("Title");
			Assert.Equal(0UL, AccountManager.GetUserId());
		}
	}
}
