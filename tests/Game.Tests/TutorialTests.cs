/*
 * Plays the first-play tutorial as a new player, either straight through or from a given tutorial
 * step. RestartAt resets the engine, writes a step into TutorialManager and boots through the
 * title to the scene that step opens, so a test can begin partway through the tutorial. Tap clicks
 * a path only if it is present and always returns true. That lets it sit at the front of an Until
 * condition, advancing talk or closing dialogs every frame, while the rest of the condition
 * decides when to stop. FightToTheResult drives a scripted battle turn by turn and returns how
 * many skills it fired.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 5: the first-play tutorial (TutorialManager's steps, the Tutorial scene, the scripted battle).</summary>
	public class TutorialTests : GameTestBase
	{
		[Fact]
		public void A_new_player_plays_the_tutorial_from_the_opening_to_the_home_screen()
		{
			StartAsNewUser();
			// OP: ページごとに絵を出し、終わるとチュートリアルのクエストを始める
			Do("wait 2", "tap TextSpeakController", "wait 1");
			// After one tap the opening shows the picture of its second page.
			Assert.Equal("tutorial_op_2", Player.Program.Find("_eventSprite").GetComponent<UISprite>().spriteName);
			// Tap always returns true, so this keeps advancing the talk until the battle scene is
			// loaded.
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Game");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());

			// バトル: 台本の会話を送り、自分の番ごとに引っぱって撃ち、2戦とも勝つ
			FightToTheResult();

			// 姫の獲得: クリスタルが落ちて光り、ホームへ
			UntilScene("Tutorial");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_HIME_GET_1, TutorialManager.GetTutorialState());
			Do("wait 2", "tap TextSpeakController", "wait 3");
			Assert.NotNull(Player.Program.Find("_gachaEffectPrefab(Clone)"));
			Do("tap TextSpeakController");
			UntilScene("MainMenu");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1, TutorialManager.GetTutorialState());
			// ホームのヘッダーにクエストの報酬を受け取ったユーザーのデータ
			Assert.True(DataManager.GetGameMoney() > 5000);
			Assert.Equal(DataManager.GetUserBaseStatus().level.ToString(), Player.Program.Find("_levelLabel").GetComponent<UILabel>().text);
			// The header shows money with thousands separators, as the "#,0" format gives.
			Assert.Equal(DataManager.GetGameMoney().ToString("#,0"), Player.Program.Find("_gameMoneyLabel").GetComponent<UILabel>().text);
		}

		[Fact]
		public void The_closing_talk_ends_the_tutorial_and_fetches_the_rest_of_the_data_on_the_way_home()
		{
			StartAsNewUser();
			// 3戦目の結果の後 (ResultDisplay) に起動し直した
			RestartAt(GameDefine.TutorialState.TUTORIAL_ED, "Tutorial");
			// Reaching the Download scene marks the end of the talk; the home screen follows once
			// the remaining data has arrived.
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Download");
			Assert.True(TutorialManager.IsTutorialEnd);
			UntilScene("MainMenu");
		}

		[Fact]
		public void The_gacha_step_draws_the_free_princess_replaces_the_party_and_points_to_the_quests()
		{
			StartAsNewUser();
			// 2戦目の結果の後 (ガチャの番) に起動し直した
			RestartAt(GameDefine.TutorialState.TUTORIAL_GACHA, "MainMenu");
			Until(() => Tap("TextSpeakController") && Player.Program.Find("TutorialCursor(Clone)") != null);
			// Counted before the draw, so the draw must add exactly one princess.
			int princesses = DataManager.GetUserStatus().himeList.Count;

			// ガチャタブ: 会話の後、星ボタンで無料の1回を引き、姫の紹介からガチャトップへ戻る
			Do("tap Gacha/Base");
			Until(() => Tap("TextSpeakController") && Player.Program.Find("GachaDisplay2/TutorialCursor(Clone)") != null);
			Do("send GachaDisplay2 OnRealMoneyGachaButton");
			UntilDisplay(HomeSceneManager.DisplayState.GACHA_EXECUTE);
			Do("send _executeDisplayPrefab(Clone) OnAllButton");
			UntilDisplay(HomeSceneManager.DisplayState.HIME_INFO);
			// Execute's result is part of the condition, so the back button is sent every frame
			// until the gacha top is the current display.
			Until(() => Tap("TextSpeakController") && Player.Program.Execute("send HomeHimeInformationDisplay OnBackButton") && Home.currentState == HomeSceneManager.DisplayState.GACHA_TOP);
			Assert.Equal(princesses + 1, DataManager.GetUserStatus().himeList.Count);
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2, TutorialManager.GetTutorialState());

			// パーティを入れ替えて会話、クエストタブから3つ目のエリアへ
			Until(() => Label("GachaDisplay2/TextSpeakController/_speakLabel") == "tutorial_stage_select_2a");
			Until(() => Tap("TextSpeakController") && Player.Program.Find("GachaDisplay2/TutorialCursor(Clone)") != null);
			Do("tap Quest/Base");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			// The name on the area cell matching the third quest area shows that the quest tab
			// opened at that area.
			Assert.Equal(DataManager.GetQuestInformation(3).name, Label("areaCellPrefab(Clone)/_areaNameLabel"));
		}

		[Fact]
		public void The_third_stage_teaches_the_skill_then_the_third_princess_all_attack_ends_the_battle()
		{
			StartAsNewUser();
			// ガチャの後 (3つ目のステージを選ぶ番) に起動し直した: クエストタブから炎の渓谷、そのステージ、助っ人
			RestartAt(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_2, "MainMenu");
			Until(() => Tap("TextSpeakController") && Player.Program.Find("GachaDisplay2/TutorialCursor(Clone)") != null);
			Do("tap Quest/Base");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_AREA);
			Until(() => Tap("TextSpeakController") && Player.Program.Find("QuestAreaDisplay/TutorialCursor(Clone)") != null);
			Do("tap areaCellPrefab(Clone)");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_STAGE);
			Until(() => Tap("TextSpeakController") && Player.Program.Find("QuestStageDisplay/TutorialCursor(Clone)") != null);
			// Taps the cell named 1 inside the stage list's drag panel.
			Do("tap QuestStageDisplay/CommonDragArea(Clone)/_dragPanel/1");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_FRIEND);
			// This talk ends with no cursor, so the loop waits for the controller itself to
			// disappear.
			Until(() => Tap("TextSpeakController") && Player.Program.Find("TextSpeakController") == null);
			Do("tap friendCellPrefab(Clone)");
			UntilDisplay(HomeSceneManager.DisplayState.QUEST_CONFIRM);
			Until(() => Tap("TextSpeakController") && Player.Program.Find("QuestConfirmDisplay/TutorialCursor(Clone)") != null);
			Do("send QuestManager OnConfirmOKButton");
			UntilTips();
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_3, TutorialManager.GetTutorialState());

			// 撃って、2回目の番に回復スキル (2D)、3回目の番に3人目の全体攻撃 (2F) で敵が全滅し、結果へ
			Assert.Equal(2, FightToTheResult());
			UntilScene("MainMenu");
			UntilDisplay(HomeSceneManager.DisplayState.RESULT);
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_HIME_GET_3, TutorialManager.GetTutorialState());
		}

		[Fact]
		public void A_new_player_who_quits_in_the_first_battle_is_put_back_into_it()
		{
			StartAsNewUser();
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Game");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());

			// Resetting the engine in the middle of the battle acts as quitting. The start from
			// the title must then put the player back into the tutorial battle with the step
			// unchanged.
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			Until(() => Application.loadedLevelName == "Game");
			Do("wait 3");
			Assert.NotNull(Object.FindObjectOfType<GameSequenceTutorial>());
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());
		}

		/// <summary>Tipsを閉じ台本の会話を送りながら、自分の番ごとに一番手前の敵へ引っぱって撃つ(全滅して結果へ); 台本のスキルボタンが出れば押して発動する (その数を返す)</summary>
		static int FightToTheResult()
		{
			int skills = 0;
			// Keeps tapping confirm until the tutorial battle sequence exists, so turns are
			// counted only once the battle has begun.
			Until(() => Tap("ConfirmWindowButton(Clone)") && Object.FindObjectOfType<GameSequenceTutorial>() != null);
			// At most 30 passes, each handling one talk, skill or player turn; the assert after
			// the loop fails if the battle never reached the result.
			for (int turn = 0; turn < 30 && GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.RESULT; turn++)
			{
				// Both taps run every frame, and the wait ends at the result, when a skill button
				// appears, or when the player is free to aim.
				Until(() => Tap("ConfirmWindowButton(Clone)") && Tap("TextSpeakController") && (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT
					|| Player.Program.Find("ClearButton") != null
					|| (GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN && GameCommonStatus.TapState == GameCommonStatus.GameTapState.GAME)));
				Do("wait 1");
				if (Player.Program.Find("ClearButton") != null)
				{
					// スキルの確認ウィンドウで発動し、カットインが終わるまで (回復は解説の会話へ、全体攻撃は敵へのダメージへ)
					Do("tap ClearButton", "wait 1", "tap ConfirmWindowButton(Clone)[1]");
					// The skill counts as fired once aiming is no longer allowed or the player's
					// turn has passed.
					Until(() => GameCommonStatus.TapState != GameCommonStatus.GameTapState.GAME
						|| GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN, 10f, "the skill's cut-in");
					skills++;
					continue;
				}
				GameBattleObjectBase target = NearestEnemy();
				// With no enemy, a talk still open, or tapping not yet allowed, this pass shoots
				// nothing and the loop goes round again.
				if (target == null || Player.Program.Find("TextSpeakController") != null || GameCommonStatus.TapState != GameCommonStatus.GameTapState.GAME)
				{
					continue;
				}
				Shoot(target);
			}
			Assert.Equal(GameCommonStatus.GameSequenceState.RESULT, GameCommonStatus.SequenceState);
			return skills;
		}

		/// <summary>新しいプレイヤーがそのチュートリアルの段階で起動し直した: タイトルからその段階の開くシーンまで</summary>
		static void RestartAt(GameDefine.TutorialState state, string scene)
		{
			EngineHost.Reset();
			// The step is written after the reset and before Start, so the boot that follows
			// begins from it.
			TutorialManager.SetTutorialState(state);
			Start();
			UntilScene("Title");
			// The wait gives the title time to accept the touch.
			Do("wait 2", "send TitleScene OnTouchStart");
			UntilScene(scene);
		}

		/// <summary>出ていればタップする(Until の中で毎フレーム: 会話を送り、ウィンドウを閉じる)</summary>
		static bool Tap(string path)
		{
			if (Player.Program.Find(path) != null)
			{
				Player.Program.Execute("tap " + path);
			}
			// Always true, so it never cuts an && condition short; whether the screen has moved on
			// is left to the rest of the condition.
			return true;
		}
	}
}
