/*
 * Checks the game's wire formats against values the test computes itself. Private methods of
 * UchihimeApiClient are reached through reflection to run a request body through encryption and
 * back. The platform request's signature header is recomputed from the device id, the device token
 * and the serialized body. The master data document is parsed from the test output folder and
 * compared with what the game holds after registering and again after a relaunch.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>Job 3's connections: the game API's encrypted bodies, the platform API's signature, the master data read with AndJson.</summary>
	public class ConnectionTests : GameTestBase
	{
		[Fact]
		public void A_request_body_is_compressed_and_encrypted_under_the_session_and_decrypts_back_to_the_json_sent()
		{
			StartAsNewUser();
			var client = Object.FindObjectOfType<UchihimeApiClient>();
			var body = new Dictionary<string, object> { ["areaId"] = 11, ["name"] = "姫" };
			byte[] sent = (byte[])Call(client, "CreateRequestBody", body);

			// The field name must not appear in the raw bytes, so the body is not sent as plain
			// JSON.
			Assert.DoesNotContain("areaId", Encoding.UTF8.GetString(sent));
			// Decoding the bytes must give exactly the JsonFx serialization of the dictionary
			// sent.
			Assert.Equal(JsonFx.Json.JsonWriter.Serialize(body), Call(client, "ResponseBodyToString", sent));
		}

		[Fact]
		public void The_platform_signature_covers_the_body_as_sent()
		{
			StartAsNewUser();
			var request = new NativePlatform.MigrationCreateRequest(null, null);
			var settings = ScriptableObject.CreateInstance<NativePlatform.NativePlatformSettingUchihime>();
			NativePlatformManager manager = NativePlatformManager.Instance;

			byte[] message = Encoding.UTF8.GetBytes(manager.device_id + manager.device_token + settings.JsonSerialize(request.GenerateBodyParameter()));
			// The HMAC-SHA256 key and the message are the same bytes; the header must hold its
			// lowercase hex digest.
			Assert.Equal(Convert.ToHexString(HMACSHA256.HashData(message, message)).ToLowerInvariant(), request.GenerateHeaderParameter()["x-parrot-signature"]);
		}

		[Fact]
		public void The_master_data_document_is_read_with_AndJson_when_fetched_and_when_loaded_from_the_save()
		{
			JObject document = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServerData", "master.json")));
			StartAsNewUser();
			AssertMaster(document, DataManager.GetMasterData());

			EngineHost.Reset();
			Start();
			AssertMaster(document, DataManager.GetMasterData());
		}

		/// <summary>
		/// Area names and stage beforeKeys are compared in order, with null wherever a stage has no
		/// novel; the league is a single object, so its count is 0 or 1.
		/// </summary>
		static void AssertMaster(JObject document, MasterDataDto master)
		{
			Assert.Equal((ulong)document["ver"], master.ver);
			Assert.Equal(document["questArea"].Select(a => (string)a["name"]), master.questArea.Select(a => a.name));
			Assert.Equal(document["questStage"].Select(s => (string)s["novel"]?["beforeKey"]), master.questStage.Select(s => s.novel?.beforeKey));
			Assert.Equal(document["item"].Count(), master.item.Count);
			Assert.Equal(document["league"].Count(), master.league == null ? 0 : 1);
		}

		static object Call(object target, string method, object arg)
		{
			// Looks up a non-public instance method taking byte[] when the argument is a byte
			// array and object otherwise; with no match GetMethod returns null and the call
			// throws.
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, new[] { arg.GetType() == typeof(byte[]) ? typeof(byte[]) : typeof(object) }).Invoke(target, new[] { arg });
		}
	}
}
