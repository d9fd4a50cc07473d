using Xunit;

namespace Game.Tests
{
	public class LocalSaveTests : GameTestBase
	{
		[Fact]
		public void Keychain_keeps_the_account_identity_until_deleted()
		{
			Keychain.ItemAdd("device_id", "abc-123");
			Assert.Equal("abc-123", Keychain.GetItem("device_id"));

			Keychain.ItemDelete("device_id");
			Assert.Null(Keychain.GetItem("device_id"));
		}
	}
}
