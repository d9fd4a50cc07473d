/*
 * Opens the options window from the home menu or from the title scene and checks that each setting
 * or action there lasts: volumes and toggles kept across a restart, data reset, device migration,
 * support mail, user policy and reload. Restarts go through EngineHost.Reset and Start, and the
 * test waits for the Title scene before sending the option button. The migration test points the
 * data folder at a second folder through an environment variable, to stand for another device.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 23: the options window (volumes, voice, image size, support mail, reload, device migration, user policy, data reset).</summary>
	public class OptionTests : GameTestBase
	{
		[Fact]
		public void Volumes_voice_and_image_size_set_in_the_options_are_kept_after_a_restart()
		{
			// ホームのメニューから開くと再読み込みはない
			StartAtHome();
			Do("send MenuDisplay OnOptionButton MenuDisplay", "wait 1");
			Assert.Null(Player.Program.Find("_reloadButton"));
			OptionWindowObject options = Object.FindObjectOfType<OptionWindowObject>();
			// The sliders are set by calling the window's handlers directly. The voice and
			// full-size image toggles are each sent once, which turns both off.
			options.OnBGMChange(0.25f);
			options.OnSEChange(0.5f);
			Do("send OptionWindow(Clone) OnChangeVoiceSetting", "send OptionWindow(Clone) OnChangeLoadFullSizeHimeImage", "send OptionWindow(Clone) OnBack", "wait 1");
			Assert.Null(Object.FindObjectOfType<OptionWindow>());

			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1");
			// After the restart, the BGM slider and the sound manager's SE volume must hold the
			// exact values set, and both toggles must show the off sprite.
			Assert.Equal(0.25f, Player.Program.Find("_bgmSlider").GetComponent<UISlider>().value);
			Assert.Equal(0.5f, SoundManager.Instance.GLOBAL_SE_VOLUME);
			Assert.Equal("option_OffButton", Player.Program.Find("sprite_changeLoadVoiceEnable").GetComponent<UISprite>().spriteName);
			Assert.Equal("option_OffButton", Player.Program.Find("sprite_changeLoadFullSizeHimeImage").GetComponent<UISprite>().spriteName);
			// Opened from the title, the window has the reload button, which it lacks when opened
			// from the home menu.
			Assert.NotNull(Player.Program.Find("_reloadButton"));
		}

		[Fact]
		public void Data_reset_forgets_the_account_and_the_next_start_registers_a_new_player()
		{
			StartAsNewUser();
			ulong oldUser = AccountManager.GetUserId();
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1");
			// やめると何も消さず、もう一度選べる
			Do("send OptionWindow(Clone) OnResetButton", "wait 1", "tap ConfirmWindowButton(Clone)[0]", "wait 1");
			Assert.Equal(oldUser, AccountManager.GetUserId());
			// Button [1] confirms the reset. After it the user id reads 0, and the new game that
			// follows registers a different id.
			Do("send OptionWindow(Clone) OnResetButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1", "tap ConfirmWindowButton(Clone)");
			UntilScene("Title");
			Assert.Equal(0UL, AccountManager.GetUserId());

			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap NewGameButton");
			UntilScene("Tutorial");
			Assert.NotEqual(oldUser, AccountManager.GetUserId());
		}

		[Fact]
		public void A_migration_code_made_in_the_options_moves_the_player_to_another_device()
		{
			StartAsNewUser();
			ulong player = AccountManager.GetUserId();
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1", "send OptionWindow(Clone) OnMigrationButton", "wait 1", "tap CreateButton", "wait 1");
			// The migration code is read from the label shown after CreateButton.
			string code = Player.Program.Find("Passcord").GetComponent<UILabel>().text;

			// 別の端末: 新規登録の代わりに引き継ぎコードを入れる
			Environment.SetEnvironmentVariable("UCHIHIME_DATA", Path.Combine(Application.persistentDataPath, "other-device"));
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			// On the second device the code is typed into the migration screen's input instead of
			// registering. Reaching the Tutorial with the same user id shows the account has
			// moved.
			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1",
				"tap MigrationButton", "wait 1", "tap SettingButton", "wait 1", "input Input " + code, "tap ConfirmWindowButton(Clone)[1]", "wait 1", "tap ConfirmWindowButton(Clone)[2]");
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			Until(() => Application.loadedLevelName == "Tutorial");
			Assert.Equal(player, AccountManager.GetUserId());
		}

		[Fact]
		public void Support_mail_user_policy_and_reload_from_the_options()
		{
			StartAsNewUser();
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1");
			// この端末ではメールを送れないと知らせ、閉じればもう一度選べる
			Do("send OptionWindow(Clone) OnOperatorButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1");
			// Choosing the operator option and then button [1] must show the can't-send message.
			// After it is closed, a second choice opens the mailer window.
			Assert.Equal(Localize.Get("SUPPORT_MAIL_CAN_NOT_SEND_MAIL_MSG"), Player.Program.Find("ConfirmWindowMain(Clone)/Text").GetComponent<UILabel>().text);
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "send OptionWindow(Clone) OnOperatorButton", "wait 1");
			Assert.NotNull(Object.FindObjectOfType<ConfirmWindowMailer>());
			Do("tap ConfirmWindowButton(Clone)[0]", "wait 1");

			Do("send OptionWindow(Clone) OnUserPolicyButton", "wait 1");
			Assert.Equal(GameDefine.USER_POLICY_PARROT_URL, Object.FindObjectOfType<WebViewWindow>().url);
			Do("send WebViewWindow(Clone) OnCloseButton", "wait 1");

			// 再読み込み: ユーザーを読み直してマスターを消し、次の起動で取り直す
			Do("send OptionWindow(Clone) OnReloadButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 2");
			// After the reload, both the saved master's quest areas and the master held in memory
			// are null, and the next start must fetch them again.
			Assert.Null(SaveDataManager.Instance.MasterLoad().questArea);
			Assert.Null(DataManager.GetMasterData());
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			UntilScene("Tutorial");
			Assert.NotNull(SaveDataManager.Instance.MasterLoad().questArea);
		}
	}
}
