/*
 * Checks what the game keeps on the device between starts: the user data file, gzip-compressed and
 * encrypted with a key tied to the account's game token, and the device key in the keychain. Each
 * test restarts the engine with EngineHost.Reset and checks what the next start reads back.
 */
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Job 25: the encrypted save data and the account identity kept on the device.</summary>
	public class LocalSaveTests : GameTestBase
	{
		[Fact]
		public void The_players_data_is_saved_encrypted_under_the_account_token_and_read_back_at_the_next_start()
		{
			StartAsNewUser();
			ulong userId = AccountManager.GetUserId();
			string uukey = UniqueDataWork.Instance.GetUnique().uukey;

			// 端末のファイルはゲームトークンの鍵で暗号化され、中身は [JsonName] の名前("base")で書かれている
			byte[] file = File.ReadAllBytes(GameDefine.USER_DATA_PATH);
			// The plain key must not appear in the file; decrypting and then decompressing must
			// give the JSON back.
			Assert.DoesNotContain("gameMoney", Encoding.UTF8.GetString(file));
			byte[] plain = GZipUtil.Decompress(UhihimeCryptManager.CreateCrypt(GameDefine.USER_DATA_CRYPT_KEY, AccountManager.GetGameToken()).Decrypt(file));
			Assert.Contains("\"base\":{\"level\":1", Encoding.UTF8.GetString(plain));

			// キーチェーンの端末キーを失っても、起動し直すと暗号化ファイルから戻す
			string service = Keychain.GetCFBundleVersion() + ".device.uukey";
			Keychain.ItemDelete("TEAMID0000." + Keychain.GetCFBundleVersion(), service, service);

			// 起動し直すと通信の前に同じアカウントとユーザーデータを読む
			EngineHost.Reset();
			Start();
			Assert.Equal(userId, AccountManager.GetUserId());
			// 5000 is the new player's game money, read back from the file.
			Assert.Equal(5000, DataManager.GetGameMoney());
			Assert.Equal(uukey, UniqueDataWork.Instance.GetUnique().uukey);
			Assert.Equal(uukey, Keychain.GetItem("TEAMID0000." + Keychain.GetCFBundleVersion(), service, service));
		}

		[Fact]
		public void An_emptied_asset_list_file_does_not_stop_the_next_start()
		{
			StartAtHome();
			// Even with an empty asset list file, the next start must reach home with asset info
			// loaded.
			File.WriteAllBytes(GameDefine.ASSET_DATA_PATH, new byte[0]);

			EngineHost.Reset();
			StartToHome();
			Assert.NotNull(MonoBehaviourSingleton<AssetDataBaseManager>.Instance.GetInfo());
		}
	}
}
