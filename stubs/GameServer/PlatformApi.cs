// Stands in for the platform server ("Parrot", NativePlatformSettingUchihime.GetHostName()): devices, application users, device migration, user info, products and Google Play purchases.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// Requests are plain JSON {method, data} posted to api/v1/device (api/v1/register for device.register, api/v1/internal for user.*),
	/// signed in x-parrot-signature = hex HMAC-SHA256 keyed with the message itself, the message being device_id + device_token + body
	/// (application_id + body on /internal); device.register is not signed. A bad signature, device or token is refused with
	/// HTTP 400/401 and an ErrorDto {code, message, detail}.
	/// </summary>
	sealed class PlatformApi
	{
		const string APPLICATION_ID = "YOUR_APPLICATION_ID";

		readonly DataSet _data;
		readonly Users _users;
		/// <summary>device id → device token</summary>
		readonly Dictionary<string, string> _devices = new Dictionary<string, string>();
		/// <summary>user token → the platform user (user_id, name, gender, birthday, locale)</summary>
		readonly Dictionary<string, JObject> _accounts = new Dictionary<string, JObject>();
		/// <summary>migration token → the user token that moves to the new device</summary>
		readonly Dictionary<string, string> _migrations = new Dictionary<string, string>();

		public PlatformApi(DataSet data, Users users)
		{
			_data = data;
			_users = users;
		}

		public Answer Handle(HttpListenerRequest req, string path, byte[] body)
		{
			try
			{
				string text = Encoding.UTF8.GetString(body);
				JObject request = JObject.Parse(text);
				string method = (string)request["method"];
				JToken data = request["data"] ?? new JObject();
				if (req.Headers["x-parrot-application-id"] != APPLICATION_ID)
				{
					throw Error(400, "application.invalid", "unknown application");
				}
				if (method != "device.register")
				{
					string message = path.EndsWith("/internal") ? APPLICATION_ID + text : Device(req.Headers["x-parrot-device-id"]) + text;
					byte[] bytes = Encoding.UTF8.GetBytes(message);
					string signature = Convert.ToHexString(HMACSHA256.HashData(bytes, bytes)).ToLowerInvariant();
					if (req.Headers["x-parrot-signature"] != signature)
					{
						throw Error(401, "signature.invalid", "bad signature");
					}
				}
				return Answer.Json(Call(method, data));
			}
			catch (ApiError e)
			{
				return Answer.Json(new { code = e.Data["code"], message = e.Message, detail = "" }, e.Status);
			}
		}

		static ApiError Error(int status, string code, string message)
		{
			var e = new ApiError(message) { Status = status };
			e.Data["code"] = code;
			return e;
		}

		/// <summary>device_id + device_token of a registered device</summary>
		string Device(string id)
		{
			return id != null && _devices.TryGetValue(id, out string token) ? id + token : throw Error(401, "device.invalid", "unknown device");
		}

		JObject Account(JToken data)
		{
			string token = (string)data["user"]?["token"];
			return token != null && _accounts.TryGetValue(token, out JObject account) ? account : throw Error(401, "user.invalid", "unknown user token");
		}

		JObject NewAccount()
		{
			string token = Guid.NewGuid().ToString("N");
			var account = new JObject { ["token"] = token, ["user_id"] = (_accounts.Count + 1).ToString(), ["name"] = "", ["gender"] = "", ["birthday"] = "", ["locale"] = "JP" };
			_accounts[token] = account;
			return account;
		}

		static JObject UserInfo(JObject a) => new JObject { ["user_id"] = a["user_id"], ["name"] = a["name"], ["gender"] = a["gender"], ["birthday"] = a["birthday"], ["locale"] = a["locale"] };

		object Call(string method, JToken data)
		{
			switch (method)
			{
				case "device.register":
					string id = Guid.NewGuid().ToString("N");
					_devices[id] = Guid.NewGuid().ToString("N");
					return new { device = new { id, token = _devices[id] } };
				case "device.update":
					Account(data);
					return new JObject();
				case "application.create":
					return new { user = new { token = (string)NewAccount()["token"] } };
				case "application.check":
					Account(data);
					return new JObject();
				case "application.reset":
					// データリセット: 新しいユーザーとしてやり直す
					_accounts.Remove((string)Account(data)["token"]);
					return new { user = new { token = (string)NewAccount()["token"] } };
				case "migration.create":
					string migration = Guid.NewGuid().ToString("N").Substring(0, 12);
					_migrations[migration] = (string)Account(data)["token"];
					return new { migration = new { token = migration } };
				case "migration.setting":
					string code = (string)data["migration"]?["token"] ?? "";
					if (!_migrations.Remove(code, out string userToken))
					{
						throw Error(400, "api.notFound", "unknown migration code");
					}
					return new { user = new { token = userToken } };
				case "migration.lanrorio.create":
				case "migration.lanrorio.setting":
					throw Error(400, "lanrorio.unavailable", "no Ameba account here");
				case "user.check":
					return UserInfo(Account(data));
				case "user.get":
					return UserInfo(_accounts.Values.FirstOrDefault(a => (string)a["user_id"] == (string)data["user"]?["uid"]) ?? throw Error(400, "user.invalid", "unknown user"));
				case "user.update":
					JObject account = Account(data);
					foreach (string key in new[] { "name", "gender", "birthday", "locale" })
					{
						account[key] = data["user"][key];
					}
					return new JObject { ["name"] = account["name"], ["gender"] = account["gender"], ["birthday"] = account["birthday"], ["locale"] = account["locale"] };
				case "play.products.list":
					Account(data);
					return _data.Game["products"];
				case "purchase.balance.get":
					User user = GameUser(data);
					return new { paidBalance = (int)user.Status["realMoney"], earnedBalance = 0 };
				case "purchase.googlePlay.register":
					return Register(data);
				case "purchase.googlePlay.get":
					JObject purchase = Purchase(data);
					return new JObject { ["productId"] = purchase["productId"], ["status"] = purchase["status"], ["initiatedTime"] = purchase["initiatedTime"], ["chargedTime"] = purchase["chargedTime"], ["refundedTime"] = purchase["refundedTime"] };
				case "purchase.googlePlay.charge":
					return Charge(data);
			}
			throw Error(400, "method.invalid", "unknown method " + method);
		}

		User GameUser(JToken data)
		{
			return _users.ByParrot((string)Account(data)["token"]) ?? throw Error(400, "user.noGame", "no game user for this token");
		}

		#region purchases
		/// <summary>A purchase starts (initiated) for a product of game.json "products".</summary>
		object Register(JToken data)
		{
			string userToken = (string)Account(data)["token"];
			string productId = (string)data["purchase"]["productId"];
			if (_data.Game["products"][productId] == null)
			{
				throw Error(400, "product.invalid", "unknown product " + productId);
			}
			string tid = Guid.NewGuid().ToString("N");
			_users.Purchases.Add(new JObject
			{
				["tid"] = tid, ["productId"] = productId, ["description"] = data["purchase"]["description"], ["userToken"] = userToken,
				["status"] = "initiated", ["initiatedTime"] = (long)Users.Now, ["chargedTime"] = 0, ["refundedTime"] = 0, ["applied"] = false,
			});
			return new { tid };
		}

		JObject Purchase(JToken data)
		{
			string userToken = (string)Account(data)["token"];
			JObject purchase = _users.Purchases.FirstOrDefault(p => (string)p["tid"] == (string)data["purchase"]?["tid"]) ?? throw Error(400, "purchase.notFound", "unknown tid");
			return (string)purchase["userToken"] == userToken ? purchase : throw Error(400, "purchase.userDiffer", "another user's purchase");
		}

		/// <summary>
		/// Charges a Google Play purchase: the record must be signed (signature = base64 SHA-256 of purchaseData, as the billing stand-in signs it),
		/// be for this purchase's product and tid (developerPayload), and not be charged yet; the product's paid + earned amount goes to the user.
		/// </summary>
		object Charge(JToken data)
		{
			JObject purchase = Purchase(data);
			string purchaseData = (string)data["purchase"]["purchaseData"] ?? "";
			if ((string)data["purchase"]["signature"] != Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(purchaseData))))
			{
				throw Error(400, "purchase.signatureInvalid", "the purchase record is not signed");
			}
			JObject record = JObject.Parse(purchaseData);
			if ((string)record["productId"] != (string)purchase["productId"] || (string)record["developerPayload"] != (string)purchase["tid"] || (int?)record["purchaseState"] != 0)
			{
				throw Error(400, "purchase.recordInvalid", "the purchase record is for another purchase");
			}
			if ((string)purchase["status"] != "initiated")
			{
				throw Error(400, "purchase.alreadyCharged", "already charged");
			}
			JToken product = _data.Game["products"][(string)purchase["productId"]];
			_users.Give(GameUser(data), "REAL_MONEY", (int)product["paidAmount"] + (int)product["earnedAmount"]);
			purchase["status"] = "charged";
			purchase["chargedTime"] = (long)Users.Now;
			return new JObject();
		}
		#endregion
	}
}
