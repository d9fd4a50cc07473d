// Stands in for the game API server: parties and princess growth (level-up, evolution, abilities, sale, favourites).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed partial class GameApi
	{
		void AddHimeApi()
		{
			// SimpleDto: the active deck's princesses in order (replace1), or every deck (replace2); a deck over maxPartyCost is refused
			_api["party/replace1"] = (u, p) =>
			{
				JToken deck = u.Status["decks"].First(d => (int)d["deckId"] == (int)u.Status["activeDeckId"]);
				List<int> orgIds = Ints(p["partyHimeOrgId"]);
				SetDeck(u, deck, Enumerable.Range(0, 4).Select(i => i < orgIds.Count ? orgIds[i] : 0).ToList());
				return new JObject { ["response"] = 1 };
			};
			_api["party/replace2"] = (u, p) =>
			{
				foreach (JObject d in p["decks"])
				{
					JToken deck = u.Status["decks"].FirstOrDefault(x => (int)x["deckId"] == (int)d["deckId"]) ?? throw new ApiError("no deck " + d["deckId"]);
					SetDeck(u, deck, Ints(d["orgIds"]));
				}
				u.Status["activeDeckId"] = p["activeDeckId"];
				return new JObject { ["response"] = 1 };
			};

			// HimeLevelUpDto: the materials' exp goes to the base (their lvupMoney is paid in game money, the rest answered); one HimeLevelUpStatus per level gained
			_api["hime/levelup"] = (u, p) =>
			{
				JObject hime = MyHime(u, (int)p["baseOrgId"]);
				List<JObject> mtrl = Materials(u, hime, p["mtrlOrgIds"]);
				_users.Give(u, "GAME_MONEY", -mtrl.Sum(m => (int)m["material"]["lvupMoney"]));
				int before = (int)hime["status"]["level"];
				_users.SetHime(hime, (int)hime["status"]["id"], (int)hime["exp"] + mtrl.Sum(m => (int)m["material"]["exp"]));
				Users.RemoveHime(u, mtrl.Select(m => (int)m["orgId"]));
				var levelup = new JArray();
				for (int level = before + 1; level <= (int)hime["status"]["level"]; level++)
				{
					JObject info = _data.HimeInfo((int)hime["status"]["id"]);
					levelup.Add(new JObject { ["level"] = level, ["hp"] = (int)info["hp"] + (int)info["hp"] * (level - 1) / 10, ["str"] = (int)info["str"] + (int)info["str"] * (level - 1) / 10 });
				}
				Mission(u, "PRINCESS_LEVELUP", levelup.Count);
				return new JObject { ["hime"] = hime, ["levelupStatus"] = levelup, ["ratio"] = 1f, ["gameMoney"] = u.Base["gameMoney"] };
			};
			// HimeUpdateDto: the base becomes the evolution target (level 1, love kept) when the materials cover the target's list; costs the base's evoMoney (the rest answered)
			_api["hime/evolution"] = (u, p) =>
			{
				JObject hime = MyHime(u, (int)p["baseOrgId"]);
				int target = (int)p["revMstId"];
				JObject evolution = DataSet.Find(_data.HimeInfo((int)hime["status"]["id"])["evolution"], "id", target) ?? throw new ApiError("cannot evolve to " + target);
				List<JObject> mtrl = Materials(u, hime, p["mtrlOrgIds"]);
				foreach (JObject need in evolution["material"] ?? new JArray())
				{
					if (mtrl.Count(m => (int)m["status"]["id"] == (int)need["himeId"]) < (int)need["num"])
					{
						throw new ApiError("missing material " + need["himeId"]);
					}
				}
				_users.Give(u, "GAME_MONEY", -(int)hime["material"]["evoMoney"]);
				_users.SetHime(hime, target, 0);
				Users.RemoveHime(u, mtrl.Select(m => (int)m["orgId"]));
				Users.Album(u, target);
				Mission(u, "PRINCESS_EVOLUTION_" + _data.HimeInfo(target)["rare"], 1);
				return new JObject { ["hime"] = hime, ["gameMoney"] = u.Base["gameMoney"] };
			};
			_api["hime/abilityStrength"] = AbilityStrength;
			// HimeSaleDto: the princesses go, their sell price comes as game money (the total is answered)
			_api["hime/sale"] = (u, p) =>
			{
				List<JObject> sold = Ints(p["orgIds"]).Select(id => MyHime(u, id)).ToList();
				_users.Give(u, "GAME_MONEY", sold.Sum(h => (int)h["material"]["sell"]));
				Users.RemoveHime(u, sold.Select(h => (int)h["orgId"]));
				return new JObject { ["gameMoney"] = u.Base["gameMoney"] };
			};
			_api["hime/favorite"] = (u, p) =>
			{
				Ints(p["inOrgIds"]).ForEach(id => MyHime(u, id)["fav"] = true);
				Ints(p["outOrgIds"]).ForEach(id => MyHime(u, id)["fav"] = false);
				return new JObject { ["response"] = 1 };
			};
		}

		/// <summary>A master ability as a princess holds it (HimeAbilityInfo).</summary>
		static JObject Learnt(JToken ability)
		{
			var learnt = (JObject)ability.DeepClone();
			learnt["childSkillId"] = 0;
			learnt["abilityMoney"] = 0;
			return learnt;
		}

		static JObject MyHime(User u, int orgId) => Users.Hime(u, orgId) ?? throw new ApiError("no princess " + orgId);

		/// <summary>The materials: the user's, not the base, not a favourite.</summary>
		static List<JObject> Materials(User u, JObject hime, JToken orgIds)
		{
			List<JObject> mtrl = Ints(orgIds).Select(id => MyHime(u, id)).ToList();
			if (mtrl.Any(m => m == hime || (bool)m["fav"]))
			{
				throw new ApiError("bad material");
			}
			return mtrl;
		}

		void SetDeck(User u, JToken deck, List<int> orgIds)
		{
			if (orgIds.Count != 4 || orgIds.Any(id => id != 0 && Users.Hime(u, id) == null))
			{
				throw new ApiError("bad deck");
			}
			if (orgIds.Where(id => id != 0).Sum(id => (int)Users.Hime(u, id)["status"]["cost"]) > (int)u.Base["maxPartyCost"])
			{
				throw new ApiError("パーティコストが上限を超えています");
			}
			deck["orgIds"] = new JArray(orgIds);
		}

		/// <summary>
		/// HimeAbilityStrengthDto: the base learns one of its master's abilities (SKILL_PERMISSION otherwise) after dropping the overwritten ones;
		/// an ability of the same type already learnt is GROUP_DUPLICATION unless forced, no free slot (abilitySlot) SLOT_OVER, past abilityCostMax COST_OVER.
		/// </summary>
		object AbilityStrength(User u, JObject p)
		{
			JObject hime = MyHime(u, (int)p["baseOrgId"]);
			List<JObject> mtrl = Materials(u, hime, p["mtrlOrgIds"]);
			int abilityId = (int)p["abilityId"];
			JObject info = _data.HimeInfo((int)hime["status"]["id"]);
			JObject ability = DataSet.Find(info["ability"], "id", abilityId);
			var answer = new JObject { ["success"] = "SUCCESS", ["ratio"] = 1f, ["hime"] = null, ["ngAbilityId"] = 0 };
			if (ability == null)
			{
				answer["success"] = "SKILL_PERMISSION";
				return answer;
			}
			List<int> overwrite = Ints(p["overwriteAbilityIdList"]);
			var learnt = ((JArray)hime["status"]["abilities"]).Children<JObject>().Where(a => !overwrite.Contains((int)a["id"])).ToList();
			JObject same = learnt.FirstOrDefault(a => (string)a["type"] == (string)ability["type"]);
			if (same != null && !(bool)p["forceFlg"])
			{
				answer["success"] = "GROUP_DUPLICATION";
				answer["ngAbilityId"] = same["id"];
				return answer;
			}
			learnt.Remove(same);
			if (learnt.Count >= (int)hime["status"]["abilitySlot"])
			{
				answer["success"] = "SLOT_OVER";
				return answer;
			}
			if (learnt.Sum(a => (int)a["skillCost"]) + (int)ability["skillCost"] > (int)info["abilityCostMax"])
			{
				answer["success"] = "COST_OVER";
				return answer;
			}
			learnt.Add(Learnt(ability));
			hime["status"]["abilities"] = new JArray(learnt);
			Users.RemoveHime(u, mtrl.Select(m => (int)m["orgId"]));
			answer["hime"] = hime;
			return answer;
		}
	}
}
