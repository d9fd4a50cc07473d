/*
 * Drives the game from its boot scene with the Player's taps, sends and waits, and checks the
 * results on the game's managers and on-screen windows. Each test gets a fresh engine and its own
 * save folder from GameTestBase, and the Server flags are static. Within one test,
 * EngineHost.Reset followed by Start boots the same player again from that player's save, which
 * stands for a restart of the app. Tests that need a registered player first go through
 * StartAsNewUser or StartAtHome.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 1-4: boot, title, preparation and download, from the boot scene as a player starts the game.</summary>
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
			// IsType checks the exact runtime type, so the first CommonWindowBase found must be a
			// plain ConfirmWindow and not a subclass.
			Assert.IsType<ConfirmWindow>(Object.FindObjectOfType<CommonWindowBase>());
			// Index 1 is the agreeing button here: after it, the local save records the agreement
			// and no device registration is pending.
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1");
			Assert.True(DataManager.GetLocalUserData().DidAgreeUserPolicy);
			Assert.False(NativePlatformManager.Instance.IsNeedDeviceRegister());

			// Ameba の引き継ぎはサインインできずに登録の選択へ戻る
			Do("tap LanrorioButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1");
			Do("tap NewGameButton");
			UntilScene("Tutorial");
			// Registration gives a non-zero user id, the starting 5000 money, six quest areas in
			// the master data and the tutorial's opening state.
			Assert.NotEqual(0UL, AccountManager.GetUserId());
			Assert.Equal(5000, DataManager.GetGameMoney());
			Assert.Equal(6, DataManager.GetMasterData().questArea.Count);
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_OP, TutorialManager.GetTutorialState());
		}

		[Fact]
		public void A_player_past_the_tutorial_downloads_the_changed_data_once_on_the_way_home()
		{
			StartAsNewUser();
			EngineHost.Reset();
			// Set after the reset and before the next boot, so that boot takes the
			// tutorial-complete path through the Download scene rather than to the tutorial.
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_COMP);
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			UntilScene("Download");
			// 件数の進み具合とダウンロード中のTipsを出す
			Until(() => Player.Program.Find("TipsWindow(Clone)") != null && Label("_nowCountLabel") == Label("_targetCountLabel"));
			// The target count is not "0", so something was actually downloaded before the counts
			// matched.
			Assert.NotEqual("0", Label("_targetCountLabel"));
			UntilScene("MainMenu");
			Assert.False(AssetDataBaseManager.UpdateNeedAssetNameList());
			Assert.False(ImageResourceManager.Instance.NeedImageDownload());

			// 次の起動ではダウンロードせずにホームへ
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			// Waits until the scene is past both Title and BasePreparation; the assert then fails
			// if a Download scene came next instead of MainMenu.
			Until(() => Application.loadedLevelName != "Title" && Application.loadedLevelName != "BasePreparation");
			Assert.Equal("MainMenu", Application.loadedLevelName);
		}

		[Fact]
		public void The_title_opens_the_recommended_games_page_for_a_registered_player()
		{
			Start();
			UntilScene("Title");
			Do("wait 2", "tap _recommendGameBtn", "wait 1");
			// With a fresh save and no registered player, the button opens no web view.
			Assert.Null(Object.FindObjectOfType<WebViewWindow>());

			EngineHost.Reset();
			StartAsNewUser();
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "tap _recommendGameBtn", "wait 1");
			// The page's URL carries the registered user id as its auid parameter.
			Assert.Contains("auid=" + AccountManager.GetUserId(), Object.FindObjectOfType<WebViewWindow>().url);
			Do("send WebViewWindow(Clone) OnCloseButton", "wait 1");
			Assert.Null(Object.FindObjectOfType<WebViewWindow>());
		}

		[Fact]
		public void Maintenance_shows_its_window_retries_and_goes_back_to_the_title()
		{
			// Dispose sets this static flag back to false, so later tests are not in maintenance.
			Server.Maintenance = true;
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart", "wait 3", "tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 1", "tap NewGameButton", "wait 3");
			// 開く演出(HOTween)が終わって等倍で表示される
			MaintenanceWindow window = Object.FindObjectOfType<MaintenanceWindow>();
			Assert.Equal(Vector3.one, window.transform.localScale);

			// 再接続してもメンテナンス中ならもう一度出る
			Do("send MaintenanceWindow(Clone) OnConnectButton", "wait 3");
			// Unity's overloaded == reports a destroyed object as null: the first window is gone
			// and a new one is open.
			Assert.True(window == null);
			Assert.NotNull(Object.FindObjectOfType<MaintenanceWindow>());

			Do("send MaintenanceWindow(Clone) OnTitleButton");
			UntilScene("Title");
			Assert.Equal(0UL, AccountManager.GetUserId());
		}

		[Fact]
		public void A_quest_cut_off_by_a_restart_is_resumed_or_given_up_from_the_boot_scene()
		{
			StartAtHome();
			bool started = false;
			// The error callback is empty, so a failed start shows only as Until timing out.
			UchihimeGameService.Instance.QuestStart(11, 1, () => started = true, e => { });
			Until(() => started);

			// 落ちたアプリを起動し直すと再開を確認され、はいでステージのストーリーからバトルへ(読み込みを待ってから表示)
			EngineHost.Reset();
			Start();
			Until(() => Object.FindObjectOfType<ConfirmWindow>() != null);
			Do("wait 1", "tap ConfirmWindowButton(Clone)[1]");
			UntilScene("Novel");
			Do("wait 1", "send MainSystem OnSkip");
			UntilTips();
			UntilScene("Game");
			Assert.True(GameBattleObjectContainer.IsLoaded);
			Do("wait 1");
			Assert.NotNull(Object.FindObjectOfType<GameSequenceNormal>());
			// The resumed battle is in area 11, the first argument given to QuestStart.
			Assert.Equal(11, DataManager.GetQuestAreaId());

			// もう一度起動し直して再開をやめると、中断データを消してタイトルへ
			EngineHost.Reset();
			Start();
			Until(() => Object.FindObjectOfType<ConfirmWindow>() != null);
			// Index 0 declines the resume and index 1 confirms it; afterwards ContinueLoad finds
			// no resume data.
			Do("wait 1", "tap ConfirmWindowButton(Clone)[0]", "wait 1", "tap ConfirmWindowButton(Clone)[1]");
			UntilScene("Title");
			Assert.Null(SaveDataManager.Instance.ContinueLoad());
		}

		[Fact]
		public void A_won_quest_whose_result_was_left_unseen_shows_it_after_a_restart()
		{
			StartAtHome();
			bool ended = false;
			// QuestEnd runs inside QuestStart's success callback, so the clear is only sent after
			// the start succeeded.
			UchihimeGameService.Instance.QuestStart(11, 2, () => UchihimeGameService.Instance.QuestEnd(GameDefine.QuestResult.GAME_CLEAR, () => ended = true, e => { }), e => { });
			Until(() => ended);
			// 結果を見ている間にアプリが裏へ回り、そのまま落ちた
			EngineHost.ApplicationPause(true);

			EngineHost.Reset();
			Start();
			Until(() => Object.FindObjectOfType<ConfirmWindow>() != null);
			Do("wait 1", "tap ConfirmWindowButton(Clone)[1]");
			UntilScene("MainMenu");
			// After the relaunch's confirmation, the home scene opens on the result it had not yet
			// shown.
			Until(() => Object.FindObjectOfType<HomeSceneManager>().currentState == HomeSceneManager.DisplayState.RESULT);
		}
	}
}
