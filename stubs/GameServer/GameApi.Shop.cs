// Stands in for the game API server: gachas, spending the paid currency (credit then decrease) and moon pieces, the store list, purchases applied, item use.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed partial class GameApi
	{
		/// <summary>Paid currency (GameDefine *_COST) and moon pieces (*_COST_MOON_PIECE) of the other paid actions.</summary>
		const int PAY_PRICE = 80, MOON_PIECE_PRICE = 1;

		/// <summary>What each paid action does once paid (URL part → effect and the answer's own fields).</summary>
		readonly Dictionary<string, Func<User, JObject, JObject>> _paid = new Dictionary<string, Func<User, JObject, JObject>>();

		void AddShopApi()
		{
			// GachaResultDto: game money, point and free gachas; the paid currency goes through parrot/payment/gacha/do
			_api["gacha/do"] = (u, p) =>
			{
				int id = (int)p["gachaId"], count = Math.Max(1, (int?)p["num"] ?? 1);
				JObject step = GachaStep(u, id);
				string priceType = (string)step?["priceType"] ?? "REAL_MONEY";
				int price = ((int?)step?["onePrice"] ?? 0) * count;
				if (priceType == "REAL_MONEY" && price > 0)
				{
					throw new ApiError("paid gacha goes through parrot/payment/gacha/do");
				}
				_users.Give(u, priceType, -price);
				return Gacha(u, id, count);
			};
			_api["gacha/sheet/change"] = (u, p) => new JObject { ["sheetId"] = SheetChange(u, (int)p["gachaId"]) };

			_paid["gacha/do"] = (u, p) => Gacha(u, (int)p["gachaId"], 1);
			_paid["quest/continue"] = (u, p) =>
			{
				if (u.Quest == null || (string)u.Quest["questKey"] != (string)p["questKey"])
				{
					throw new ApiError("no such quest");
				}
				Mission(u, "QUEST_CONTINUE", 1);
				return new JObject();
			};
			_paid["cost/recovery"] = (u, p) =>
			{
				Users.SetCost(u, (int)u.Base["maxQuestCost"]);
				return new JObject { ["cost"] = u.Base["cost"] };
			};
			_paid["hime/expansion"] = (u, p) => new JObject { ["maxHimeCt"] = u.Base["maxHimeCt"] = (int)u.Base["maxHimeCt"] + 5 };
			_paid["friends/expansion"] = (u, p) => new JObject { ["maxFollowCt"] = u.Base["maxFollowCt"] = (int)u.Base["maxFollowCt"] + 5 };
			_paid["leagueCost/recovery"] = (u, p) =>
			{
				JObject cost = LeagueCost(u);
				cost["cost"] = cost["maxCost"];
				return new JObject { ["leagueCost"] = cost };
			};
			_paid["shop/buyItem"] = (u, p) =>
			{
				JObject shop = DataSet.Find(_data.Master["shop"], "id", (int)p["shopId"]);
				foreach (JObject item in shop["items"])
				{
					_users.Give(u, null, (int)item["num"], (int)item["id"]);
				}
				return new JObject { ["buyItem"] = shop["items"] };
			};
			foreach (string content in _paid.Keys)
			{
				// PayCreditDto: a payment id for this action
				_api["parrot/payment/" + content + "/credit"] = (u, p) =>
				{
					string paymentId = Guid.NewGuid().ToString("N");
					u.Credits[paymentId] = content;
					return new JObject { ["paymentId"] = paymentId };
				};
				// BasePayDecreaseDto (+ the action's fields): state FAIL when the paid currency is short
				_api["parrot/payment/" + content] = (u, p) =>
				{
					if (!u.Credits.TryGetValue((string)p["paymentId"] ?? "", out string credited) || credited != content)
					{
						throw new ApiError("no credit for this payment");
					}
					u.Credits.Remove((string)p["paymentId"]);
					int price = PaidPrice(u, content, p, false);
					if ((int)u.Status["realMoney"] < price)
					{
						return new JObject { ["realMoney"] = u.Status["realMoney"], ["state"] = "FAIL" };
					}
					JObject answer = _paid[content](u, p);
					_users.Give(u, "REAL_MONEY", -price);
					answer["realMoney"] = u.Status["realMoney"];
					answer["state"] = "SUCCESS";
					return answer;
				};
				// BaseUseMoonPieceDto (+ the action's fields)
				if (content != "shop/buyItem")
				{
					_api["moon/piece/" + content] = (u, p) =>
					{
						_users.Give(u, "MOON_PIECE", -PaidPrice(u, content, p, true));
						JObject answer = _paid[content](u, p);
						answer["moonPiece"] = _users.Count(u, "MOON_PIECE");
						return answer;
					};
				}
			}
			_api["moon/piece/user/data"] = (u, p) => new JObject { ["possession"] = _users.Count(u, "MOON_PIECE"), ["disappear"] = 0 };
			_api["parrot/payment/user/data"] = (u, p) => PaymentPoint(u, 0);
			// PaymentPointDto: applies a purchase the platform charged (its description is the provisionId) once, with the product's grant
			_api["parrot/payment/add"] = (u, p) =>
			{
				JObject purchase = _users.Purchases.FirstOrDefault(x => (string)x["description"] == (string)p["provisionId"] && (string)x["userToken"] == u.ParrotToken && (string)x["status"] == "charged" && !(bool)x["applied"])
					?? throw new ApiError("no charged purchase", 3, 0);
				purchase["applied"] = true;
				int id = (int)p["id"];
				JObject product = DataSet.Find(_data.Master["realMoneyShopItem"], "id", id);
				_users.Give(u, "REAL_MONEY", (int?)product?["grant"] ?? 0);
				u.ExchangeCounts[id] = (u.ExchangeCounts.TryGetValue(id, out int n) ? n : 0) + 1;
				return PaymentPoint(u, id);
			};
			// StoreItemListDto: the in-app products with the user's buy counts
			_api["store/list"] = (u, p) => new JObject
			{
				["storeList"] = new JArray(_data.Master["realMoneyShopItem"].Select(x =>
				{
					JToken item = x.DeepClone();
					item["exchangeCount"] = u.ExchangeCounts.TryGetValue((int)x["id"], out int n) ? n : 0;
					return item;
				})),
			};
			// ItemUseDto: spends the items; a RANKING_POINT_UP item is active for 30 minutes
			_api["item/use"] = (u, p) =>
			{
				int itemId = (int)p["itemId"];
				_users.Give(u, null, -(int)p["useCount"], itemId);
				var answer = new JObject { ["items"] = u.Items };
				if ((string)_data.Item(itemId)?["itemType"] == "RANKING_POINT_UP")
				{
					var effect = new JObject { ["itemId"] = itemId, ["endTime"] = Users.Now + 1800000UL };
					((JArray)u.Status["activeItemEffects"]).Add(effect);
					answer["activeItemEffect"] = effect;
				}
				return answer;
			};
		}

		int PaidPrice(User u, string content, JObject p, bool moonPiece)
		{
			switch (content)
			{
				case "gacha/do":
					JObject step = GachaStep(u, (int)p["gachaId"]) ?? throw new ApiError("no gacha " + p["gachaId"]);
					return moonPiece ? (int)step["onePriceMoonPiece"] : (int)step["onePrice"];
				case "shop/buyItem":
					return (int)(DataSet.Find(_data.Master["shop"], "id", (int)p["shopId"]) ?? throw new ApiError("no shop item " + p["shopId"]))["price"];
			}
			return moonPiece ? MOON_PIECE_PRICE : PAY_PRICE;
		}

		JObject PaymentPoint(User u, int id)
		{
			return new JObject { ["purchased"] = u.Status["realMoney"], ["grant"] = 0, ["id"] = id, ["exchangeCount"] = u.ExchangeCounts.TryGetValue(id, out int n) ? n : 0 };
		}

		#region gacha
		/// <summary>The step this draw is at (as DataManager picks it: NONE the first, LOOP by draw count round, STOP by draw count up to the last), or null for a gacha only in game.json's pool (free).</summary>
		JObject GachaStep(User u, int id)
		{
			JObject gacha = _data.Gacha(id);
			if (gacha == null)
			{
				return _data.Game["gachaPool"][id.ToString()] != null ? null : throw new ApiError("no gacha " + id);
			}
			int draws = u.GachaDraws.TryGetValue(id, out int n) ? n : 0;
			if ((int)gacha["drawLimitCount"] > 0 && draws >= (int)gacha["drawLimitCount"])
			{
				throw new ApiError("draw limit");
			}
			JArray steps = (JArray)gacha["defaultPlayCountCondition"];
			switch ((string)gacha["gachaConditionType"])
			{
				case "LOOP": return (JObject)steps[draws % steps.Count];
				case "STOP": return (JObject)steps[Math.Min(draws, steps.Count - 1)];
				default: return (JObject)steps[0];
			}
		}

		/// <summary>
		/// Draws count x oneStepDrawNum princesses from game.json gachaPool (each as likely), each with the first of her master's abilities
		/// (to pass on in ability strengthening); past maxHimeCt they go to the present box.
		/// A sheet gacha opens the sheet's next square per draw; a jackpot square adds a princess.
		/// </summary>
		JObject Gacha(User u, int id, int count)
		{
			JObject step = GachaStep(u, id);
			u.GachaDraws[id] = (u.GachaDraws.TryGetValue(id, out int n) ? n : 0) + 1;
			int[] pool = _data.Game["gachaPool"][id.ToString()].ToObject<int[]>();
			int draws = count * ((int?)step?["oneStepDrawNum"] ?? 1);
			var answer = new JObject { ["hime"] = new JArray(), ["bonusHime"] = new JArray(), ["post"] = new JArray(), ["sheetGacha"] = new JArray() };
			for (int i = 0; i < draws; i++)
			{
				int himeId = pool[_users.Random.Next(pool.Length)];
				if (u.HimeList.Count < (int)u.Base["maxHimeCt"])
				{
					JObject hime = _users.AddHime(u, himeId, 1);
					hime["status"]["abilities"] = new JArray(_data.HimeInfo(himeId)["ability"].Take(1).Select(Learnt));
					((JArray)answer["hime"]).Add(hime);
				}
				else
				{
					((JArray)answer["post"]).Add(_users.AddPost(u, new JObject { ["type"] = "HIME", ["id"] = himeId, ["num"] = 1 }, "ガチャ"));
				}
			}
			if (_data.Gacha(id)?["sheetGacha"] is JArray sheets && sheets.Count > 0)
			{
				JObject history = SheetHistory(u, id);
				JObject sheet = DataSet.Find(sheets, "sheetId", (int)history["sheetId"]);
				JObject square = sheet["square"].Children<JObject>().FirstOrDefault(s => !history["squareId"].Any(t => (int)t == (int)s["squareId"]));
				if (square != null)
				{
					((JArray)history["squareId"]).Add(square["squareId"]);
					var princess = new JArray();
					if ((bool)square["jackpotFlag"])
					{
						princess.Add(_users.AddHime(u, pool[_users.Random.Next(pool.Length)], 1));
					}
					((JArray)answer["sheetGacha"]).Add(new JObject { ["sheetId"] = history["sheetId"], ["squareId"] = square["squareId"], ["princess"] = princess });
				}
				answer["sheetGachaHistory"] = history;
			}
			return answer;
		}

		/// <summary>The user's UserSheetGachaHistory of the gacha's current sheet (the first sheet at first).</summary>
		JObject SheetHistory(User u, int gachaId)
		{
			JArray sheets = (JArray)_data.Gacha(gachaId)["sheetGacha"];
			JArray all = (JArray)u.Status["sheetGachaHistory"];
			JObject history = all.Children<JObject>().LastOrDefault(h => DataSet.Find(sheets, "sheetId", (int)h["sheetId"]) != null);
			if (history == null)
			{
				all.Add(history = new JObject { ["sheetId"] = sheets[0]["sheetId"], ["squareId"] = new JArray() });
			}
			return history;
		}

		/// <summary>Moves the user to the gacha's next sheet (after the last one, the first again) with no square open.</summary>
		int SheetChange(User u, int gachaId)
		{
			JArray sheets = _data.Gacha(gachaId)?["sheetGacha"] as JArray ?? throw new ApiError("no sheet gacha " + gachaId);
			JObject history = SheetHistory(u, gachaId);
			int index = sheets.IndexOf(DataSet.Find(sheets, "sheetId", (int)history["sheetId"]));
			history.Remove();
			var next = new JObject { ["sheetId"] = sheets[(index + 1) % sheets.Count]["sheetId"], ["squareId"] = new JArray() };
			((JArray)u.Status["sheetGachaHistory"]).Add(next);
			return (int)next["sheetId"];
		}
		#endregion
	}
}
