using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs 8 (quest select), 9 (battle) and 10 (result): from the quest tab through the battle to the result.</summary>
	public class BattleTests : GameTestBase
	{
		static void UntilState(GameCommonStatus.GameSequenceState state, float seconds = 30f)
		{
			Until(() => GameCommonStatus.SequenceState == state, seconds, "battle state " + state);
		}

		/// <summary>From my page the quest tab: area 1, its first stage, the first helper.</summary>
		static void ToQuestConfirm()
		{
			StartAtMyPage();
			Do("tap HomeFooterGroup/_footerTab/Quest/Base");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			Do("tap 1_1");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_CONFIRM);
		}

		/// <summary>The quest started from the confirm display: the stage's novel skipped, the tips closed, the first player turn.</summary>
		static void ToBattle()
		{
			Do("send QuestManager OnConfirmOKButton");
			UntilScene("Novel");
			Do("wait 1", "send MainSystem OnSkip");
			UntilTips();
			UntilState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
			Do("wait 1");
		}

		/// <summary>Pulls the player straight away from the target (as far as the screen's 300 pixels) and lets go; waits for the turn to end.</summary>
		static void ShootAndWait(GameBattleObjectBase target)
		{
			Shoot(target);
			UntilNextTurn();
		}

		/// <summary>Pulls the player down to the right and lets go: the shot flies off to the left past every enemy; waits for the turn to end.</summary>
		static void Miss()
		{
			Do("drag Player 250 -200");
			Until(() => GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN, 10f, "the shot");
			UntilNextTurn();
		}

		/// <summary>The enemies' turn over: the next player turn, the result or the game over.</summary>
		static void UntilNextTurn()
		{
			Until(() => GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN
				|| GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT
				|| GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.GAME_OVER, 30f, "the next turn");
			Do("wait 1");
		}

		static int PlayerHp => GameInGameDataManager.GetPlayerData().GetPlayerHp();

		[Fact]
		public void A_quest_from_the_quest_tab_is_won_by_shooting_and_the_result_pays_the_rewards_and_follows_the_helper_who_is_then_offered_as_a_friend()
		{
			ToQuestConfirm();
			Assert.Equal("20/20", Label("HomeHeaderGroup/_status/_costLabel"));
			ulong helper = Home.GetQuestManager().FriendStatus.openId;
			int money = DataManager.GetUserBaseStatus().gameMoney;
			ToBattle();
			Assert.Equal(17, DataManager.GetUserBaseStatus().GetCostData().nowCost);

			// a shot at the obstacle damages it (it heals at the turn's end); then the nearest enemy (treasure included) until both battles are won
			var obstacle = Object.FindObjectOfType<GameBattleObjectObstacle>();
			Shoot(obstacle);
			Until(() => obstacle.GetTempBattlePlaceStatus().hp < obstacle.GetTempBattlePlaceStatus().maxHp, 5f, "the obstacle's damage");
			UntilNextTurn();
			while (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN)
			{
				ShootAndWait(NearestEnemy());
			}
			ITempQuestStatus quest = DataManager.GetQuestStatus();
			Assert.Equal(2, quest.log.battles.Count);
			int earned = quest.GetReward().gameMoney;
			Assert.False(DataManager.QuestSetRewardNextBattle(10, GameCommonStatus.GameBattleResultState.PERFECT));
			Assert.Equal(earned, quest.GetReward().gameMoney);

			UntilTips();
			UntilScene("MainMenu");
			UntilDisplay(HomeSceneManager.DisplayState.RESULT);
			string score = DataManager.GetQuestResultStatus().score.ToString();
			Until(() => Player.Program.Find("_crownScoreGroup(Clone)/nextBtn") != null && Label("_crownScoreGroup(Clone)/label_totalPoint") == score, 10f, "the score");
			Do("send _crownScoreGroup(Clone) OnGoNext", "wait 3");
			Assert.Equal("+" + earned, Label("ResultDisplay/_gameMoneyLabel"));
			Assert.Equal(money + earned, DataManager.GetUserBaseStatus().gameMoney);
			Assert.All(DataManager.GetUserStatus().GetPartyHime(), h => Assert.Equal(1, h.status.love));

			// love, crystals, the missions the clear fulfilled, then following the helper
			ThroughRewards();
			Until(() => Object.FindObjectOfType<ConfirmWindowResultGuest2>() != null, 10f, "the helper's window");
			Do("tap ConfirmWindowButton(Clone)[1]", "wait 2", "tap ConfirmWindowButton(Clone)");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
			Assert.Equal(GameDefine.QuestBaseState.CLEAR, DataManager.GetUserStatus().GetUserQuestAreaByID(1).stage[0].questState);
			FriendsStatus follows = null;
			UchihimeGameService.Instance.GetFollows(f => follows = f, e => { });
			Until(() => follows != null, 5f, "the follows");
			Assert.Equal(GameDefine.FollowHimeState.FOLLOW, follows.GetFriend(helper).followState);

			// the stage's helpers offer the followed player again, once
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND);
			FriendInfoCell offered = Assert.Single(Object.FindObjectsOfType<FriendInfoCell>(), c => c.Status.openId == helper);
			Assert.Equal(GameDefine.FollowHimeState.FOLLOW, offered.Status.followState);
		}

		/// <summary>Shots past the enemies (those of a normal battle escape after a few turns; a boss battle's attack every turn) until their attacks spend the player's HP: the game over's continue window opens.</summary>
		static void Lose()
		{
			Until(() => GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.NONE, 10f, "the battle to go on");
			for (int shot = 0; shot < 100 && GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.GAME_OVER; shot++)
			{
				Miss();
			}
			Until(() => Object.FindObjectOfType<GameConfirmWindowItemCount>() != null, 20f, "the continue window");
			Do("wait 1");
		}

		[Fact]
		public void A_lost_battle_continues_with_a_moon_piece_then_asks_for_stars_the_unpaid_shop_gives_none_and_the_quest_ends_lost()
		{
			// the tower's quest: its second battle is a boss battle
			StartAtMyPage();
			ToTowerTop(first: true);
			Do("send QuestTowerTopDisplay OnConfirmBtn");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
			StartFirstStage();
			UntilTips();
			UntilState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
			Lose();
			Assert.Equal(GameCommonStatus.GameSequenceState.GAME_OVER, GameCommonStatus.SequenceState);
			Assert.Equal("shop_icon_moon", Player.Program.Find("GameConfirmWindowItemCount(Clone)/Icon").GetComponent<UISprite>().spriteName);
			Do("tap ConfirmWindowButton(Clone)[1]");
			UntilState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
			Assert.Equal(0, DataManager.GetMoonPiece());
			Assert.Equal(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp(), PlayerHp);

			// no moon piece left: the continue costs stars, the shop's purchase is not paid
			Lose();
			Assert.Equal("shop_icon_star", Player.Program.Find("GameConfirmWindowItemCount(Clone)/Icon").GetComponent<UISprite>().spriteName);
			Do("tap ConfirmWindowButton(Clone)[1]", "wait 2", "tap ConfirmWindowButton(Clone)[1]");
			Until(() => Player.Program.Find("ShopListWindowCommonCellArea(Clone)/0") != null, 10f, "the shop list");
			Do("tap ShopListWindowCommonCellArea(Clone)/0", "wait 3");
			Assert.Equal(0, DataManager.GetRealMoney());
			Do("send ShopListWindow(Clone) OnBack", "wait 2");
			Assert.Equal(GameCommonStatus.GameSequenceState.GAME_OVER, GameCommonStatus.SequenceState);

			// give up: the quest ends lost, the tower not climbed
			Do("tap ConfirmWindowButton(Clone)", "wait 2", "tap ConfirmWindowButton(Clone)[1]");
			UntilTips();
			UntilScene("MainMenu");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			Do("tap _footerTab/Home/Base");
			UntilDisplay(HomeSceneManager.DisplayState.MYPAGE_TOP);
			ToTowerTop(first: false);
			Assert.Equal("0", Label("QuestTowerTopDisplay/_pointLabel"));
		}

		[Fact]
		public void In_battle_attributes_set_the_damage_a_shot_kills_the_other_enemy_attacks_when_its_turns_run_out_shots_fill_the_gauges_and_a_skill_raises_str()
		{
			ToQuestConfirm();
			ToBattle();
			var water = Object.FindObjectsOfType<GameBattleObjectEnemy>().OrderBy(e => e.transform.position.x).First();
			Assert.Equal(GameDefine.AttributeType.WATER, water.EnemyAttribute);

			// wind beats water, fire loses to it, the same attribute is even
			float add = GameInGameDataManager.GetInGameDataRatio().AttributeTotalAddRatio;
			Assert.Equal(GameDefine.GAME_WIN_ATTRIBUTE_RATE + add, GameInGameDataManager.AttributeChecker(GameDefine.AttributeType.WIND, GameDefine.AttributeType.WATER));
			Assert.Equal(GameDefine.GAME_LOSE_ATTRIBUTE_RATE - add, GameInGameDataManager.AttributeChecker(GameDefine.AttributeType.FIRE, GameDefine.AttributeType.WATER));
			Assert.Equal(1f, GameInGameDataManager.AttributeChecker(GameDefine.AttributeType.WATER, GameDefine.AttributeType.WATER));

			// a shot kills the water enemy and counts a knock-out of its attribute
			Shoot(water);
			Until(() => !water.IsAlive, 5f, "the water enemy's death");
			Assert.Equal(1, GameCommonReference.BattleObjectController.GetKnockOutCountDic()[GameDefine.AttributeType.WATER]);
			UntilNextTurn();

			// shots past the other enemy: it attacks when its turn counter (3) runs out, not before; each turn counts the
			// princesses' gauges down to their skills (on into the next battle once the enemy has escaped)
			var cheer = GameInGameDataManager.GetTempQuestStatus().hime[3];
			var hp = new List<int> { PlayerHp };
			for (int gauge = 8; gauge >= 0; gauge--)
			{
				Miss();
				hp.Add(PlayerHp);
				Assert.Equal(gauge, cheer.skillGauge);
			}
			Assert.Equal(hp[0], hp[1]);
			Assert.InRange(hp[1] - hp[2], 1, 30);

			// the cheering princess (fourth in the party): her window fires the skill, which adds to the attack's STR
			int str = GameInGameDataManager.GetPlayerSTR();
			Do("tap PrincessContainer/Main/2/3", "wait 1", "tap ConfirmWindowButton(Clone)[1]", "wait 3");
			Assert.True(GameInGameDataManager.GetPlayerSTR() > str);
			Assert.Equal(cheer.skillGaugeMax, cheer.skillGauge);

			// the pause menu's retire gives the quest up
			Do("send GameNGUIManager OnMenuButton", "wait 1", "tap ConfirmWindowButton(Clone)", "wait 1", "tap ConfirmWindowButton(Clone)[3]");
			UntilScene("MainMenu");
		}

		[Fact]
		public void The_quest_cost_comes_back_with_time_and_when_short_a_moon_piece_refills_it_before_the_helpers()
		{
			StartAtMyPage();
			// one point each COST_RECOVERY_TIME up to the maximum; more than the maximum stays
			var user = (UserBaseStatus)DataManager.GetUserBaseStatus();
			ulong now = DataManager.GetNowUnixTime();
			user.cost = new UserCostStatus { questCost = 5, costTime = now - 3 * GameDefine.COST_RECOVERY_TIME - 1000 };
			Assert.Equal(8, user.GetCostData().nowCost);
			Assert.Equal(12 * GameDefine.COST_RECOVERY_TIME - 1000, user.GetCostData().restTime, 2000f);
			user.cost = new UserCostStatus { questCost = 5, costTime = now - 100 * GameDefine.COST_RECOVERY_TIME };
			Assert.Equal(20, user.GetCostData().nowCost);
			user.cost = new UserCostStatus { questCost = 25, costTime = now - 100 * GameDefine.COST_RECOVERY_TIME };
			Assert.Equal(25, user.GetCostData().nowCost);

			// six quests started spend 18 of the 20 points; the first stage needs 3
			for (int i = 0; i < 6; i++)
			{
				bool started = false;
				UchihimeGameService.Instance.QuestStart(1, 1, () => started = true, e => { });
				Until(() => started, 5f, "a quest start");
			}
			Assert.Equal(2, DataManager.GetUserBaseStatus().GetCostData().nowCost);
			Do("tap HomeFooterGroup/_footerTab/Quest/Base");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			Do("tap 1_1");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1", "wait 1");
			Assert.NotNull(Object.FindObjectOfType<ConfirmWindowQuestCostRecovery>());
			Do("tap ConfirmWindowButton(Clone)[1]", "wait 2", "tap ConfirmWindowButton(Clone)");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND);
			Assert.Equal(0, DataManager.GetMoonPiece());
			Assert.Equal(20, DataManager.GetUserBaseStatus().GetCostData().nowCost);
			Assert.Equal("20/20", Label("HomeHeaderGroup/_status/_costLabel"));
		}
	}
}
