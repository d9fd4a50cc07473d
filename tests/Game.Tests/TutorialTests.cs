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
			Assert.Equal("tutorial_op_2", Player.Program.Find("_eventSprite").GetComponent<UISprite>().spriteName);
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Game");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());

			// バトル: Tipsを閉じ、台本の会話を送ると自分の番になる
			Until(() => Tap("ConfirmWindowButton(Clone)") && Tap("TextSpeakController") && GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.PLAYER_TURN && GameCommonStatus.TapState == GameCommonStatus.GameTapState.GAME);
			Assert.NotNull(Object.FindObjectOfType<GameSequenceTutorial>());
			// 敵を倒しきった後の結果処理から (引っぱって撃つにはバトルの物理が要る)
			GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.RESULT);

			// 姫の獲得: クリスタルが落ちて光り、ホームへ
			UntilScene("Tutorial");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_HIME_GET_1, TutorialManager.GetTutorialState());
			Do("wait 2", "tap TextSpeakController", "wait 3");
			Assert.NotNull(Player.Program.Find("_gachaEffectPrefab(Clone)"));
			Do("tap TextSpeakController");
			UntilScene("MainMenu");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_SELECT_1, TutorialManager.GetTutorialState());
			Assert.Equal("1", Player.Program.Find("_levelLabel").GetComponent<UILabel>().text);
			Assert.Equal("5,000", Player.Program.Find("_gameMoneyLabel").GetComponent<UILabel>().text);
		}

		[Fact]
		public void The_closing_talk_ends_the_tutorial_and_fetches_the_rest_of_the_data_on_the_way_home()
		{
			StartAsNewUser();
			// 3戦目の結果の後 (ResultDisplay) に起動し直した
			EngineHost.Reset();
			TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_ED);
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			UntilScene("Tutorial");
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Download");
			Assert.True(TutorialManager.IsTutorialEnd);
			UntilScene("MainMenu");
		}

		[Fact]
		public void A_new_player_who_quits_in_the_first_battle_is_put_back_into_it()
		{
			StartAsNewUser();
			Until(() => Tap("TextSpeakController") && Application.loadedLevelName == "Game");
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());

			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnTouchStart");
			Until(() => Application.loadedLevelName == "Game");
			Do("wait 3");
			Assert.NotNull(Object.FindObjectOfType<GameSequenceTutorial>());
			Assert.Equal(GameDefine.TutorialState.TUTORIAL_STAGE_1, TutorialManager.GetTutorialState());
		}

		/// <summary>出ていればタップする(Until の中で毎フレーム: 会話を送り、ウィンドウを閉じる)</summary>
		static bool Tap(string path)
		{
			if (Player.Program.Find(path) != null)
			{
				Player.Program.Execute("tap " + path);
			}
			return true;
		}
	}
}
