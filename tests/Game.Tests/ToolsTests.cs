/*
 * Drives the test scenes and debug tools by name through the test host: each test either registers
 * a new player with StartAsNewUser before opening a scene, or opens a standalone scene directly.
 * It then scripts taps, sends and inputs through Do and Player.Program and checks labels, managers
 * and scene objects. Until and UntilScene poll a condition frame by frame, so each check after a
 * Do runs only once the scene or value has settled. TapUntilScene is the shared loop for scenes
 * that move on only through repeated taps on whichever button is showing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job 26: the test scenes and tools, opened by name as the editor or the debug menu opens them.
	/// The ones that use the server or the player's data open over the running game's managers (a registered player);
	/// the sandboxes and the small checks open on their own.
	/// </summary>
	public class ToolsTests : GameTestBase
	{
		/// <summary>Taps whichever of the buttons is on screen, frame by frame, until the scene is reached.</summary>
		static void TapUntilScene(string scene, params string[] buttons)
		{
			Until(() =>
			{
				// Every button found in this frame is tapped, not just the first, so a talk line
				// and a confirm dialog showing together are both cleared; buttons not on screen
				// are skipped rather than tapped.
				foreach (string b in buttons.Where(b => Player.Program.Find(b) != null)) Player.Program.Execute("tap " + b);
				// Also requiring that no scene change is under way keeps the loop from ending
				// while the target scene is named but still loading.
				return Application.loadedLevelName == scene && !GameManager.IsChangeScene();
			}, 120f, "scene " + scene);
		}

		[Fact]
		public void Quest_select_test_scene_starts_the_quest_typed_in()
		{
			StartAsNewUser();
			Start("TestQuestSelectScene");

			// the default area 1011 is not on the server: the error dialog, then the failure on the label
			Do("send TestQuestSelectScene OnClickQuest", "wait 2", "tap ConfirmWindowButton(Clone)", "wait 1");
			Assert.Equal("Fail!! - AreaNo.1011, StageNo.1", Label("_resultLabel"));

			// Area 1, stage 1 is on the server for a new player, so this request succeeds and the
			// tool moves on to the battle scene with that quest.
			Do("input _areaNumberInput 1", "input _stageNumberInput 1", "send TestQuestSelectScene OnClickQuest");
			Until(() => Label("_resultLabel") == "Success!! - AreaNo.1, StageNo.1");
			UntilScene("Game");
			// Confirms that the area typed in, not the default, reached the data manager.
			Assert.Equal(1, DataManager.GetQuestAreaId());
		}

		[Fact]
		public void Ota_scene_checks_removes_and_reloads_the_players_data()
		{
			StartAsNewUser();
			Start("OtaScene");
			Do("send OtaScene OnClickDataCheck");
			// The keychain label is built from the stored user id and game token, so matching it
			// against AccountManager shows the check reads the account the registration created.
			Assert.Equal("UserID - " + AccountManager.GetUserId() + "\ngameToken - " + AccountManager.GetGameToken(), Label("_keychainLabel"));
			Assert.NotEqual(0ul, AccountManager.GetUserId());
			Assert.StartsWith("Master Ver.", Label("_masterDataLabel"));

			// a registered player cannot register again
			Do("send OtaScene OnClickRegistNew", "send OtaScene OnClickRegistNew", "wait 1");
			// The label keeping its first text is how the refusal shows.
			Assert.Equal("1. Regist New", Label("_registNewLabel"));

			// removing asks first
			Do("send OtaScene OnClickRemoveMaster");
			Assert.Equal("Remove MasterData Sure?", Label("_removeMasterDataLabel"));
			// The second press carries out the removal that the first press asked about.
			Do("send OtaScene OnClickRemoveMaster", "send OtaScene OnClickDataCheck");
			Assert.Equal("MasterData None.", Label("_masterDataLabel"));
			// The wait gives the master data load time to finish before the version is read again.
			Do("send OtaScene OnClickMasterLoad", "wait 2", "send OtaScene OnClickDataCheck");
			Assert.StartsWith("Master Ver.", Label("_masterDataLabel"));

			// without the player's data the scene does not go on to the title
			Do("send OtaScene OnClickRemoveUser", "send OtaScene OnClickRemoveUser", "send OtaScene OnClickBaseButton", "wait 2");
			Assert.Null(DataManager.GetUserStatus());
			Assert.Equal("OtaScene", Application.loadedLevelName);
		}

		[Fact]
		public void Asset_test_scene_fetches_and_reloads_the_asset_list()
		{
			StartAsNewUser();
			Start("TestAssetScene");
			Dictionary<string, AssetObjectInfo> assets = AssetDataBaseManager.Instance.GetInfo().obj;
			// count holds the size of the list fetched at start, which each later reload must
			// reproduce.
			int count = assets.Count;
			Assert.True(count > 0);

			// Emptying the list first means the count afterwards can come only from the new fetch.
			assets.Clear();
			Do("send TestAssetScene OnClickAssetNew", "wait 2");
			Assert.Equal(count, AssetDataBaseManager.Instance.GetInfo().obj.Count);

			// the list fetched was saved: loading it again gives it back
			AssetDataBaseManager.Instance.GetInfo().obj.Clear();
			Do("send TestAssetScene OnClickLoadAsset");
			Assert.Equal(count, AssetDataBaseManager.Instance.GetInfo().obj.Count);

			Do("send TestAssetScene OnClickBaseButton");
			UntilScene("Title");
		}

		[Fact]
		public void Tutorial_test_scene_talks_through_to_the_debug_menu()
		{
			StartAsNewUser();
			Start("TutorialTestScene");
			// Waiting for a non-empty speak label means tapping starts only once there is a line
			// to advance.
			Until(() => Player.Program.Find("TextSpeakController") != null && Label("TextSpeakController/_speakLabel").Length > 0);
			TapUntilScene("DebugSelect", "TextSpeakController", "ConfirmWindowButton(Clone)");
		}

		[Fact]
		public void Window_check_scene_opens_every_dialog()
		{
			StartAsNewUser();
			Start("WindowCheckScene");
			// Two frames let the scene build its cells before they are counted.
			Do("frames 2");
			int cells = Object.FindObjectsOfType<WindowCheckCell>().Length;
			// Requiring at least 50 cells keeps the loop below from passing with nothing to open
			// if the list fails to build.
			Assert.True(cells >= 50, cells + " cells");
			for (int i = 0; i < cells; i++)
			{
				// Cells are addressed by index among the origCell clones, in the order the finder
				// reports them.
				Do("tap origCell(Clone)[" + i + "]", "wait 1");
				// A cell opens either a common window or a web view, so either one counts.
				Assert.True(Object.FindObjectOfType<CommonWindowBase>() != null || Object.FindObjectOfType<WebViewWindow>() != null, "no dialog from cell " + i);
				Until(() =>
				{
					// Confirm dialogs close by a tap and the web view through its close handler;
					// the loop repeats until neither kind is left, so a dialog that opens after
					// another one closes is also cleared.
					if (Player.Program.Find("ConfirmWindowButton(Clone)") != null) Do("tap ConfirmWindowButton(Clone)");
					if (Player.Program.Find("WebViewWindow(Clone)") != null) Do("send WebViewWindow(Clone) OnCloseButton");
					return Object.FindObjectOfType<CommonWindowBase>() == null && Object.FindObjectOfType<WebViewWindow>() == null;
				}, 10f, "the dialog of cell " + i + " to close");
			}
		}

		[Fact]
		public void Gacha_test_manager_plays_the_room_of_the_rarity_chosen()
		{
			// This scene needs no registered player.
			Start("GachaTestManager");
			Transform manager = Player.Program.Find("GachaTestManager").transform;
			// The newest room is the manager's last child, so Room reads whichever room the latest
			// command created.
			GameObject Room() => manager.GetChild(manager.childCount - 1).gameObject;
			// Count and rarity are set before the start command, and Money_SR shows the money room
			// while hiding the point room.
			Do("frames 2", "send GachaTestManager Count 11", "send GachaTestManager Money_SR", "frames 2");
			GameObject room = Room();
			Assert.True(room.transform.Find("_moneyRoom").gameObject.activeSelf);
			Assert.False(room.transform.Find("_pointRoom").gameObject.activeSelf);

			Do("send GachaTestManager GachaStart", "wait 2");
			// The light sprite's tint is the colour checked for the rarity chosen.
			Assert.Equal(new Color(1f, 0.5f, 1f, 1f), room.transform.Find("_lightSprite").GetComponent<UISprite>().color);

			// another room replaces it
			Do("send GachaTestManager Point", "frames 2");
			// Unity's overloaded equality makes a destroyed object compare equal to null, so this
			// shows the old room was destroyed rather than reused.
			Assert.True(room == null);
			Assert.True(Room().transform.Find("_pointRoom").gameObject.activeSelf);
		}

		[Fact]
		public void Jalvivia_scene_goes_back_through_the_boot_scene_to_the_title()
		{
			Start("JalviviaScene");
			Do("send JalviviaScene OnClickBaseButton");
			UntilScene("Title");
		}

		[Fact]
		public void Small_test_scenes_do_their_one_thing()
		{
			var logs = new List<string>();
			// The callback collects every log line while MathfTest starts and is removed straight
			// after, so later logs do not land in the list.
			Application.RegisterLogCallback((text, stack, type) => logs.Add(text));
			Start("MathfTest");
			Application.RegisterLogCallback(null);
			// Only the first three lines are compared, so any further output is ignored.
			Assert.Equal(new[] { "1", "2", "1" }, logs.Take(3));

			Start("StageTest");
			Animation anim = Player.Program.Find("StageTest").animation;
			Assert.True(anim.IsPlaying("default"));
			Assert.Equal(2, anim["scrolling"].layer);

			Start("TestTextureObject");
			Assert.NotNull(Object.FindObjectOfType<TestTextureObject>());
		}

		[Fact]
		public void Assets_check_tool_loads_the_list_then_a_bundle_by_name()
		{
			StartAsNewUser();
			Start("AssetsCheckManager");
			Until(() => Label("_form/_objectTypeLabel") == "BG");

			Do("tap _categoryNextButton");
			Assert.Equal("Monster", Label("_form/_objectTypeLabel"));
			Assert.Equal("mon_1", Label("_form/_input/label"));
			Do("tap _nextBtn");
			Until(() => Player.Program.Find("battleObjectContainer/mon_2") != null);
			Assert.Equal("[mon_2]:読み込み成功", Label("_logGo/Line"));

			Do("input _form/_input mon_9", "tap _loadBtn", "wait 1");
			Assert.Equal("[mon_9]:アセットが見つかりません", Label("_logGo/Line"));
			Assert.Null(Player.Program.Find("battleObjectContainer/mon_9"));
		}

		[Fact]
		public void Assets_check_tool_opened_before_the_players_data_is_loaded_loads_it_then_the_list()
		{
			StartAsNewUser();
			// Deleting the saved user data file and resetting the engine boots the game without
			// the player's data on disk. The tool is then opened after the title, and reaching the
			// BG label shows it loaded that data and then the asset list.
			File.Delete(GameDefine.USER_DATA_PATH);
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Start("AssetsCheckManager");
			Until(() => Label("_form/_objectTypeLabel") == "BG");
		}

		[Fact]
		public void Assets_check_tool_loads_a_map_not_in_the_bundles_as_the_default_one_and_plays_its_weather()
		{
			StartAsNewUser();
			Start("AssetsCheckManager");
			Until(() => Label("_form/_objectTypeLabel") == "BG");

			// map_2000 is not among the bundles, so the tool logs that it falls back to the
			// default asset and still places the map under its own name.
			Do("input _form/_input map_2000", "tap _loadBtn", "wait 1");
			Assert.Equal("[map_2000]:デフォルトアセットを読み込みます", Label("_logGo/Line"));
			Assert.NotNull(Player.Program.Find("bgContainer/map_2000"));
			// The high effect button switches the weather effect on, as its state label shows.
			Do("tap effectHighBtn");
			Assert.Equal("ON", Label("effectHighBtn/_stateLabel"));
		}

		[Fact]
		public void Debug_message_box_shows_only_while_the_overlay_is_switched_on()
		{
			Start("TestTextureObject");
			// With the overlay off, no box may be created.
			DebugManager.DrawDebugMessageBox("off");
			Do("frames 1");
			Assert.Null(Object.FindObjectOfType<DebugMessageWindow>());

			// as the inspector switches it on
			DebugManager.Instance.IsDrawDebugInfo = true;
			((DebugManager.DebugData)typeof(DebugManager).GetField("DebugStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(DebugManager.Instance)).MessageBox = true;
			for (int i = 0; i < 9; i++) DebugManager.DrawDebugMessageBox("box " + i);
			Do("frames 1");
			DebugMessageWindow[] boxes = Object.FindObjectsOfType<DebugMessageWindow>();
			// Nine requests give eight windows, which shows the number of boxes on screen is
			// capped at eight.
			Assert.Equal(8, boxes.Length);
			Assert.Equal("box 0", boxes[0].transform.Find("Label").GetComponent<UILabel>().text);
		}
	}
}
