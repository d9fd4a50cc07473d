using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = HomeSceneManager.DisplayState;

namespace Game.Tests
{
	/// <summary>Jobs 17 (ranking event), 18 (league), 19 (tower) and 22 (novel), reached from my page as a player reaches them.</summary>
	public class EventTests : GameTestBase
	{
		static HomeSceneManager Home => Object.FindObjectOfType<HomeSceneManager>();

		static string Label(string path) => Player.Program.Find(path).GetComponent<UILabel>().text;

		static string Sprite(string path) => Player.Program.Find(path).GetComponent<UISprite>().spriteName;

		/// <summary>Home past the day's login bonus (its gift window, then OK), on my page.</summary>
		static void StartAtMyPage()
		{
			StartAtHome();
			Until(() => Player.Program.Find("LoginBonusDisplay(Clone)/CommonWindowBase(Clone)/Main/ConfirmWindowButton(Clone)") != null, 10f, "the login bonus");
			Do("tap ConfirmWindowButton(Clone)", "wait 1", "send LoginBonusDisplay(Clone) OnConfirmButton");
			UntilDisplay(State.MYPAGE_TOP);
		}

		static void UntilDisplay(State state)
		{
			Until(() => Home != null && Home.currentState == state && GameObject.Find("DisplayChanger") == null, 20f, "display " + state);
		}

		/// <summary>The league opens at level 10: the player is taken to be that far (the client's own check).</summary>
		static void AtLeagueLevel()
		{
			DataManager.GetUserStatus().baseStatus.level = 10;
		}

		/// <summary>The ranking rows on a ranking screen: name and point, and the name on the first place's plate.</summary>
		static (Dictionary<string, string> rows, string first) Rows(string display)
		{
			var cells = Player.Program.Find(display).GetComponentsInChildren<LeagueEventRankingRealCell>();
			return (cells.ToDictionary(c => c.transform.Find("_nameLabel").GetComponent<UILabel>().text, c => c.transform.Find("_pointLabel").GetComponent<UILabel>().text),
				cells.Single(c => c.transform.Find("_rankBase").GetComponent<UISprite>().spriteName == "ranking_top3_1").transform.Find("_nameLabel").GetComponent<UILabel>().text);
		}

		[Fact]
		public void Ranking_event_top_shows_the_next_reward_and_uses_the_point_up_item_once_while_it_lasts()
		{
			StartAtMyPage();
			Do("send MyPageTopDisplay OnRankingButtom");
			UntilDisplay(State.QUEST_RANKING_TOP);
			Assert.Equal("---", Label("QuestRankingTopDisplay/_rankingLabel"));
			Assert.Equal("5000", Label("QuestRankingTopDisplay/_nextBonusPointLabel"));
			Assert.Equal("shop_icon_moon", Sprite("QuestRankingTopDisplay/_nextBonusSprite"));

			Do("send QuestRankingTopDisplay OnUseItemBtn", "wait 1");
			Assert.Equal("1", Label("ConfirmWindowItemCount(Clone)/Icon/Count"));
			Do("tap ConfirmWindowButton(Clone)[1]");
			Until(() => DataManager.GetRankigPointUpNum() == 0 && DataManager.GetRankingPointUpLeftTime() > 0, 10f, "the item used");
			Do("wait 1", "send QuestRankingTopDisplay OnUseItemBtn", "wait 1");
			Assert.Equal("quest_ranking_item_confirm_lefttime", Label("ConfirmWindowMain(Clone)/Text"));
		}

		[Fact]
		public void Ranking_pages_list_the_servers_ranking_for_the_ranking_event_and_the_league_event()
		{
			var server = new Dictionary<string, string> { ["レン"] = "5000", ["ミナト"] = "3000", ["サクラ"] = "1500", ["ツバキ"] = "200" };
			StartAtMyPage();
			Do("send MyPageTopDisplay OnRankingButtom");
			UntilDisplay(State.QUEST_RANKING_TOP);
			Do("send QuestRankingTopDisplay OnRankingPageBtn");
			UntilDisplay(State.QUEST_RANKING_SELF);
			Assert.Equal(server, Rows("QuestRankingSelfDisplay").rows);
			Assert.Equal("レン", Rows("QuestRankingSelfDisplay").first);
			Do("send HomeHeaderGroup/_button OnRightButton");
			UntilDisplay(State.QUEST_RANKING);
			Assert.Equal(server, Rows("QuestRankingDisplay").rows);

			// the league event is held for the silver rank
			AtLeagueLevel();
			DataManager.GetUserStatus().league.leagueRankId = 2;
			Do("tap _footerTab/League/Base");
			UntilDisplay(State.QUEST_LEAGUE_EVENT_TOP);
			Assert.Equal("-", Label("LeagueEventTopDisplay/_dailyRankLabel"));
			Do("tap LeagueEventTopDisplay/_rankingButton");
			UntilDisplay(State.QUEST_LEAGUE_EVENT_RANKING_SELF);
			Assert.Equal(server, Rows("LeagueEventRankingSelfDisplay").rows);
			Assert.Equal("レン", Rows("LeagueEventRankingSelfDisplay").first);
		}

		[Fact]
		public void League_entry_spends_a_life_on_the_server_and_starts_the_league_battle()
		{
			StartAtMyPage();
			AtLeagueLevel();
			Do("tap _footerTab/League/Base");
			UntilDisplay(State.QUEST_LEAGUE_TOP);
			Assert.Equal("league_bronze", Sprite("LeagueTopDisplay/DragPanel/List/Main/Logo"));
			Assert.Equal("icon_life_on", Sprite("LeagueTopDisplay/DragPanel/List/Buttons/EntryButton/Life/Icons/Life_3"));

			Do("send LeagueTopDisplay OnClickEntryButton");
			UntilDisplay(State.QUEST_FRIEND);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(State.QUEST_CONFIRM);
			Do("send QuestConfirmDisplay OnClickLeagueStartButton");
			Until(() => Application.loadedLevelName == "Game", 20f, "the battle");
			Assert.Equal(2, DataManager.GetUserStatus().league.leagueCost.cost);
			Assert.NotNull(DataManager.Instance.LeagueStartData);
		}

		[Fact]
		public void League_life_comes_back_one_a_half_hour_up_to_three_and_at_once_for_a_moon_piece()
		{
			StartAtMyPage();
			AtLeagueLevel();
			Do("tap _footerTab/League/Base");
			UntilDisplay(State.QUEST_LEAGUE_TOP);
			LeagueCostDto cost = DataManager.GetUserStatus().league.leagueCost;
			const ulong HalfHour = 30 * 60 * 1000;
			Assert.Equal(HalfHour, cost.recoveryTime);
			string[] Lives() => new[] { 1, 2, 3 }.Select(i => Sprite("LeagueTopDisplay/DragPanel/List/Buttons/EntryButton/Life/Icons/Life_" + i)).ToArray();
			string on = "icon_life_on", off = "icon_life_off";

			// the screen looks again every five seconds
			cost.cost = 1;
			cost.costTime = DataManager.GetNowUnixTime() - HalfHour - 60000;
			Do("wait 5.5");
			Assert.Equal(new[] { on, on, off }, Lives());
			cost.costTime = DataManager.GetNowUnixTime() - 6 * HalfHour;
			Do("wait 5.5");
			Assert.Equal(new[] { on, on, on }, Lives());
			cost.cost = 0;
			cost.costTime = DataManager.GetNowUnixTime();
			Do("wait 5.5");
			Assert.Equal(new[] { off, off, off }, Lives());

			// no life: the entry asks to spend a moon piece, and the server gives all three back
			Do("send LeagueTopDisplay OnClickEntryButton", "wait 1");
			Assert.Equal("league_no_life_moon_piece", Label("ConfirmWindowMain(Clone)/Text"));
			Assert.Equal(State.QUEST_LEAGUE_TOP, Home.currentState);
			Do("tap ConfirmWindowButton(Clone)[1]");
			Until(() => DataManager.GetMoonPiece() == 0, 10f, "the moon piece spent");
			Do("wait 1");
			Assert.Equal(new[] { on, on, on }, Lives());
			Assert.Equal(3, DataManager.GetUserStatus().league.leagueCost.GetLeagueCostNow());
		}

		[Fact]
		public void Tower_first_plays_its_opening_novel_through_a_choice_then_shows_the_tower_top()
		{
			StartAtMyPage();
			Do("send MyPageTopDisplay OnTowerButton");
			UntilScene("Novel");
			Until(() => Label("MainSystem/_mainLabel") == "ここがハニメタワー。いっしょにてっぺんを目指しましょう！", 10f, "the first line");
			Assert.Equal("ユキ", Label("MainSystem/_nameLabel"));

			Do("send MainSystem OnWindow");
			Until(() => Player.Program.Find("MainSystem/1") != null, 5f, "the choices");
			Assert.Equal(new[] { "登ってみる", "ようすを見る" }, new[] { Label("MainSystem/0/Label"), Label("MainSystem/1/Label") });
			Do("send MainSystem OnSelectCell MainSystem/1");
			Until(() => Label("MainSystem/_mainLabel") == "まずは準備をととのえてからね。", 5f, "the chosen branch");
			Do("wait 1");
			Assert.Equal("Novel", Application.loadedLevelName);

			Do("send MainSystem OnWindow");
			UntilScene("MainMenu");
			UntilDisplay(State.QUEST_TOWER_TOP);
			Assert.Equal("0", Label("QuestTowerTopDisplay/_pointLabel"));
			Assert.Equal("100", Label("QuestTowerTopDisplay/_nextBonusPointLabel"));

			// read once: the next visit goes straight to the tower top
			Do("tap _footerTab/Home/Base");
			UntilDisplay(State.MYPAGE_TOP);
			Do("send MyPageTopDisplay OnTowerButton");
			UntilDisplay(State.QUEST_TOWER_TOP);

			// the challenge: the tower's floor, a helper, and the battle on the server's layout
			Do("send QuestTowerTopDisplay OnConfirmBtn");
			UntilDisplay(State.QUEST_STAGE);
			Assert.Equal("タワー1階", Label("QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1/_stageNameLabel"));
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(State.QUEST_FRIEND);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(State.QUEST_CONFIRM);
			Do("send QuestConfirmDisplay OnConfirmOKButton");
			Until(() => Application.loadedLevelName == "Game", 20f, "the battle");
			Assert.Equal(41, DataManager.GetQuestBaseAreaStageInfo().areaId);
		}

		[Fact]
		public void Stage_novel_plays_before_the_quest_and_skip_goes_on_to_the_battle()
		{
			StartAtMyPage();
			Do("tap _footerTab/Quest/Base");
			UntilDisplay(State.QUEST_AREA);
			Do("tap 1_1");
			UntilDisplay(State.QUEST_STAGE);
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(State.QUEST_FRIEND);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(State.QUEST_CONFIRM);
			Do("send QuestConfirmDisplay OnConfirmOKButton");
			UntilScene("Novel");
			Until(() => Label("MainSystem/_mainLabel").StartsWith("はじめまして"), 10f, "the story");

			Do("send MainSystem OnSkip");
			Until(() => Application.loadedLevelName == "Game", 20f, "the battle");
			Assert.Equal(1, DataManager.GetQuestBaseAreaStageInfo().areaId);
		}
	}
}
