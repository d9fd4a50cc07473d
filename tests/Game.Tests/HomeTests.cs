/*
 * Plays the home screen's features as a player would, through scripted taps, sends and text input
 * on named objects. It checks both the user data and the labels, badges and windows that show it.
 * Each test starts at my page, or at home for the daily check, and moves between screens by
 * waiting for a display state before the next step. Dispose turns the server's campaign flag off
 * after every test, so the one test that switches it on does not carry it into the others.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 6 (home), 7 (menu), 16 (friends), 20 (missions), 21 (present box and serial code), 24 (SNS) from the home screen.</summary>
	public class HomeTests : GameTestBase
	{
		public override void Dispose()
		{
			Server.Campaign = false;
			base.Dispose();
		}

		[Fact]
		public void The_daily_check_gives_the_login_bonus_then_my_page_and_the_footer_tabs_switch_screens()
		{
			StartAtHome();
			// Waits up to 10 seconds for the bonus window. A login count of 1 and IsDailyCheck
			// returning false show that the day's check has already been taken by the time the
			// window appears.
			Until(() => Player.Program.Find("ConfirmWindowIconTop(Clone)") != null, 10f, "today's login bonus");
			Assert.Equal("1", Label("LoginBonusDisplay(Clone)/_loginCountLabel"));
			Assert.False(DataManager.IsDailyCheck());
			// Closing the icon window and then the bonus display leads to my page.
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "send LoginBonusDisplay(Clone) OnConfirmButton");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);

			// the first day's gift (1000 game money) is in the header, the deck's princess in the room
			Assert.Equal(6000, DataManager.GetUserBaseStatus().gameMoney);
			// Worked through: 6000 less the 1000 gift leaves 5000 before the bonus, and the header
			// shows the total with a thousands separator as 6,000.
			Assert.Equal("6,000", Label("HomeHeaderGroup/_status/_gameMoneyLabel"));
			Assert.Equal("mypage_top_title", Label("HomeHeaderGroup/_status/_titleLabel"));
			Assert.NotNull(Player.Program.Find("MyPageTopDisplay/_roomHimeGroup/_roomHime/PrincessFull(Clone)"));

			// A round trip through the quest tab and back checks that the footer tabs switch the
			// display both ways.
			Do("tap HomeFooterGroup/_footerTab/Quest/Base");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			Do("tap HomeFooterGroup/_footerTab/Home/Base");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);

			// once the missions are known, a cleared one waiting for its reward puts a badge on the header's mission button
			Do("tap missionBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_MISSIONS);
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			// The badge shows ! rather than a count.
			Assert.Equal("!", Label("HomeHeaderGroup/missionBtn/CommonBadge(Clone)/_label"));
		}

		[Fact]
		public void The_present_button_s_badge_counts_the_unread_presents_until_the_box_is_opened()
		{
			StartAtMyPage();
			// The badge counts two unread presents at the start. After the box is opened, the
			// badge object itself must be gone, not just set to zero.
			Assert.Equal("2", Label("_postBtn/CommonBadge(Clone)/_label"));
			Do("tap _postBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_POST);
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			Assert.Null(Player.Program.Find("_postBtn/CommonBadge(Clone)"));
		}

		[Fact]
		public void The_menu_shows_the_moon_fragments_renames_the_player_and_goes_back_to_the_title()
		{
			StartAtMyPage();
			Do("tap _rightTopBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_TOP);

			// Menu button [5] opens the moon fragment window, whose held count must match the
			// stored moon pieces.
			Do("tap MenuDisplay/CommonMenuButton(Clone)[5]", "wait 1");
			Assert.Equal(DataManager.GetMoonPiece().ToString(), Label("MoonFragmentInfoWindow(Clone)/_label_userHoldCount"));
			Do("send MoonFragmentInfoWindow(Clone) OnClose", "wait 1");

			Do("tap MenuDisplay/CommonMenuButton(Clone)[1]");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME);
			// The name field takes Japanese text, and button [0] saves the rename; after a second
			// the user data already holds the new name.
			Do("input FirendSearchAndChangeNameDisplay/input_Name ひめぎみ", "tap FirendSearchAndChangeNameDisplay/_buttonPrefab(Clone)[0]", "wait 1");
			Assert.Equal("ひめぎみ", DataManager.GetUserStatus().name);
			Do("tap FirendSearchAndChangeNameDisplay/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_TOP);

			// Menu button [7] leads back to the Title scene.
			Do("tap MenuDisplay/CommonMenuButton(Clone)[7]");
			UntilScene("Title");
		}

		[Fact]
		public void A_player_found_by_id_and_followed_shows_as_followed_and_is_in_the_follow_list()
		{
			StartAtMyPage();
			Do("tap _friendBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP);
			Do("tap FriendTopDisplay/CommonMenuButton(Clone)[0]");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME);
			// Searching by the open id 10000001 leads to the result list. The found player's name
			// is kept to be matched in the follow list later.
			Do("input FirendSearchAndChangeNameDisplay/input_FriendOpenID 10000001", "tap FirendSearchAndChangeNameDisplay/_buttonPrefab(Clone)[1]");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_RESULT);
			string name = Label("FriendSearchResultDisplay/cellParent/_followCellPrefab(Clone)/_userNameLabel");

			// The follow is sent to the detail window opened over the scene manager. Its nested
			// confirm window is closed before the relation sprite is read.
			Do("tap FriendSearchResultDisplay/cellParent/_followCellPrefab(Clone)", "wait 1", "send HomeSceneManager/CommonWindowBase(Clone) OnFollow", "wait 1",
				"tap HomeSceneManager/CommonWindowBase(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "wait 1");
			// the detail window shows the new relation
			Assert.Equal("friend_plate_relation_follow", Player.Program.Find("SpriteFriendRelation").GetComponent<UISprite>().spriteName);
			Do("send HomeSceneManager/CommonWindowBase(Clone) OnClose", "wait 1", "send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_SEARCH_AND_CHANGENAME);
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_TOP);
			// Two backs return to the friend top, where button [1] opens the follow list. The list
			// may fill late, so its first cell is polled for up to 5 seconds.
			Do("tap FriendTopDisplay/FriendMenuButton(Clone)[1]");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_FRIEND_FOLLOW);
			Until(() => Player.Program.Find("FriendDisplay/CommonListDragArea(Clone)/_dragObject/cellPrefab(Clone)") != null, 5f, "the follow list");
			Assert.Equal(name, Label("FriendDisplay/CommonListDragArea(Clone)/_dragObject/cellPrefab(Clone)/_userNameLabel"));
			// a tap on the cell's princess icon opens the player's detail, as a tap on the cell does
			Do("tap FriendDisplay/CommonListDragArea(Clone)/_dragObject/cellPrefab(Clone)/PrincessIcon(Clone)", "wait 1");
			Assert.NotNull(UnityEngine.Object.FindObjectOfType<ConfirmWindowFriendDetail>());
		}

		[Fact]
		public void The_mission_list_is_the_server_s_open_missions_in_order_and_a_cleared_one_gives_its_reward()
		{
			StartAtMyPage();
			Do("tap missionBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_MISSIONS);
			// special, daily, then normal missions by display order; the one waiting for another (preId) is not shown
			string[] titles = Enumerable.Range(0, 6).Select(i => Label("MissionRealCell" + i + "/msgLabel")).ToArray();
			Assert.Equal(new[] { "ログインボーナス", "今日のクエスト", "クエストを1回クリア", "姫のレベルを上げる", "レベル3になる", "はじめてのログイン" }, titles);
			// 1 / 6 counts the cleared missions against those shown.
			Assert.Equal("1 / 6", Label("MissionDisplay/missionClearedInfo"));

			// Cell 5, the last one, is the cleared mission, and receiving its reward marks mission
			// 5 as RECEIVED in the data.
			Do("tap MissionRealCell5", "wait 1");
			Assert.Equal("はじめてのログイン", Label("ConfirmWindowMissionDetail(Clone)/Title"));
			Do("send HomeSceneManager/CommonWindowBase(Clone) OnReceive", "wait 1");
			Assert.Equal(GameDefine.MissionHistoryStatusType.RECEIVED, DataManager.GetMissionStatus(5));
			Do("tap HomeSceneManager/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "wait 1");
			// Worked through: once the reward is taken, the cleared count falls from 1 to 0 and
			// the shown total from 6 to 5. With nothing cleared left, the header badge is gone.
			Assert.Equal("0 / 5", Label("MissionDisplay/missionClearedInfo"));
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			Assert.Null(Player.Program.Find("HomeHeaderGroup/missionBtn/CommonBadge(Clone)"));
			Do("tap missionBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_MISSIONS);

			// a mission not cleared yet leads to its screen
			Do("tap MissionRealCell2", "wait 1", "send HomeSceneManager/CommonWindowBase(Clone) OnChanllenge");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
		}

		[Fact]
		public void A_mission_counts_once_so_only_the_first_won_quest_s_result_shows_it_cleared()
		{
			StartAtMyPage();
			// two quests on stage 1-1 reported won as the battle ends them, then the home scene the battle goes back to, its result to the missions
			foreach (string[] cleared in new[] { new[] { "クエストを1回クリア" }, new string[0] })
			{
				bool won = false;
				// QuestEnd with GAME_CLEAR is called from QuestStart's success callback for stage
				// 1-1, and won is set only in QuestEnd's success callback. Errors are ignored, so
				// a failed call shows up as the 5 second wait running out.
				UchihimeGameService.Instance.QuestStart(1, 1, () => UchihimeGameService.Instance.QuestEnd(GameDefine.QuestResult.GAME_CLEAR, () => won = true, e => { }), e => { });
				Until(() => won, 5f, "a quest");
				// Loading MainMenu brings back the home scene on its result display. Past the
				// score, ThroughRewards gives the titles compared for this pass.
				Do("scene MainMenu");
				UntilDisplay(HomeSceneManager.DisplayState.RESULT);
				Until(() => Player.Program.Find("_crownScoreGroup(Clone)/nextBtn") != null, 10f, "the score");
				Do("send _crownScoreGroup(Clone) OnGoNext", "wait 3");
				Assert.Equal(cleared, ThroughRewards());
			}
		}

		[Fact]
		public void A_serial_code_puts_its_gift_in_the_present_box_and_receiving_a_present_pays_it()
		{
			StartAtMyPage();
			Do("tap _rightTopBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_TOP);
			Do("tap MenuDisplay/CommonMenuButton(Clone)[3]");
			UntilDisplay(HomeSceneManager.DisplayState.CAMPAIGN);
			// The code is typed and sent, and button [1] of the window that follows goes on to the
			// present box.
			Do("input SerialCodeInput/input_SerialCode UCHIHIME2024", "tap SerialCodeInput/_buttonPrefab(Clone)", "wait 1",
				"tap SerialCodeInput/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)[1]");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_POST);

			// the presents from the server, oldest first
			Until(() => Player.Program.Find("POST_ID_3_Index_2") != null, 5f, "the present list");
			Assert.Equal("ようこそ！", Label("POST_ID_1_Index_0/_titleLabel"));
			Assert.Equal("はじめの姫", Label("POST_ID_2_Index_1/_titleLabel"));
			Assert.Equal("シリアルコード特典", Label("POST_ID_3_Index_2/_titleLabel"));

			int money = DataManager.GetUserBaseStatus().gameMoney;
			// Receiving the first present takes two confirm taps. It pays 1000 game money, and its
			// cell goes while the second one stays.
			Do("tap POST_ID_1_Index_0", "wait 1", "tap PostDisplay(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "wait 1",
				"tap PostDisplay(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "wait 1");
			Assert.Equal(money + 1000, DataManager.GetUserBaseStatus().gameMoney);
			Assert.Null(Player.Program.Find("POST_ID_1_Index_0"));
			Assert.NotNull(Player.Program.Find("POST_ID_2_Index_1"));
		}

		[Fact]
		public void A_serial_code_is_taken_once()
		{
			StartAtMyPage();
			Do("tap _rightTopBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_TOP);
			Do("tap MenuDisplay/CommonMenuButton(Clone)[3]");
			UntilDisplay(HomeSceneManager.DisplayState.CAMPAIGN);
			// Here button [0] keeps the serial screen open, so the same code can be sent again.
			// The second send must show the error window on the top UI root and no window on the
			// serial input.
			Do("input SerialCodeInput/input_SerialCode HIMEGIFT", "tap SerialCodeInput/_buttonPrefab(Clone)", "wait 1",
				"tap SerialCodeInput/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)[0]", "wait 1",
				"input SerialCodeInput/input_SerialCode HIMEGIFT", "tap SerialCodeInput/_buttonPrefab(Clone)", "wait 1");
			Assert.Equal("シリアルコードが正しくないか、使用済みです", Label("TopUIRoot(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowError(Clone)/Text"));
			Assert.Null(Player.Program.Find("SerialCodeInput/CommonWindowBase(Clone)"));
		}

		[Fact]
		public void With_the_campaign_on_the_daily_notice_shows_a_friend_s_id_invites_and_the_sns_list_carries_my_id()
		{
			// Set before the start, so the daily notice web view is already open at my page.
			Server.Campaign = true;
			StartAtMyPage();
			Assert.Equal("web_view_title_daily_notice", Label("WebViewWindow(Clone)/_titleLabel"));
			Do("send WebViewWindow(Clone) OnCloseButton", "wait 1", "tap _rightTopBtn");
			UntilDisplay(HomeSceneManager.DisplayState.MENU_TOP);
			Do("tap MenuDisplay/CommonMenuButton(Clone)[0]");
			UntilDisplay(HomeSceneManager.DisplayState.FRIEND_INVITE);

			// Inviting the open id 10000001 must raise the invite count to 1.
			Do("tap FriendInviteDisplay/_inviteIDInputButton", "input FriendInviteDisplay/input_FriendOpenID 10000001", "send FriendInviteDisplay OnFriendInvite", "wait 1");
			Assert.Equal(1, DataManager.GetUserInviteFriendDto().inviteCount);
			Do("tap HomeSceneManager/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)", "send FriendInviteDisplay OnShowAndroidSNSAppList", "wait 1");
			string id = DataManager.GetOpenId().ToString();
			// The player's own id is split after its fourth digit: an open id of 12345678 gives
			// 1234-5678.
			Assert.Equal(id.Substring(0, 4) + "-" + id.Substring(4), Object.FindObjectOfType<ConfirmWindowSNSAppList>().SelfFriendID);
		}
	}
}
