// Stands in for the game API server (GameDefine.APP_SERVER_DOMAIN): the encrypted POST API of UchihimeApiClient, status/?ver=, mainte.json, images and asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Requests and answers: JSON, gzip, then AES-128-CBC/PKCS7 with key = IV = MD5(key string) (SgApiClient, UhihimeCryptManager):
	/// without the header X-uh.amebaspgame.com the key is GameDefine.REGIST_CRYPT_KEY, with it token_userId_BASE_CRYPT_KEY
	/// (userId 0 with X-loadticket). Errors (HTTP 4xx, 503 in maintenance) carry {code, type, msg} under the regist key.
	/// The princess master (master/get/hime) goes out as plain Protocol Buffers, as the game reads it.
	/// </summary>
	sealed partial class GameApi
	{
		const string REGIST_CRYPT_KEY = "YOUR_REGIST_CRYPT_KEY";
		const string BASE_CRYPT_KEY = "YOUR_BASE_CRYPT_KEY";

		readonly GameServer _server;
		readonly DataSet _data;
		readonly Users _users;
		readonly Dictionary<string, Func<User, JObject, object>> _api = new Dictionary<string, Func<User, JObject, object>>();

		public GameApi(GameServer server, DataSet data, Users users)
		{
			_server = server;
			_data = data;
			_users = users;
			AddUserApi();
			AddQuestApi();
			AddHimeApi();
			AddShopApi();
			AddPresentApi();
		}

		public Answer Handle(HttpListenerRequest req, string path, byte[] body)
		{
			if (req.HttpMethod == "GET")
			{
				return Get(path);
			}
			try
			{
				if (_server.Maintenance)
				{
					throw new ApiError("maintenance", 503, 0) { Status = 503 };
				}
				User user = null;
				string key = REGIST_CRYPT_KEY;
				string token = req.Headers["X-uh.amebaspgame.com"];
				if (token != null)
				{
					user = _users.ByToken(token) ?? throw new ApiError("unknown session", 401, 104) { Status = 401 };
					key = token + "_" + (req.Headers["X-loadticket"] != null ? 0 : user.Id) + "_" + BASE_CRYPT_KEY;
				}
				if (!_api.TryGetValue(path, out var handler))
				{
					throw new ApiError("no API " + path, 404, 106) { Status = 404 };
				}
				JObject param = JObject.Parse(Encoding.UTF8.GetString(Gunzip(Aes(key, body, false))));
				if (user == null && path != "user/regist" && path != "parrot/connect")
				{
					throw new ApiError("not signed in", 401, 104) { Status = 401 };
				}
				object result = handler(user, param);
				if (result is byte[] raw)
				{
					return new Answer(200, raw, "application/octet-stream");
				}
				// user/regist answers under the regist key; later calls under the new token
				return new Answer(200, Aes(key, Gzip(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result ?? new JObject()))), true));
			}
			catch (ApiError e)
			{
				var error = new JObject { ["code"] = e.Code, ["type"] = e.Type, ["msg"] = e.Message };
				return new Answer(e.Status, Aes(REGIST_CRYPT_KEY, Gzip(Encoding.UTF8.GetBytes(error.ToString())), true));
			}
		}

		/// <summary>The plain GETs: release check, maintenance window, master images, asset bundles.</summary>
		Answer Get(string path)
		{
			if (path == "status/" || path == "status")
			{
				// ReleaseCheckDto: no forced update, no SDK turned on; the campaign as the server is set
				return Answer.Json(new { camp = _server.Campaign, agp = false, mag = false, simba = false, carsdk = false, fox = false });
			}
			if (path == "mainte.json")
			{
				// MaintenanceDataDto: start/end in UNIX ms; a window in the past means no maintenance
				ulong now = Users.Now;
				return Answer.Json(_server.Maintenance ? new { start = (now - 60000).ToString(), end = (now + 3600000).ToString() } : new { start = "0", end = "0" });
			}
			if (path.StartsWith("image/") && path.EndsWith(".png"))
			{
				return new Answer(200, DataSet.BlankPng, "image/png");
			}
			if (path.StartsWith("asset/") && _data.Bundles.TryGetValue(path.Substring(6), out byte[] bundle))
			{
				return new Answer(200, bundle, "application/octet-stream");
			}
			return new Answer(404, Encoding.UTF8.GetBytes("not found: " + path));
		}

		static byte[] Aes(string key, byte[] data, bool encrypt)
		{
			byte[] k = MD5.HashData(Encoding.UTF8.GetBytes(key));
			using (var aes = System.Security.Cryptography.Aes.Create())
			{
				aes.Key = k;
				return encrypt ? aes.EncryptCbc(data, k) : aes.DecryptCbc(data, k);
			}
		}

		static byte[] Gzip(byte[] data)
		{
			var ms = new MemoryStream();
			using (var gz = new GZipStream(ms, CompressionLevel.Fastest, true))
			{
				gz.Write(data, 0, data.Length);
			}
			return ms.ToArray();
		}

		static byte[] Gunzip(byte[] data)
		{
			var ms = new MemoryStream();
			using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
			{
				gz.CopyTo(ms);
			}
			return ms.ToArray();
		}

		static List<int> Ints(JToken list) => list == null || list.Type == JTokenType.Null ? new List<int>() : list.Select(t => (int)t).ToList();
	}
}
