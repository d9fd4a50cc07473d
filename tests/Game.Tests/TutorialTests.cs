using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 5: the first-play tutorial (TutorialManager's steps, the Tutorial scene, the scripted battle).</summary>
	public class TutorialTests : GameTestBase
	{
		[Fact]
		public void A_new_player_who_quits_in_the_first_battle_is_put_back_into_it()
		{
			StartAsNewUser();
			Do("wait 3", "tap TextSpeakController");
			Until(() => Application.loadedLevelName == "Game");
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
	}
}
