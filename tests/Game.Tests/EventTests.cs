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
		static string Sprite(string path) => Player.Program.Find(path).GetComponent<UISprite>().spriteName;


		/// <summary>The league opens at level 10: the player is taken to be that far (the client's own check).</summary>
		static void AtLeagueLevel()
		{
			DataManager.GetUserStatus().baseStatus.level = 10;
		}

		/// <summary>The rows of a ranking screen (name, point, the player's own plate) and the name on the first place's plate.</summary>
		static (List<(string name, string point, bool self)> rows, string first) Rows(string display)
		{
			var cells = Player.Program.Find(display).GetComponentsInChildren<LeagueEventRankingRealCell>();
			string Text(Component c, string child) => c.transform.Find(child).GetComponent<UILabel>().text;
			string Plate(Component c, string child) => c.transform.Find(child).GetComponent<UISprite>().spriteName;
			return (cells.Select(c => (Text(c, "_nameLabel"), Text(c, "_pointLabel"), Plate(c, "_base") == "princess_plate_base_player")).ToList(),
				Text(cells.Single(c => Plate(c, "_rankBase") == "ranking_top3_1"), "_nameLabel"));
		}

		/// <summary>The ranking event's quest from its top, won: the score and the point the result gives, back on the given display.</summary>
		static (int score, int point) RankingQuest(State back)
		{
			Do("send QuestRankingTopDisplay OnConfirmBtn");
			UntilDisplay(State.QUEST_STAGE);
			WinFirstStage();
			int score = DataManager.GetQuestResultStatus().score;
			int point = int.Parse(Label("_getPointGroup(Clone)/item_point/lbl_point"));
			Do("send _getPointGroup(Clone) OnGoNext", "wait 2", "send _totalPointGroup(Clone) OnGoNext", "wait 2");
			ThroughResult(back);
			return (score, point);
		}

		[Fact]
		public void Ranking_event_top_uses_the_point_up_item_whose_bonus_adds_to_the_quests_point_and_passing_5000_points_sends_the_reward_to_the_present_box()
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
			Do("tap ConfirmWindowButton(Clone)", "wait 1");

			// the event's quest won while the item lasts: the ranking point is its score and the item's bonus (effectValue percent),
			// and the player takes a place among the others: the ranking unlocked (200 points), the result goes to its top
			(int score, int point) = RankingQuest(State.QUEST_RANKING_TOP);
			Assert.Equal(score + score * (int)DataManager.GetEffectValueRankigPointUp() / 100, point);
			Assert.True(point > score);
			string rank = Label("QuestRankingTopDisplay/_rankingLabel");
			Do("send QuestRankingTopDisplay OnRankingPageBtn");
			UntilDisplay(State.QUEST_RANKING_SELF);
			var rows = Rows("QuestRankingSelfDisplay").rows;
			Assert.Equal(point.ToString(), rows.Single(r => r.self).point);
			Assert.Equal((1 + rows.Count(r => int.Parse(r.point) > point)).ToString(), rank);
			Do("send HomeHeaderGroup/_button OnLeftButton");
			UntilDisplay(State.QUEST_RANKING_TOP);
			Assert.Equal(point.ToString(), Label("QuestRankingTopDisplay/_pointLabel"));
			Assert.Equal((5000 - point).ToString(), Label("QuestRankingTopDisplay/_nextBonusPointLabel"));

			// a second quest takes the total past 5000 points: the reward's moon piece goes to the present box, once
			Assert.True(point + RankingQuest(State.QUEST_STAGE).point >= 5000);
			Do("tap _footerTab/Home/Base");
			UntilDisplay(State.MYPAGE_TOP);
			Do("send MyPageTopDisplay OnClickHeaderPostBtn");
			UntilDisplay(State.MENU_POST);
			Until(() => Player.Program.Find("POST_ID_3_Index_2") != null, 5f, "the present list");
			Assert.Equal("ランキングイベント", Label("POST_ID_3_Index_2/_titleLabel"));
			Assert.Null(Player.Program.Find("POST_ID_4_Index_3"));
		}

		[Fact]
		public void Ranking_pages_list_the_servers_ranking_for_the_ranking_event_and_the_league_event()
		{
			// the server's other players (players of other runs may have joined them)
			var server = new HashSet<(string, string, bool)> { ("レン", "5000", false), ("ミナト", "3000", false), ("サクラ", "1500", false), ("ツバキ", "200", false) };
			StartAtMyPage();
			Do("send MyPageTopDisplay OnRankingButtom");
			UntilDisplay(State.QUEST_RANKING_TOP);
			Do("send QuestRankingTopDisplay OnRankingPageBtn");
			UntilDisplay(State.QUEST_RANKING_SELF);
			Assert.Superset(server, Rows("QuestRankingSelfDisplay").rows.ToHashSet());
			// the first place's plate on the best of them (a player of the ranking event's test may have passed レン's 5000)
			Assert.Equal(Rows("QuestRankingSelfDisplay").rows.OrderByDescending(r => int.Parse(r.point)).First().name, Rows("QuestRankingSelfDisplay").first);
			Do("send HomeHeaderGroup/_button OnRightButton");
			UntilDisplay(State.QUEST_RANKING);
			Assert.Superset(server, Rows("QuestRankingDisplay").rows.ToHashSet());

			// the league event is held for the silver rank
			AtLeagueLevel();
			DataManager.GetUserStatus().league.leagueRankId = 2;
			Do("tap _footerTab/League/Base");
			UntilDisplay(State.QUEST_LEAGUE_EVENT_TOP);
			Assert.Equal("-", Label("LeagueEventTopDisplay/_dailyRankLabel"));
			Do("tap LeagueEventTopDisplay/_rankingButton");
			UntilDisplay(State.QUEST_LEAGUE_EVENT_RANKING_SELF);
			Assert.Superset(server, Rows("LeagueEventRankingSelfDisplay").rows.ToHashSet());
			Assert.Equal("レン", Rows("LeagueEventRankingSelfDisplay").first);
		}

		[Fact]
		public void League_entry_spends_a_life_and_a_won_league_battle_ranks_the_player_among_the_rivals_and_pays_the_league_point()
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

			// won: the result ranks the player among the three rivals by score, and pays the league point and ticket
			WinBattle();
			UntilDisplay(State.LEAGUE_RESULT);
			int score = DataManager.GetQuestResultStatus().score;
			Until(() => Player.Program.Find("LeagueResultDisplay/Front/Ranking/User_4") != null, 20f, "the league's ranking");
			Assert.Equal(new[] { score.ToString(), "4000", "2400", "1600" }.OrderByDescending(int.Parse), new[] { 1, 2, 3, 4 }.Select(i => Label("LeagueResultDisplay/Front/Ranking/User_" + i + "/Score")));
			Assert.Equal("+10", Label("LeagueResultDisplay/Front/Reward/Rewards/Point/Count"));
			Assert.Equal("+1", Label("LeagueResultDisplay/Front/Reward/Rewards/Ticket/Count"));
			while (Home.currentState == State.LEAGUE_RESULT)
			{
				Until(() => Player.Program.Find("LeagueResultDisplay/Front/NextButton") != null || Home.currentState != State.LEAGUE_RESULT, 20f, "the next button");
				Player.Program.Execute("send LeagueResultDisplay OnClickNextButton");
				Do("wait 2");
			}
			ThroughResult(State.QUEST_LEAGUE_TOP);
			Assert.Equal("10", Label("LeagueTopDisplay/DragPanel/List/Main/LeaguePoint/PointNum"));
			Assert.Equal("icon_life_off", Sprite("LeagueTopDisplay/DragPanel/List/Buttons/EntryButton/Life/Icons/Life_3"));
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
		public void Tower_first_plays_its_opening_novel_through_a_choice_then_its_quest_won_adds_the_climb_to_the_tower_top()
		{
			StartAtMyPage();
			Do("send MyPageTopDisplay OnTowerButton");
			UntilScene("Novel");
			Until(() => Label("MainSystem/_mainLabel") == "ここがハニメタワー。いっしょにてっぺんを目指しましょう！", 10f, "the first line");
			Assert.Equal("ユキ", Label("MainSystem/_nameLabel"));

			Do("wait 1", "send MainSystem OnWindow");
			Until(() => Player.Program.Find("MainSystem/1") != null, 5f, "the choices");
			Assert.Equal(new[] { "登ってみる", "ようすを見る" }, new[] { Label("MainSystem/0/Label"), Label("MainSystem/1/Label") });
			Do("send MainSystem OnWindow", "send MainSystem OnSelectCell MainSystem/1");
			Until(() => Label("MainSystem/_mainLabel") == "まずは準備をととのえてからね。", 5f, "the chosen branch");
			Do("wait 1");
			Assert.True(Application.loadedLevelName == "Novel" && !GameManager.IsChangeScene(), "the branch's line waits for its tap");

			Do("send MainSystem OnWindow");
			UntilScene("MainMenu");
			UntilDisplay(State.QUEST_TOWER_TOP);
			Assert.Equal("0", Label("QuestTowerTopDisplay/_pointLabel"));
			Assert.Equal("15", Label("QuestTowerTopDisplay/_nextBonusPointLabel"));

			// read once: the next visit goes straight to the tower top
			Do("tap _footerTab/Home/Base");
			UntilDisplay(State.MYPAGE_TOP);
			Do("send MyPageTopDisplay OnTowerButton");
			UntilDisplay(State.QUEST_TOWER_TOP);

			// the challenge: the tower's floor, a helper, and the battle on the server's layout
			Do("send QuestTowerTopDisplay OnConfirmBtn");
			UntilDisplay(State.QUEST_STAGE);
			Assert.Equal("タワー1階", Label("QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1/_stageNameLabel"));

			// won: the climb is the tower's point, kept by the server and shown on the tower top with the next bonus
			TowerQuestResultStatus tower = TowerQuest();
			Do("tap _footerTab/Home/Base");
			UntilDisplay(State.MYPAGE_TOP);
			Do("send MyPageTopDisplay OnTowerButton");
			UntilDisplay(State.QUEST_TOWER_TOP);
			Assert.True(tower.GetPoint() > 0);
			Assert.Equal(tower.GetTotalPoint().ToString(), Label("QuestTowerTopDisplay/_pointLabel"));
			Assert.Equal((15 - tower.GetTotalPoint()).ToString(), Label("QuestTowerTopDisplay/_nextBonusPointLabel"));
		}

		[Fact]
		public void Stage_novel_plays_before_the_quest_waits_for_each_page_and_skip_goes_on_to_the_battle()
		{
			StartAtMyPage();
			Do("tap _footerTab/Quest/Base");
			UntilDisplay(State.QUEST_AREA);
			Do("tap 1_1");
			UntilDisplay(State.QUEST_STAGE);
			StartFirstStage();
			UntilScene("Novel");
			Until(() => Label("MainSystem/_mainLabel").StartsWith("はじめまして"), 10f, "the story");
			// a tap while the line types shows it whole, and the page still waits for its own tap
			Do("send MainSystem OnWindow", "wait 2");
			Assert.Equal("はじめまして、わたしはユキ。この森を抜けるのを手伝ってくれる？", Label("MainSystem/_mainLabel"));
			Assert.Null(Player.Program.Find("MainSystem/0"));

			Do("send MainSystem OnSkip");
			Until(() => Application.loadedLevelName == "Game", 20f, "the battle");
			Assert.Equal(1, DataManager.GetQuestBaseAreaStageInfo().areaId);
		}
	}
}
