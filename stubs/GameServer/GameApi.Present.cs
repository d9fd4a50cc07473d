// Stands in for the game API server: the present box, serial codes, missions, item exchanges, SNS share rewards and the review reward.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed partial class GameApi
	{
		void AddPresentApi()
		{
			// PostListDto / PostPullDto / PostPullsDto: pulling moves the gift to the user (a princess joins the list)
			_api["post/list"] = (u, p) => Posts(u);
			_api["post/pull"] = (u, p) => Pull(u, (long)p["postId"]);
			_api["post/pulls"] = (u, p) => new JObject { ["userPresentInfoList"] = new JArray(p["postIdList"].Select(id => Pull(u, (long)id))) };
			_api["serial/input"] = (u, p) =>
			{
				string code = (string)p["serialCode"];
				JObject serial = (JObject)_data.Game["serials"][code ?? ""];
				if (serial == null || !u.Serials.Add(code))
				{
					throw new ApiError("シリアルコードが正しくないか、使用済みです");
				}
				_users.AddPost(u, (JObject)serial["giftItem"], (string)serial["title"]);
				return Posts(u);
			};
			_api["app/review/complete"] = (u, p) =>
			{
				_users.AddPost(u, (JObject)_data.Game["reviewGift"], "レビューのお礼");
				Mission(u, "APP_REVIEW", 1);
				return Posts(u);
			};

			// UserMissionHistoryList / MissionIncentiveReceiveDto: a cleared mission's reward goes to the present box
			_api["mission/history/get"] = (u, p) => new JObject { ["missionHistory"] = MissionHistory(u) };
			_api["mission/incentive/receive"] = (u, p) =>
			{
				int id = (int)p["missionId"];
				JObject history = MissionHistory(u).Children<JObject>().FirstOrDefault(h => (int)h["id"] == id);
				if (history == null || (string)history["status"] != "CLEARED")
				{
					throw new ApiError("mission not cleared");
				}
				JObject mission = Missions().First(m => (int)m["id"] == id);
				foreach (JObject item in mission["itemData"] ?? new JArray())
				{
					_users.AddPost(u, item, (string)mission["title"]);
				}
				history["status"] = "RECEIVED";
				return new JObject { ["missionHistory"] = MissionHistory(u) };
			};

			// ExchangeIncentiveReceiveDto: spends the source item, gives the exchange's items (princesses through the present box)
			_api["item/exchange"] = (u, p) =>
			{
				int id = (int)p["exchangeId"];
				JObject ex = DataSet.Find(_data.Daily["itemExchange"], "exchangeId", id) ?? throw new ApiError("no exchange " + id);
				JArray historyList = (JArray)u.Status["itemExchangeHistory"];
				JObject history = DataSet.Find(historyList, "exchangeId", id);
				if (history == null)
				{
					historyList.Add(history = new JObject { ["exchangeId"] = id, ["count"] = 0 });
				}
				if ((int)ex["exchangeLimitCount"] > 0 && (int)history["count"] >= (int)ex["exchangeLimitCount"])
				{
					throw new ApiError("exchange limit");
				}
				_users.Give(u, (string)ex["sourceItemType"], -(int)ex["sourceItemCount"], (int)ex["sourceItemId"]);
				foreach (JObject item in ex["itemData"])
				{
					if ((string)item["type"] == "HIME")
					{
						_users.AddPost(u, item, "交換");
					}
					else
					{
						_users.Give(u, item);
					}
				}
				history["count"] = (int)history["count"] + 1;
				return new JObject { ["items"] = u.Items, ["itemExchangeHistory"] = historyList };
			};

			// UserSNSPostIncentiveHistoryDto: the share reward of master "share" (once when ontimeFlg); RECOVER fills the quest cost
			_api["share/history/get"] = (u, p) => new JObject { ["shareHistory"] = u.Status["snsPostIncentiveHistory"] };
			_api["share/incentive/receive"] = (u, p) =>
			{
				int id = (int)p["shareId"];
				JObject share = DataSet.Find(_data.Master["share"], "shareId", id) ?? throw new ApiError("no share " + id);
				JArray history = (JArray)u.Status["snsPostIncentiveHistory"];
				var answer = new JObject { ["shareItem"] = new JArray() };
				if (!(bool)share["ontimeFlg"] || DataSet.Find(history, "id", id) == null)
				{
					history.Add(new JObject { ["id"] = id, ["date"] = Users.Now });
					Reward(u, share, answer);
				}
				answer["shareHistory"] = history;
				return answer;
			};
		}

		/// <summary>Gives a share reward: its items, or a full quest cost for RECOVER (UserSNSPostIncentiveHistoryDto shareItem, cost).</summary>
		void Reward(User u, JObject share, JObject answer)
		{
			foreach (JObject item in share["shareItem"])
			{
				var itemData = new JObject { ["type"] = item["itemType"], ["id"] = 0, ["num"] = item["number"] };
				if ((string)item["itemType"] == "RECOVER")
				{
					Users.SetCost(u, (int)u.Base["maxQuestCost"]);
					answer["cost"] = u.Base["cost"];
				}
				else
				{
					_users.Give(u, itemData);
				}
				((JArray)answer["shareItem"]).Add(itemData);
			}
		}

		JObject Posts(User u)
		{
			u.Posts.RemoveAll(post => (ulong)post["endTime"] < Users.Now);
			return new JObject { ["post"] = new JArray(u.Posts) };
		}

		JObject Pull(User u, long postId)
		{
			JObject post = u.Posts.FirstOrDefault(x => (long)x["postId"] == postId) ?? throw new ApiError("no present " + postId);
			u.Posts.Remove(post);
			JObject item = (JObject)post["giftItem"];
			if ((string)item["type"] == "HIME")
			{
				return new JObject { ["giftHimeList"] = new JArray(_users.Give(u, item)) };
			}
			_users.Give(u, item);
			return new JObject { ["giftItem"] = item };
		}

		#region missions
		/// <summary>Every mission of the master (normal) and the daily data (daily, special).</summary>
		IEnumerable<JObject> Missions()
		{
			return _data.Master["normalMission"].Concat(_data.Daily["dailyMission"]).Concat(_data.Daily["specialMission"]).Cast<JObject>();
		}

		/// <summary>The user's UserMissionHistory: a mission opens when it has no previous mission or that one is received.</summary>
		JArray MissionHistory(User u)
		{
			JArray list = (JArray)u.Status["missionHistory"];
			foreach (JObject m in Missions())
			{
				JObject h = DataSet.Find(list, "id", (int)m["id"]);
				if (h == null)
				{
					list.Add(h = new JObject { ["id"] = m["id"], ["status"] = "CLOSED", ["stateValue"] = 0 });
				}
				int pre = (int?)m["preId"] ?? 0;
				if ((string)h["status"] == "CLOSED" && (pre == 0 || (string)DataSet.Find(list, "id", pre)?["status"] == "RECEIVED"))
				{
					h["status"] = "OPENED";
				}
				if ((string)h["status"] == "OPENED" && (int)h["stateValue"] >= (int)m["value"])
				{
					h["status"] = "CLEARED";
				}
			}
			return list;
		}

		/// <summary>
		/// Counts toward the missions of a condition (missionConditionType): adds value, or with absolute keeps the highest value seen
		/// (levels, login days); a mission naming an area or stage counts only there, and only while it is OPENED. Returns the histories
		/// this newly cleared that the client knows: the daily and special missions once it has the daily data (daily/get counts a login).
		/// </summary>
		List<JObject> Mission(User u, string condition, int value, bool absolute = false, int areaId = 0, int stageId = 0)
		{
			JArray list = MissionHistory(u);
			var changed = new List<JObject>();
			foreach (JObject m in Missions().Where(m => (string)m["missionConditionType"] == condition
				&& ((int?)m["areaId"] ?? 0) is int a && (a == 0 || a == areaId) && ((int?)m["stageId"] ?? 0) is int s && (s == 0 || s == stageId)))
			{
				JObject h = DataSet.Find(list, "id", (int)m["id"]);
				if ((string)h["status"] != "OPENED")
				{
					continue;
				}
				int before = (int)h["stateValue"];
				h["stateValue"] = absolute ? System.Math.Max(before, value) : before + value;
				if ((int)h["stateValue"] != before && (u.TotalLogin > 0 || DataSet.Find(_data.Master["normalMission"], "id", (int)m["id"]) != null))
				{
					changed.Add(h);
				}
			}
			MissionHistory(u);
			return changed.Where(h => (string)h["status"] == "CLEARED").ToList();
		}
		#endregion
	}
}
