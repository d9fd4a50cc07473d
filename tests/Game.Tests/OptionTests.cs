using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 23: the options window (volumes, voice, image size, support mail, reload, device migration, user policy, data reset).</summary>
	public class OptionTests : GameTestBase
	{
		[Fact]
		public void Volumes_voice_and_image_size_set_in_the_options_are_kept_after_a_restart()
		{
			StartAsNewUser();
			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1");
			OptionWindowObject options = Object.FindObjectOfType<OptionWindowObject>();
			options.OnBGMChange(0.25f);
			options.OnSEChange(0.5f);
			Do("send OptionWindow(Clone) OnChangeVoiceSetting", "send OptionWindow(Clone) OnChangeLoadFullSizeHimeImage", "send OptionWindow(Clone) OnBack", "wait 1");
			Assert.Null(Object.FindObjectOfType<OptionWindow>());

			EngineHost.Reset();
			Start();
			UntilScene("Title");
			Do("wait 2", "send TitleScene OnOptionButton", "wait 1");
			Assert.Equal(0.25f, Player.Program.Find("_bgmSlider").GetComponent<UISlider>().value);
			Assert.Equal(0.5f, SoundManager.Instance.GLOBAL_SE_VOLUME);
			Assert.Equal("option_OffButton", Player.Program.Find("sprite_changeLoadVoiceEnable").GetComponent<UISprite>().spriteName);
			Assert.Equal("option_OffButton", Player.Program.Find("sprite_changeLoadFullSizeHimeImage").GetComponent<UISprite>().spriteName);
		}
	}
}
