// Stands in for the game API server: users (regist, platform connect, load, update, search), master data, daily data, novels, invites.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed partial class GameApi
	{
		void AddUserApi()
		{
			// UserRegistDto: a new user with the starting princesses, tied to the platform user
			_api["user/regist"] = (u, p) =>
			{
				User user = _users.Create((string)p["parrotToken"]);
				return new JObject { ["userId"] = user.Id, ["gameToken"] = user.Token, ["userStatus"] = user.Status, ["uukey"] = (string)p["uukey"] ?? Guid.NewGuid().ToString("N") };
			};
			// ParrotConnectDto: the user of this platform token (155 PARROT_USER_NOT_FOUND sends the game to registration)
			_api["parrot/connect"] = (u, p) =>
			{
				User user = _users.ByParrot((string)p["parrotToken"]) ?? throw new ApiError("parrot user not found", 155, 101);
				return new JObject { ["userId"] = user.Id, ["gameAuthId"] = user.Token, ["expire"] = Users.Now + 86400000UL };
			};
			// UserConnectDto: only the user's own game token connects
			_api["user/connect"] = (u, p) => (string)p["gtz"] == u.Token ? new JObject { ["name"] = u.Name, ["stampGetFlg"] = false } : throw new ApiError("bad game token", 156, 101);
			// UserTicketDto: sign-in (Ameba) never issues a one-time ticket here
			_api["user/load/ticket"] = (u, p) => throw new ApiError("no ticket", 156, 101);
			_api["exchange/execute/ios"] = (u, p) => throw new ApiError("no value exchange on this platform", 156, 101);
			_api["parrot/user/load"] = (u, p) => u.Status;
			_api["user/update"] = (u, p) =>
			{
				u.Status["name"] = (string)p["name"];
				if (p["birth"] != null)
				{
					u.Status["birthDay"] = ulong.Parse(((string)p["birth"]).Replace("-", ""));
				}
				return new JObject();
			};
			_api["user/search"] = (u, p) =>
			{
				User other = _users.ByOpenId((ulong)p["targetOpenId"]);
				return new JObject { ["searchUser"] = other == null || other == u ? null : _users.Guest(u, other) };
			};

			_api["master/get"] = (u, p) => _data.Master;
			_api["master/get/hime"] = (u, p) => _data.HimeProto(Ints(p["ids"]));
			_api["master/get/tips"] = (u, p) => new JObject { ["tips"] = _data.Game["tips"] };
			_api["master/get/evolution/material"] = (u, p) => new JObject { ["infos"] = _data.Game["evolution"] };
			_api["daily/get"] = Daily;
			// AssetNewDto: every bundle (asset/<path&gt; serves it)
			_api["asset/new"] = (u, p) => _data.AssetNew;

			// NovelListDto / NovelInfoDto: the scripts under Data/novel
			_api["novel/list"] = (u, p) => new JObject { ["novelList"] = _data.Game["novels"] };
			_api["novel/get"] = (u, p) => new JObject
			{
				["novel"] = new JArray(p["novelKey"].Select(k => new JObject { ["key"] = k, ["text"] = _data.Novel((string)k) ?? throw new ApiError("no novel " + k) })),
			};

			// UserInviteFriendDto: entering another player's id gives both the invite present once
			_api["invite/get/status"] = (u, p) => Invite(u);
			_api["invite/input"] = (u, p) =>
			{
				User other = _users.ByOpenId((ulong)p["targetOpenId"]);
				if (other == null || other == u || u.InviteCount > 0)
				{
					throw new ApiError("invite refused");
				}
				u.InviteCount++;
				other.InviteCount++;
				foreach (User one in new[] { u, other })
				{
					_users.AddPost(one, (JObject)_data.Game["inviteGift"], "招待プレゼント");
				}
				return Invite(u);
			};
			_api["invite/send/complete"] = (u, p) =>
			{
				Mission(u, "FRIEND_INVITE", 1);
				return new JObject { ["missionHistory"] = u.Status["missionHistory"] };
			};
		}

		JObject Invite(User u)
		{
			return new JObject
			{
				["inviteId"] = 1, ["lvLimit"] = 0, ["inviteCount"] = u.InviteCount, ["inpuLimitCount"] = 1,
				["inviteFriendCount"] = u.InviteCount, ["inviteLimitCount"] = 10, ["start"] = 0, ["end"] = 0,
				["post"] = new JArray(new JObject { ["postId"] = 0, ["title"] = "招待プレゼント", ["giftItem"] = _data.Game["inviteGift"], ["startTime"] = 0, ["endTime"] = 0, ["mesg"] = "" }),
			};
		}

		/// <summary>
		/// DailyDataDto: the daily document with the server time, the user's gacha draw counts and, once a day, the login bonus
		/// (the next day's gift of game.json loginBonus goes to the user; point is the user's point after it).
		/// </summary>
		object Daily(User u, JObject p)
		{
			var daily = (JObject)_data.Daily.DeepClone();
			DateTime jst = DateTime.UtcNow.AddHours(9);
			ulong today = ulong.Parse(jst.ToString("yyyyMMdd"));
			daily["time"] = u.LastLogin = Users.Now;
			daily["inviteFriend"] = Invite(u);
			foreach (JObject gacha in daily["gacha"])
			{
				gacha["drawCount"] = u.GachaDraws.TryGetValue((int)gacha["id"], out int n) ? n : 0;
			}
			if ((ulong)u.Base["lastBonusDay"] != today)
			{
				bool continued = (ulong)u.Base["lastBonusDay"] == ulong.Parse(jst.AddDays(-1).ToString("yyyyMMdd"));
				u.Base["continueLoginDays"] = continued ? (int)u.Base["continueLoginDays"] + 1 : 1;
				u.Base["lastBonusDay"] = today;
				u.TotalLogin++;
				JArray table = (JArray)_data.Game["loginBonus"];
				int day = (u.TotalLogin - 1) % table.Count + 1;
				_users.Give(u, table[day - 1]);
				Mission(u, "TOTAL_LOGIN", u.TotalLogin, true);
				Mission(u, "CONTINUE_LOGIN", (int)u.Base["continueLoginDays"], true);
				daily["loginBonus"] = new JObject
				{
					["point"] = u.Base["point"],
					["lastBonusDay"] = today,
					["loginBonus"] = new JArray(table.Select((item, i) => new JObject { ["day"] = i + 1, ["giftItem"] = item })),
					["bonusDay"] = day,
					["totalDay"] = u.TotalLogin,
					["sheetId"] = 0,
					["giftPoint"] = 0,
				};
			}
			return daily;
		}
	}
}
