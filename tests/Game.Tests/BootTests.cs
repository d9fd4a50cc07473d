using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 1 (boot) and job 3 (preparation): from the boot scene to the first play.</summary>
	public class BootTests : GameTestBase
	{
		[Fact]
		public void Boot_goes_to_the_title_when_there_is_no_save()
		{
			Start();
			UntilScene("Title");
			Assert.NotNull(Object.FindObjectOfType<TitleScene>());
		}

		[Fact]
		public void A_player_past_the_tutorial_comes_back_to_the_home_screen()
		{
			StartAtHome();
			Assert.NotNull(Object.FindObjectOfType<HomeSceneManager>());
		}
	}
}
