// Stands in for the game server's user store: each user's state in memory, kept in the shape the game reads (UserStatus), and the simple rules that change it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>One user: the UserStatus the game loads, plus what only the server keeps.</summary>
	sealed class User
	{
		/// <summary>The user id, also the openId the game shows as an 8-digit ID (xxxx-xxxx).</summary>
		public ulong Id;
		/// <summary>The game token (header X-uh.amebaspgame.com); the API key is MD5(token_id_BASE_CRYPT_KEY).</summary>
		public string Token;
		/// <summary>The platform user token the game sent at registration (parrotToken).</summary>
		public string ParrotToken;
		/// <summary>UserStatus as the game reads it (name, openId, himeList, decks, base, items ...).</summary>
		public JObject Status;
		/// <summary>The present box (PostItemInfo).</summary>
		public readonly List<JObject> Posts = new List<JObject>();
		/// <summary>openIds this user follows.</summary>
		public readonly List<ulong> Follows = new List<ulong>();
		/// <summary>When each of those follows began (UNIX ms).</summary>
		public readonly Dictionary<ulong, ulong> FollowTimes = new Dictionary<ulong, ulong>();
		/// <summary>The quest started and not ended yet (questKey, areaId, stageId, the battle of each itemKey).</summary>
		public JObject Quest;
		/// <summary>Points per ranking ("r" + rankingId) and league event day (Users.LeagueDay); the serial codes used.</summary>
		public readonly Dictionary<string, int> RankingPoint = new Dictionary<string, int>();
		/// <summary>Payment ids given by the credit calls, with what they pay for.</summary>
		public readonly Dictionary<string, string> Credits = new Dictionary<string, string>();
		/// <summary>Buys per in-app product master id (InAppProductsDto.exchangeCount).</summary>
		public readonly Dictionary<int, int> ExchangeCounts = new Dictionary<int, int>();
		public readonly HashSet<string> Serials = new HashSet<string>();
		public int InviteCount;
		public int TotalLogin;
		/// <summary>The last sign-up or daily check (UNIX ms): the others see it as the last play.</summary>
		public ulong LastLogin = Users.Now;
		/// <summary>Draws per gacha id (DailyGachaInfo.drawCount).</summary>
		public readonly Dictionary<int, int> GachaDraws = new Dictionary<int, int>();
		public int NextOrgId = 1;
		public long NextPostId = 1;

		public JObject Base => (JObject)Status["base"];
		public JArray HimeList => (JArray)Status["himeList"];
		public JArray Items => (JArray)Status["items"];
		public int Level => (int)Base["level"];
		public string Name => (string)Status["name"];
	}

	/// <summary>The users, found by id, game token, platform token or openId; the rules shared by the handlers.</summary>
	sealed class Users
	{
		readonly DataSet _data;
		readonly List<User> _users = new List<User>();
		readonly Random _random = new Random();

		public Users(DataSet data)
		{
			_data = data;
			// 他のプレイヤー: ゲスト・フォロー・検索・ランキング (game.json guests の point) に出る
			foreach (JObject g in data.Game["guests"])
			{
				User u = Create(null);
				u.Status["name"] = g["name"];
				u.Base["level"] = g["level"];
				RemoveHime(u, u.HimeList.Select(h => (int)h["orgId"]).ToList());
				JObject hime = AddHime(u, (int)g["himeId"], (int)g["himeLevel"]);
				u.Status["decks"][0]["orgIds"][0] = hime["orgId"];
				foreach (JToken e in data.Daily["questAreaRanking"])
				{
					u.RankingPoint["r" + e["rankingId"]] = (int)g["point"];
				}
				foreach (JToken e in data.Daily["questAreaLeagueEvent"])
				{
					// today's and yesterday's league event ranking
					u.RankingPoint[LeagueDay(e["leagueEventId"], 0)] = u.RankingPoint[LeagueDay(e["leagueEventId"], 1)] = (int)g["point"];
				}
			}
		}

		/// <summary>The platform's purchases (tid, productId, description, userToken, status initiated/charged, times, applied by the game).</summary>
		public readonly List<JObject> Purchases = new List<JObject>();

		public IEnumerable<User> All => _users;
		public Random Random => _random;
		public User ByToken(string token) => _users.FirstOrDefault(u => u.Token == token);
		public User ByParrot(string parrotToken) => _users.FirstOrDefault(u => parrotToken != null && u.ParrotToken == parrotToken);
		public User ByOpenId(ulong openId) => _users.FirstOrDefault(u => u.Id == openId);

		public static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

		/// <summary>The key of a league event's points on a day, "before" days back (days by Japan time): each day has its own ranking.</summary>
		public static string LeagueDay(JToken leagueEventId, int before) => "l" + leagueEventId + "/" + DateTime.UtcNow.AddHours(9).AddDays(-before).ToString("yyyyMMdd");

		/// <summary>A new user with the starting data of game.json "start".</summary>
		public User Create(string parrotToken)
		{
			JObject start = (JObject)_data.Game["start"];
			var u = new User { Id = (ulong)(10000001 + _users.Count), Token = Guid.NewGuid().ToString("N"), ParrotToken = parrotToken };
			u.Status = new JObject
			{
				["name"] = "",
				["openId"] = u.Id,
				["avatarType"] = "A",
				["birthDay"] = 0,
				["realMoney"] = start["realMoney"],
				["himeList"] = new JArray(),
				["activeDeckId"] = 0,
				["decks"] = new JArray(Enumerable.Range(0, 6).Select(i => new JObject { ["deckId"] = i, ["orgIds"] = new JArray(0, 0, 0, 0) })),
				["userQuest"] = new JArray(),
				["achievement"] = new JObject { ["hime"] = new JArray() },
				["base"] = new JObject
				{
					["level"] = 1,
					["exp"] = 0,
					["levelupExp"] = LevelupExp(1),
					["maxQuestCost"] = start["maxQuestCost"],
					["maxPartyCost"] = start["maxPartyCost"],
					["gameMoney"] = start["gameMoney"],
					["point"] = start["point"],
					["maxHimeCt"] = start["maxHimeCt"],
					["maxFollowCt"] = start["maxFollowCt"],
					["lastBonusDay"] = 0,
					["continueLoginDays"] = 0,
					["cost"] = new JObject { ["questCost"] = start["maxQuestCost"], ["costTime"] = Now },
					["userLevelupStatus"] = new JArray(),
				},
				["items"] = start["items"].DeepClone(),
				["activeItemEffects"] = new JArray(),
				["missionHistory"] = new JArray(),
				["itemExchangeHistory"] = new JArray(),
				["sheetGachaHistory"] = new JArray(),
				["snsPostIncentiveHistory"] = new JArray(),
				["league"] = new JObject
				{
					["leagueRankId"] = 1, ["lastLeagueRankId"] = 1, ["necessaryLeaguePoint"] = 100, ["lastNecessaryLeaguePoint"] = 100, ["totalLeaguePoint"] = 0,
					["leagueCost"] = new JObject { ["cost"] = 3, ["maxCost"] = 3, ["costTime"] = Now, ["recoveryTime"] = 1800000 },
				},
			};
			_users.Add(u);
			int slot = 0;
			foreach (int himeId in start["hime"])
			{
				JObject hime = AddHime(u, himeId, 1);
				u.Status["decks"][0]["orgIds"][slot++] = hime["orgId"];
			}
			foreach (JObject post in start["posts"])
			{
				AddPost(u, (JObject)post["giftItem"], (string)post["title"]);
			}
			return u;
		}

		/// <summary>User level: each level needs level x 100 exp.</summary>
		public static int LevelupExp(int level) => level * 100;

		#region princesses
		/// <summary>
		/// The UserHimeStatus of a princess at a level: stats grow by a tenth of the level-1 value per level; as a material she gives 100 exp a level.
		/// </summary>
		public JObject AddHime(User u, int himeId, int level)
		{
			var hime = new JObject
			{
				["orgId"] = u.NextOrgId++,
				["fav"] = false,
				["time"] = Now,
				["status"] = new JObject { ["id"] = himeId, ["level"] = level, ["love"] = 0, ["abilities"] = new JArray() },
			};
			SetHime(hime, himeId, HimeExp(himeId, level), true);
			u.HimeList.Add(hime);
			Album(u, himeId);
			return hime;
		}

		/// <summary>Sets id, level and the stats that follow from the total exp (level ups, evolution).</summary>
		public void SetHime(JObject hime, int himeId, int exp, bool resetLove = false)
		{
			JObject info = _data.HimeInfo(himeId);
			int[] levelExp = info["levelExp"].ToObject<int[]>();
			int level = 1;
			while (level < levelExp.Length && levelExp[level] <= exp)
			{
				level++;
			}
			exp = Math.Min(exp, levelExp[levelExp.Length - 1]);
			JObject s = (JObject)hime["status"];
			s["id"] = himeId;
			s["level"] = level;
			s["loveMax"] = info["loveMax"];
			if (resetLove)
			{
				s["love"] = 0;
			}
			s["cost"] = info["cost"];
			s["baseHp"] = info["hp"];
			s["baseStr"] = info["str"];
			s["baseSkillGauge"] = info["skillGauge"];
			s["hp"] = (int)info["hp"] + (int)info["hp"] * (level - 1) / 10;
			s["str"] = (int)info["str"] + (int)info["str"] * (level - 1) / 10;
			s["skillGauge"] = info["skillGauge"];
			s["abilitySlot"] = 1 + level / 20;
			hime["exp"] = exp;
			hime["totalExp"] = levelExp[level - 1];
			hime["levelupExp"] = level < levelExp.Length ? levelExp[level] - levelExp[level - 1] : 0;
			hime["material"] = new JObject { ["exp"] = 100 * level, ["evoMoney"] = 1000, ["lvupMoney"] = 100 * level, ["sell"] = 100 * level };
		}

		public int HimeExp(int himeId, int level)
		{
			JArray levelExp = (JArray)_data.HimeInfo(himeId)["levelExp"];
			return (int)levelExp[Math.Min(level, levelExp.Count) - 1];
		}

		public static JObject Hime(User u, int orgId) => u.HimeList.Children<JObject>().FirstOrDefault(h => (int)h["orgId"] == orgId);

		/// <summary>Removes the princesses (used as materials or sold) from the list and the decks.</summary>
		public static void RemoveHime(User u, IEnumerable<int> orgIds)
		{
			foreach (int orgId in orgIds)
			{
				Hime(u, orgId)?.Remove();
				foreach (JToken deck in u.Status["decks"])
				{
					foreach (JValue slot in deck["orgIds"].Children<JValue>().Where(v => (int)v == orgId))
					{
						slot.Value = 0;
					}
				}
			}
		}

		public static void Album(User u, int himeId)
		{
			JArray album = (JArray)u.Status["achievement"]["hime"];
			JObject one = DataSet.Find(album, "id", himeId);
			if (one == null)
			{
				album.Add(new JObject { ["id"] = himeId, ["type"] = "GET" });
			}
			else
			{
				one["type"] = "GET";
			}
		}
		#endregion

		#region items and currencies
		/// <summary>What the user owns of an item kind: GAME_MONEY, REAL_MONEY, POINT in the status, the others as items by master id.</summary>
		public int Count(User u, string type, int itemId = 0)
		{
			switch (type)
			{
				case "GAME_MONEY": return (int)u.Base["gameMoney"];
				case "POINT": return (int)u.Base["point"];
				case "REAL_MONEY": return (int)u.Status["realMoney"];
			}
			JObject item = UserItem(u, type, itemId);
			return item == null ? 0 : (int)item["num"];
		}

		/// <summary>
		/// Gives (num &gt; 0) or spends (num &lt; 0) an item (ItemData: type, id, num); a princess (HIME) joins the list.
		/// Spending more than owned is refused.
		/// </summary>
		public JObject Give(User u, string type, int num, int itemId = 0)
		{
			if (num < 0 && Count(u, type, itemId) < -num)
			{
				throw new ApiError("not enough " + (type ?? "item " + itemId));
			}
			switch (type)
			{
				case "GAME_MONEY": u.Base["gameMoney"] = (int)u.Base["gameMoney"] + num; return null;
				case "POINT": u.Base["point"] = (int)u.Base["point"] + num; return null;
				case "REAL_MONEY": u.Status["realMoney"] = (int)u.Status["realMoney"] + num; return null;
				case "HIME":
					JObject hime = null;
					for (int i = 0; i < num; i++)
					{
						hime = AddHime(u, itemId, 1);
					}
					return hime;
			}
			JObject item = UserItem(u, type, itemId);
			if (item == null)
			{
				JObject master = itemId > 0 ? _data.Item(itemId) : _data.ItemOfType(type);
				if (master == null)
				{
					throw new ApiError("no item " + type + " " + itemId);
				}
				item = new JObject { ["id"] = master["id"], ["num"] = 0, ["eventId"] = 0, ["eventType"] = "" };
				u.Items.Add(item);
			}
			item["num"] = (int)item["num"] + num;
			return item;
		}

		/// <summary>Gives an ItemData (type, id, num).</summary>
		public JObject Give(User u, JToken itemData) => Give(u, (string)itemData["type"], (int)itemData["num"], (int?)itemData["id"] ?? 0);

		JObject UserItem(User u, string type, int itemId)
		{
			return u.Items.Children<JObject>().FirstOrDefault(i => itemId > 0 ? (int)i["id"] == itemId : (string)_data.Item((int)i["id"])?["itemType"] == type);
		}

		/// <summary>Quest cost now: the stored value plus one per COST_RECOVERY_TIME (5 min) since costTime, up to the maximum.</summary>
		public static int Cost(User u)
		{
			int max = (int)u.Base["maxQuestCost"];
			JObject cost = (JObject)u.Base["cost"];
			int now = (int)cost["questCost"];
			if (now >= max)
			{
				return now;
			}
			return (int)Math.Min(max, now + (long)(Now - (ulong)cost["costTime"]) / 300000);
		}

		public static void SetCost(User u, int value)
		{
			u.Base["cost"] = new JObject { ["questCost"] = value, ["costTime"] = Now };
		}
		#endregion

		#region presents
		/// <summary>A present in the box (PostItemInfo), kept 30 days.</summary>
		public JObject AddPost(User u, JObject giftItem, string title)
		{
			var post = new JObject
			{
				["postId"] = u.NextPostId++,
				["title"] = title,
				["giftItem"] = giftItem.DeepClone(),
				["startTime"] = Now,
				["endTime"] = Now + 30UL * 24 * 3600 * 1000,
				["mesg"] = title,
			};
			u.Posts.Add(post);
			return post;
		}
		#endregion

		const ulong FollowDays = 30;

		/// <summary>Other players as the game shows them (GuestHimeStatus): the leader of their active deck.</summary>
		public JObject Guest(User me, User other)
		{
			JObject leader = Hime(other, (int)other.Status["decks"][(int)other.Status["activeDeckId"]]["orgIds"][0]) ?? (JObject)other.HimeList.First;
			bool follow = me.Follows.Contains(other.Id), follower = other.Follows.Contains(me.Id);
			// a one-way follow lasts FollowDays from its start; a mutual one has no end
			ulong start = follow ? me.FollowTimes[other.Id] : follower ? other.FollowTimes[me.Id] : 0;
			ulong limit = start == 0 ? 0 : start + FollowDays * 86400000UL;
			// the seconds the follow has left: a friend helps in quests only while GetAliveTime (expireSeconds less the client's
			// Time.realtimeSinceStartup) is above 0; the client's clock unknown here, expireSeconds is the same count
			ulong alive = limit > Now ? (limit - Now) / 1000 : 0;
			return new JObject
			{
				["openId"] = other.Id,
				["name"] = other.Name,
				["level"] = other.Level,
				["totalHp"] = leader["status"]["hp"],
				["totalStr"] = leader["status"]["str"],
				["point"] = follow && follower ? 20 : follow || follower ? 10 : 5,
				["followState"] = follow && follower ? "FOLLOW_MUTUAL" : follow ? "FOLLOW" : follower ? "FOLLOWER" : "NONE",
				["status"] = leader["status"].DeepClone(),
				["lastLoginDate"] = other.LastLogin,
				["aliveTime"] = alive,
				["expireSeconds"] = alive,
				["crownCount"] = 0,
				["startFollowTime"] = start,
				["limitFollowTime"] = limit,
				["leagueRankId"] = other.Status["league"]["leagueRankId"],
			};
		}
	}
}
