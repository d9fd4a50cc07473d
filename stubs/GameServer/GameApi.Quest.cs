// Stands in for the game API server: quests (start, end, league battles), helpers and follows, rankings.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed partial class GameApi
	{
		void AddQuestApi()
		{
			_api["quest/start"] = QuestStart;
			_api["quest/end"] = QuestEnd;

			// GuestHimeListDto: the players this user does not follow (those come as friends), up to 12 (QUEST_FRIEND_LIST_MAX)
			_api["follow/get/guest"] = (u, p) => new JObject
			{
				["guests"] = new JArray(_users.All.Where(o => o != u && !u.Follows.Contains(o.Id)).Take(12).Select(o => _users.Guest(u, o))),
			};
			// FriendsStatus: everyone this user follows or is followed by
			_api["follow/get/friends"] = (u, p) => new JObject
			{
				["friends"] = new JArray(_users.All.Where(o => o != u && (u.Follows.Contains(o.Id) || o.Follows.Contains(u.Id))).Select(o => _users.Guest(u, o))),
			};
			// NextGuestDto: following is refused past maxFollowCt
			_api["follow/following"] = (u, p) =>
			{
				User other = Other(u, p);
				if (!u.Follows.Contains(other.Id))
				{
					if (u.Follows.Count >= (int)u.Base["maxFollowCt"])
					{
						throw new ApiError("フォロー数が上限です");
					}
					u.Follows.Add(other.Id);
					u.FollowTimes[other.Id] = Users.Now;
				}
				return NextGuest(u, other);
			};
			_api["follow/unfollow"] = (u, p) =>
			{
				User other = Other(u, p);
				u.Follows.Remove(other.Id);
				return NextGuest(u, other);
			};
			_api["follow/release/follower"] = (u, p) =>
			{
				User other = Other(u, p);
				other.Follows.Remove(u.Id);
				return NextGuest(u, other);
			};

			// RankingDataDto / RankingSelfDataDto (ranking events) and their league event forms
			_api["ranking/get"] = (u, p) => new JObject { ["ranking"] = Ranking(u, "r" + p["rankingId"], (int)p["from"], (int)p["to"]) };
			_api["ranking/get/self"] = (u, p) => RankingSelf(u, "r" + p["rankingId"], (int?)p["rankingId"] ?? 0, (int?)p["limit"] ?? 10);
			// the league event ranks each day's points: "before" days back is that day's ranking
			_api["ranking/league/get"] = (u, p) => new JObject { ["ranking"] = Ranking(u, Users.LeagueDay(p["leagueEventId"], (int?)p["before"] ?? 0), (int)p["from"], (int)p["to"]) };
			_api["ranking/league/get/self"] = (u, p) => RankingSelf(u, Users.LeagueDay(p["leagueEventId"], (int?)p["before"] ?? 0), (int?)p["leagueEventId"] ?? 0, (int?)p["limit"] ?? 10);
			// FriendScoreRankingDto: the user and the players they follow, by their high score on the stage
			_api["quest/ranking"] = (u, p) =>
			{
				int areaId = (int?)p["areaId"] ?? 0, stageId = (int?)p["stageId"] ?? 0;
				var list = _users.All.Where(o => o == u || u.Follows.Contains(o.Id))
					.Select(o => (user: o, score: (int?)StageStatus(o, areaId, stageId, false)?["highScore"] ?? 0))
					.OrderByDescending(x => x.score).ToList();
				return new JObject { ["userRankList"] = new JArray(list.Select((x, i) => RankingRow(u, x.user, x.score, i + 1))) };
			};
		}

		User Other(User u, JObject p)
		{
			User other = _users.ByOpenId((ulong)p["targetOpenId"]);
			return other == null || other == u ? throw new ApiError("no such user") : other;
		}

		JObject NextGuest(User u, User other)
		{
			JObject g = _users.Guest(u, other);
			return new JObject { ["point"] = g["point"], ["followState"] = g["followState"], ["aliveTime"] = g["aliveTime"], ["startFollowTime"] = g["startFollowTime"], ["limitFollowTime"] = g["limitFollowTime"], ["stampGetFlg"] = false };
		}

		#region quest
		/// <summary>
		/// QuestDataDto: checks the stage and the quest cost (the league life in a league area), spends it and the items used,
		/// and lays out the stage's battles (game.json "stages" maps "areaId/stageId" to a "layouts" entry; each treasure gets an itemKey, kept with its battle); the helper gives their point.
		/// </summary>
		object QuestStart(User u, JObject p)
		{
			int areaId = (int)p["areaId"], stageId = (int)p["stageId"];
			JObject leagueRank = LeagueRank(areaId);
			if (leagueRank != null && stageId == 0)
			{
				// リーグ戦はステージを選ばない (stageId 0): ユーザーの段位のエリアの先頭ステージで戦う
				areaId = (int)DataSet.Find(_data.Master["league"]["leagueRank"], "leagueRankId", (int)u.Status["league"]["leagueRankId"])["areaId"];
				stageId = (int)_data.Master["questStage"].Where(s => (int)s["areaId"] == areaId).OrderBy(s => (int)s["order"]).First()["id"];
			}
			JObject stage = QuestStage(stageId, areaId) ?? throw new ApiError("no stage " + stageId);
			JObject layout = (JObject)_data.Game["layouts"][(string)_data.Game["stages"][areaId + "/" + stageId] ?? ""] ?? throw new ApiError("no layout for stage " + areaId + "/" + stageId);
			var answer = new JObject();
			var rivals = new List<User>();
			if (leagueRank != null)
			{
				JObject cost = LeagueCost(u);
				if ((int)cost["cost"] < 1)
				{
					throw new ApiError("ライフが足りません");
				}
				cost["cost"] = (int)cost["cost"] - 1;
				cost["costTime"] = Users.Now;
				rivals = _users.All.Where(o => o != u).Take(3).ToList();
				answer["league"] = new JObject { ["leagueCost"] = cost, ["leagueChallangeCount"] = 1, ["novel"] = null };
				answer["leagueRivals"] = new JArray(rivals.Select(o => _users.Guest(u, o)));
			}
			else
			{
				int cost = Users.Cost(u);
				if (cost < (int)stage["cost"])
				{
					throw new ApiError("コストが足りません");
				}
				Users.SetCost(u, cost - (int)stage["cost"]);
			}
			foreach (JObject item in p["useItem"] ?? new JArray())
			{
				_users.Give(u, null, -(int)item["num"], (int)item["id"]);
			}

			ulong guestOpenId = (ulong?)p["guestOpenId"] ?? 0;
			User guest = guestOpenId == 0 ? null : _users.ByOpenId(guestOpenId);
			if (guest != null)
			{
				_users.Give(u, "POINT", (int)_users.Guest(u, guest)["point"]);
			}
			int itemKey = 1;
			var battles = new JArray();
			var itemBattles = new JObject();
			foreach (JObject b in layout["battles"])
			{
				var battle = (JObject)b.DeepClone();
				foreach (JObject obj in battle["battleObject"].Concat(battle["boss"]?.Type == JTokenType.Object ? new[] { battle["boss"] } : new JToken[0]))
				{
					if (obj["treasure"]?.Type == JTokenType.Object)
					{
						itemBattles[itemKey.ToString()] = battles.Count;
						obj["treasure"]["itemKey"] = itemKey++;
					}
				}
				// LeagueRivalDto: the rivals' scores once this battle is over (level x 100 a battle), shown before the next one
				if (leagueRank != null)
				{
					battle["leagueRivals"] = new JArray(rivals.Select(o => new JObject { ["openId"] = o.Id, ["resultScore"] = o.Level * 100 * (battles.Count + 1), ["isPerfect"] = false }));
				}
				battles.Add(battle);
			}
			JObject area = QuestArea(areaId);
			u.Quest = new JObject { ["questKey"] = Guid.NewGuid().ToString("N"), ["areaId"] = areaId, ["stageId"] = stageId, ["itemBattles"] = itemBattles };
			answer["cost"] = u.Base["cost"];
			answer["quest"] = new JObject
			{
				["areaId"] = areaId, ["stageId"] = stageId, ["questKey"] = u.Quest["questKey"],
				["gameMoney"] = layout["gameMoney"], ["animationFlg"] = false, ["encountBossFlg"] = false,
				["battle"] = battles, ["guerrillaBattle"] = null,
				["dropCount"] = 0, ["notDropCount"] = 0, ["guerrillaDropCount"] = 0, ["guerrillaNotDropCount"] = 0,
				["areaName"] = area["name"], ["stageName"] = stage["name"], ["mapId"] = stage["mapId"], ["wallId"] = 0,
			};
			answer["nextGuest"] = guest == null ? null : NextGuest(u, guest);
			answer["activeItemEffects"] = u.Status["activeItemEffects"];
			JToken deck = u.Status["decks"].FirstOrDefault(d => (int)d["deckId"] == (int)p["activeDeckId"]) ?? u.Status["decks"][0];
			u.Status["activeDeckId"] = deck["deckId"];
			answer["himeList"] = new JArray(deck["orgIds"].Select(id => Users.Hime(u, (int)id)).Where(h => h != null));
			answer["guestHime"] = guest == null ? null : _users.Guest(u, guest)["status"];
			return answer;
		}

		/// <summary>
		/// QuestResultDataDto: on a clear pays what the game reports (reward exp, game money, items; a princess becomes a rewardHime),
		/// raises the party's love by one, clears the stage and opens the next one (next stage of the area, else the first stage of
		/// the areas that wait for this one), scores the play from the log (as the game's result does), and counts the event points, their rewards and missions.
		/// </summary>
		object QuestEnd(User u, JObject p)
		{
			if (u.Quest == null || (string)u.Quest["questKey"] != (string)p["questKey"])
			{
				throw new ApiError("no such quest", 2, 104);
			}
			int areaId = (int)u.Quest["areaId"], stageId = (int)u.Quest["stageId"];
			JObject itemBattles = (JObject)u.Quest["itemBattles"];
			u.Quest = null;
			bool clear = (string)p["questResult"] == "GAME_CLEAR";
			JToken log = p["log"], reward = p["reward"];
			JObject leagueRank = LeagueRank(areaId);
			var answer = new JObject
			{
				["stampGetFlg"] = false, ["rewardHime"] = new JArray(), ["loveUpHime"] = new JArray(), ["appReview"] = false,
				["missionHistory"] = new JArray(), ["lastClearDate"] = Users.Now, ["rank"] = "C", ["score"] = 0,
			};
			int perfect = (int?)log?["perfect"] ?? 0, great = (int?)log?["great"] ?? 0, maxCombo = (int?)log?["maxCombo"] ?? 0, turn = (int?)log?["turn"] ?? 0;
			int score = Score(log, reward, itemBattles);
			var changed = new List<JObject>();
			if (clear)
			{
				AddUserExp(u, (int?)reward?["exp"] ?? 0);
				_users.Give(u, "GAME_MONEY", (int?)reward?["gameMoney"] ?? 0);
				foreach (JObject item in reward?["getItem"] ?? new JArray())
				{
					JObject hime = _users.Give(u, item);
					if ((string)item["type"] == "HIME")
					{
						((JArray)answer["rewardHime"]).Add(new JObject { ["key"] = item["itemKey"], ["visual"] = item["visual"], ["isNew"] = false, ["hime"] = hime });
					}
				}
				foreach (JObject hime in ((JArray)u.Status["decks"].First(d => (int)d["deckId"] == (int)u.Status["activeDeckId"])["orgIds"]).Select(id => Users.Hime(u, (int)id)).Where(h => h != null))
				{
					hime["status"]["love"] = Math.Min((int)hime["status"]["loveMax"], (int)hime["status"]["love"] + 1);
					((JArray)answer["loveUpHime"]).Add(hime);
				}
				JObject stageStatus = StageStatus(u, areaId, stageId, true);
				string rank = turn <= 10 ? "S" : turn <= 20 ? "A" : "B";
				if (GameRank(rank) > GameRank((string)stageStatus["highRank"]))
				{
					stageStatus["highRank"] = rank;
				}
				stageStatus["highScore"] = Math.Max((int)stageStatus["highScore"], score);
				stageStatus["state"] = "CLEAR";
				stageStatus["lastClearDate"] = Users.Now;
				answer["rank"] = rank;
				answer["score"] = score;
				answer["openStage"] = OpenNext(u, areaId, stageId);
				changed.AddRange(Mission(u, "QUEST_CLEAR", 1, false, areaId, stageId));
				changed.AddRange(Mission(u, "SCORE", score, true, areaId, stageId));
				changed.AddRange(Mission(u, "PERFECT", perfect));
				changed.AddRange(Mission(u, "COMBO", maxCombo, true));
				changed.AddRange(Mission(u, "PRINCE_LV", u.Level, true));
				if (rank == "S")
				{
					changed.AddRange(Mission(u, "CROWN", 1, false, areaId, stageId));
				}
			}
			else
			{
				JObject stageStatus = StageStatus(u, areaId, stageId, true);
				if ((string)stageStatus["state"] != "CLEAR")
				{
					stageStatus["state"] = "ENTER";
				}
			}
			answer["missionHistory"] = new JArray(changed.Distinct());
			answer["userBase"] = u.Base;

			var detail = new JObject
			{
				["turnCt"] = turn, ["turnBonus"] = 0, ["maxComboCt"] = maxCombo, ["maxComboBonus"] = 0, ["perfectCt"] = perfect, ["perfectBonus"] = 0,
				["greatCt"] = great, ["greatBonus"] = 0, ["difficultyBonus"] = 0, ["rareBossBonus"] = 0, ["pointUpItemBonus"] = 0, ["specialEffectBonus"] = 0, ["scoreBonus"] = score,
			};
			JObject ranking = DataSet.Find(_data.Daily["questAreaRanking"], "id", areaId);
			JObject tower = DataSet.Find(_data.Daily["questAreaTower"], "id", areaId);
			if (ranking != null)
			{
				string key = "r" + ranking["rankingId"];
				detail["pointUpItemBonus"] = PointUpBonus(u, score);
				int point = score + (int)detail["pointUpItemBonus"], total = AddPoint(u, key, point);
				PayIncentives(u, ranking["pointIncentive"], total - point, total, (string)ranking["name"]);
				answer["rankingEventResult"] = new JObject { ["pointDetail"] = detail, ["point"] = point, ["totalPoint"] = total, ["selfRanking"] = RankingSelf(u, key, (int)ranking["rankingId"], 10) };
			}
			else if (tower != null)
			{
				int towerScore = (int?)reward?["resultGetTowerScore"] ?? 0, towerItem = (int?)reward?["resultGetTowerItem"] ?? 0;
				int towerTotal = TowerItem(u, (int)tower["towerId"], "TOWER_SCORE", towerScore);
				PayIncentives(u, tower["pointIncentive"], towerTotal - towerScore, towerTotal, (string)tower["name"]);
				answer["towerEventResult"] = new JObject
				{
					["point"] = towerScore, ["totalPoint"] = towerTotal,
					["towerItemCount"] = towerItem, ["totalTowerItemCount"] = TowerItem(u, (int)tower["towerId"], "TOWER_ITEM", towerItem), ["pointDetail"] = detail,
				};
			}
			else if (leagueRank != null)
			{
				answer["league"] = LeagueEnd(u, clear, score);
			}
			return answer;
		}

		static int GameRank(string rank) => rank switch { "S" => 4, "A" => 3, "B" => 2, "C" => 1, _ => 0 };

		/// <summary>
		/// The play's score by the game's rule (TempQuestStatus.GetScore), the sum of its battles in the log: the clear score (normal 1000,
		/// boss and mid boss 3000, rare boss 5000, less 100 a turn after the first) and the QUEST_SCORE items found in that battle,
		/// times 1 + 0.1 for each perfect battle just before it, rounded up.
		/// </summary>
		static int Score(JToken log, JToken reward, JObject itemBattles)
		{
			List<JToken> battles = log?["battles"]?.ToList() ?? new List<JToken>();
			int score = 0;
			for (int i = 0; i < battles.Count; i++)
			{
				string type = (string)battles[i]["battleType"];
				int one = Math.Max(0, (type == "BOSS" || type == "MID_BOSS" ? 3000 : type == "RARE_BOSS" ? 5000 : 1000) - Math.Max(0, (int)battles[i]["turn"] - 1) * 100);
				one += (reward?["getItem"] ?? new JArray()).Where(item => (string)item["type"] == "QUEST_SCORE" && (int?)itemBattles?[(string)item["itemKey"]] == i).Sum(item => (int)item["num"]);
				int perfects = battles.Take(i).Reverse().TakeWhile(b => (bool)b["perfectFlg"]).Count();
				score += (int)Math.Ceiling(one * (1.0f + 0.1f * perfects));
			}
			return score;
		}

		/// <summary>User exp: level x 100 to the next level; a level up refills the quest cost.</summary>
		void AddUserExp(User u, int exp)
		{
			JObject b = u.Base;
			b["exp"] = (int)b["exp"] + exp;
			b["userLevelupStatus"] = new JArray();
			while ((int)b["exp"] >= (int)b["levelupExp"])
			{
				b["exp"] = (int)b["exp"] - (int)b["levelupExp"];
				b["level"] = (int)b["level"] + 1;
				b["levelupExp"] = Users.LevelupExp((int)b["level"]);
				((JArray)b["userLevelupStatus"]).Add(new JObject { ["level"] = b["level"], ["levelupExp"] = b["levelupExp"] });
				Users.SetCost(u, (int)b["maxQuestCost"]);
			}
		}

		/// <summary>A stage (stage ids count within an area) of the master or of the daily events (ranking, tower areas).</summary>
		JObject QuestStage(int stageId, int areaId)
		{
			return _data.Master["questStage"].Concat(_data.Daily["questStage"]).Concat(_data.Daily["questStageRanking"]).Concat(_data.Daily["questStageTower"])
				.OfType<JObject>().FirstOrDefault(s => (int)s["areaId"] == areaId && (int)s["id"] == stageId);
		}

		JObject QuestArea(int areaId)
		{
			return DataSet.Find(_data.Master["questArea"].Concat(_data.Daily["questArea"]).Concat(_data.Daily["questAreaRanking"]).Concat(_data.Daily["questAreaTower"]).Concat(_data.Daily["questAreaLeagueEvent"]), "id", areaId);
		}

		/// <summary>The user's UserQuestStageStatus of a stage (made when create is set).</summary>
		JObject StageStatus(User u, int areaId, int stageId, bool create)
		{
			JArray areas = (JArray)u.Status["userQuest"];
			JObject area = DataSet.Find(areas, "id", areaId);
			if (area == null)
			{
				if (!create)
				{
					return null;
				}
				areas.Add(area = new JObject { ["id"] = areaId, ["stage"] = new JArray() });
			}
			JObject stage = DataSet.Find(area["stage"], "id", stageId);
			if (stage == null && create)
			{
				((JArray)area["stage"]).Add(stage = new JObject { ["id"] = stageId, ["state"] = "OPEN", ["dropCt"] = 0, ["lastClearDate"] = 0, ["highRank"] = "NONE", ["highScore"] = 0 });
			}
			return stage;
		}

		/// <summary>Opens the next stage of the area, else the first stage of each locked area whose condition is this area (QuestOpenStageInfo).</summary>
		JObject OpenNext(User u, int areaId, int stageId)
		{
			var stages = _data.Master["questStage"].Where(s => (int)s["areaId"] == areaId).OrderBy(s => (int)s["order"]).ToList();
			int index = stages.FindIndex(s => (int)s["id"] == stageId);
			JToken next = index >= 0 && index + 1 < stages.Count ? stages[index + 1] : null;
			if (next == null)
			{
				JToken area = _data.Master["questArea"].FirstOrDefault(a => (string)a["questBaseState"] == "LOCK" && (int)a["conditions"] == areaId);
				next = area == null ? null : _data.Master["questStage"].Where(s => (int)s["areaId"] == (int)area["id"]).OrderBy(s => (int)s["order"]).FirstOrDefault();
			}
			if (next == null || StageStatus(u, (int)next["areaId"], (int)next["id"], false) != null)
			{
				return null;
			}
			StageStatus(u, (int)next["areaId"], (int)next["id"], true);
			return new JObject { ["areaId"] = next["areaId"], ["stageId"] = next["id"] };
		}
		#endregion

		#region league
		/// <summary>The league rank (master league) whose area this is, or null.</summary>
		JObject LeagueRank(int areaId)
		{
			return _data.Master["league"]["leagueRank"].Children<JObject>().FirstOrDefault(r => (int)r["areaId"] == areaId)
				?? (DataSet.Find(_data.Daily["questAreaLeagueEvent"], "id", areaId) is JObject e ? DataSet.Find(_data.Master["league"]["leagueRank"], "leagueRankId", (int)e["leagueRankId"]) : null);
		}

		/// <summary>LeagueCostDto: the life now (one back per recoveryTime since costTime).</summary>
		static JObject LeagueCost(User u)
		{
			JObject cost = (JObject)u.Status["league"]["leagueCost"];
			int now = (int)cost["cost"], max = (int)cost["maxCost"];
			if (now < max)
			{
				cost["cost"] = (int)Math.Min(max, now + (long)(Users.Now - (ulong)cost["costTime"]) / (long)(ulong)cost["recoveryTime"]);
			}
			return cost;
		}

		/// <summary>
		/// LeagueResultDto: a win gives 10 league points; reaching the next rank's need moves the user up a rank (with the league items of game.json);
		/// the league event held for the rank counts the score as its points.
		/// </summary>
		JObject LeagueEnd(User u, bool win, int score)
		{
			JObject league = (JObject)u.Status["league"];
			int point = win ? 10 : 0;
			league["totalLeaguePoint"] = (int)league["totalLeaguePoint"] + point;
			league["lastLeagueRankId"] = league["leagueRankId"];
			league["lastNecessaryLeaguePoint"] = league["necessaryLeaguePoint"];
			JArray items = (JArray)_data.Game["leagueItems"];
			var result = new JObject { ["leaguePoint"] = point, ["leagueCost"] = LeagueCost(u), ["leagueItems"] = win ? items : new JArray() };
			if (win)
			{
				foreach (JObject item in items)
				{
					_users.Give(u, item);
				}
			}
			bool last = DataSet.Find(_data.Master["league"]["leagueRank"], "leagueRankId", (int)league["leagueRankId"] + 1) == null;
			if ((int)league["totalLeaguePoint"] >= (int)league["necessaryLeaguePoint"] && !last)
			{
				league["leagueRankId"] = (int)league["leagueRankId"] + 1;
				league["necessaryLeaguePoint"] = (int)league["necessaryLeaguePoint"] + 100;
				result["userLeagueRankUpStatus"] = new JObject { ["leagueRankId"] = league["leagueRankId"], ["isRankDown"] = false, ["leagueItems"] = new JArray() };
			}
			result["necessaryLeaguePoint"] = league["necessaryLeaguePoint"];
			JObject leagueEvent = _data.Daily["questAreaLeagueEvent"].Children<JObject>().FirstOrDefault(e => (int)e["leagueRankId"] == (int)league["lastLeagueRankId"]);
			if (leagueEvent != null)
			{
				// the day's points rank the player; the event's total is the user's LEAGUE_EVENT_ITEM, whose points pay the event's rewards
				string key = Users.LeagueDay(leagueEvent["leagueEventId"], 0);
				AddPoint(u, key, score);
				int total = (int)_users.Give(u, "LEAGUE_EVENT_ITEM", score)["num"];
				JToken incentives = DataSet.Find(_data.Daily["leagueEventPointIncentives"], "leagueEventId", (int)leagueEvent["leagueEventId"])?["pointIncentives"];
				result["eventResult"] = new JObject
				{
					["leagueEventPoint"] = score, ["pointUpItemBonus"] = 0, ["totalLeagueEventPoint"] = total, ["incentives"] = PayIncentives(u, incentives, total - score, total, (string)leagueEvent["name"]),
					["neighborhood"] = RankingSelf(u, key, (int)leagueEvent["leagueEventId"], 10),
				};
			}
			return result;
		}
		#endregion

		#region ranking
		/// <summary>Adds to the user's item of that type for that tower (TOWER_ITEM the tower's exchange spends, TOWER_SCORE the tower top shows); the total held.</summary>
		int TowerItem(User u, int towerId, string type, int num)
		{
			int id = (int)_data.ItemOfType(type)["id"];
			JObject item = u.Items.Children<JObject>().FirstOrDefault(i => (int)i["id"] == id && (string)i["eventType"] == "TOWER" && (int)i["eventId"] == towerId);
			if (item == null)
			{
				u.Items.Add(item = new JObject { ["id"] = id, ["num"] = 0, ["eventId"] = towerId, ["eventType"] = "TOWER" });
			}
			item["num"] = (int)item["num"] + num;
			return (int)item["num"];
		}

		/// <summary>The bonus of an active RANKING_POINT_UP item: its effectValue percent of the points (the game shows effectValue x 0.01).</summary>
		int PointUpBonus(User u, int point)
		{
			JObject item = u.Status["activeItemEffects"].Where(e => (ulong)e["endTime"] > Users.Now).Select(e => _data.Item((int)e["itemId"])).FirstOrDefault(i => (string)i?["itemType"] == "RANKING_POINT_UP");
			return item == null ? 0 : point * (int)item["effectValue"] / 100;
		}

		/// <summary>PointIncentiveInfo list: each incentive whose point the total passed, from before to after, sends its items to the present box.</summary>
		JArray PayIncentives(User u, JToken incentives, int before, int after, string title)
		{
			var paid = new JArray();
			foreach (JObject incentive in (incentives ?? new JArray()).Where(i => before < (int)i["point"] && (int)i["point"] <= after))
			{
				foreach (JObject item in incentive["item"])
				{
					_users.AddPost(u, item, title);
				}
				paid.Add(incentive);
			}
			return paid;
		}

		static int AddPoint(User u, string key, int point)
		{
			u.RankingPoint[key] = (u.RankingPoint.TryGetValue(key, out int now) ? now : 0) + point;
			return u.RankingPoint[key];
		}

		/// <summary>Every user with points in a ranking, best first.</summary>
		List<(User user, int point)> Ranked(string key)
		{
			return _users.All.Where(o => o.RankingPoint.ContainsKey(key)).Select(o => (o, o.RankingPoint[key])).OrderByDescending(x => x.Item2).ToList();
		}

		/// <summary>RankingHimeStatus rows from rank "from" to "to".</summary>
		JArray Ranking(User u, string key, int from, int to)
		{
			var ranked = Ranked(key);
			return new JArray(ranked.Select((x, i) => (x, rank: i + 1)).Where(r => r.rank >= from && r.rank <= to).Select(r => RankingRow(u, r.x.user, r.x.point, r.rank)));
		}

		/// <summary>RankingSelfDataDto: the user's rank (count) and the rows around it.</summary>
		JObject RankingSelf(User u, string key, int id, int limit)
		{
			var ranked = Ranked(key);
			int self = ranked.FindIndex(x => x.user == u);
			int first = Math.Max(0, (self < 0 ? ranked.Count : self) - limit / 2);
			return new JObject
			{
				["rankingId"] = id,
				["count"] = self + 1,
				["ranking"] = new JArray(ranked.Skip(first).Take(limit).Select((x, i) => RankingRow(u, x.user, x.point, first + i + 1))),
			};
		}

		JObject RankingRow(User me, User other, int point, int rank)
		{
			JObject g = _users.Guest(me, other);
			return new JObject { ["id"] = rank, ["openId"] = other.Id, ["name"] = other.Name, ["point"] = point, ["rank"] = rank, ["princess"] = g["status"], ["followState"] = g["followState"], ["lv"] = other.Level };
		}
		#endregion
	}
}
