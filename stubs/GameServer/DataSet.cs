// Stands in for the game server's data: the documents under Data/ (master, princesses, daily data, the server's own tables, novel scripts) and the asset bundles and images made from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	sealed class DataSet
	{
		/// <summary>master/get (MasterDataDto without hime)</summary>
		public readonly JObject Master;
		/// <summary>master/get/hime (UH.HimeInfo list)</summary>
		public readonly JArray Hime;
		/// <summary>daily/get (DailyDataDto; the server fills time and loginBonus)</summary>
		public readonly JObject Daily;
		/// <summary>The server's own tables: start, stages, gachaPool, loginBonus, serials, guests, products, tips, evolution, novels, missions</summary>
		public readonly JObject Game;
		/// <summary>asset/new (AssetNewDto) and the bundles it lists (path → zip)</summary>
		public readonly JObject AssetNew;
		public readonly Dictionary<string, byte[]> Bundles = new Dictionary<string, byte[]>();
		/// <summary>A 1x1 transparent PNG: every image and texture entry.</summary>
		public static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		readonly string _dir;

		public DataSet(string dir)
		{
			_dir = dir;
			Master = Load("master.json");
			Hime = (JArray)Load("hime.json")["hime"];
			Daily = Load("daily.json");
			Game = Load("game.json");
			AssetNew = new JObject { ["ver"] = Master["ver"], ["assets"] = MakeAssets() };
		}

		JObject Load(string name)
		{
			return JObject.Parse(File.ReadAllText(Path.Combine(_dir, name)));
		}

		public string Novel(string key)
		{
			string path = Path.Combine(_dir, "novel", key + ".txt");
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		public JObject HimeInfo(int id) => Hime.Children<JObject>().FirstOrDefault(h => (int)h["id"] == id);
		public JObject Item(int id) => Find(Master["item"], "id", id);
		public JObject ItemOfType(string type) => Master["item"].Children<JObject>().FirstOrDefault(i => (string)i["itemType"] == type);
		public JObject Gacha(int id) => Find(Daily["gacha"], "id", id);

		public static JObject Find(IEnumerable<JToken> list, string key, int id)
		{
			return list?.OfType<JObject>().FirstOrDefault(o => (int?)o[key] == id);
		}

		#region assets
		/// <summary>
		/// One bundle per asset the game loads: each princess's icon and images (pri_s_, pri_l_, pri_ll_: a PNG, downloaded before play),
		/// each enemy and battle object (mon_, obj_*: a prefab, downloaded when a battle needs it), and the bundles game.json lists.
		/// </summary>
		JObject MakeAssets()
		{
			var bundles = new Dictionary<string, (int need, string[] entries)>();
			foreach (JObject h in Hime.Children<JObject>())
			{
				foreach (string prefix in new[] { "pri_s_", "pri_l_", "pri_ll_" })
				{
					bundles[prefix + h["id"]] = (1, new[] { "main.png" });
				}
			}
			foreach (JObject o in Master["enemy"].Concat(Master["battleObj"]).Cast<JObject>())
			{
				string prefix = (string)o["objType"] switch { "OBSTACLE" => "obj_obs_", "TREASURE" => "obj_box_", "RECOVER" => "obj_rec_", _ => "mon_" };
				bundles[prefix + o["id"]] = (0, new[] { "main.prefab" });
			}
			foreach (JProperty p in ((JObject)Game["assets"]).Properties())
			{
				bundles[p.Name] = ((int)p.Value["need"], p.Value["entries"].ToObject<string[]>());
			}
			var assets = new JObject();
			foreach (var b in bundles)
			{
				byte[] zip = Zip(b.Key, b.Value.entries);
				string path = b.Key + ".unity3d";
				Bundles[path] = zip;
				assets[path] = new JObject
				{
					["ver"] = 1,
					["name"] = b.Key,
					["start"] = 0,
					["length"] = zip.Length,
					["checksum"] = Convert.ToHexString(MD5.HashData(zip)).ToLowerInvariant(),
					["need"] = b.Value.need,
				};
			}
			return assets;
		}

		/// <summary>
		/// The bundle as the engine stand-in reads it: a zip whose entry names are the asset names (Data/assets/&lt;entry&gt; gives an entry's content; a PNG is blank, any other entry empty).
		/// </summary>
		byte[] Zip(string bundle, string[] entries)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string entry in entries)
				{
					string file = Path.Combine(_dir, "assets", entry);
					byte[] content = File.Exists(file) ? File.ReadAllBytes(file) : entry.EndsWith(".png") ? BlankPng : new byte[0];
					using (Stream s = zip.CreateEntry(entry).Open())
					{
						s.Write(content, 0, content.Length);
					}
				}
			}
			return ms.ToArray();
		}
		#endregion

		#region master/get/hime (Protocol Buffers)
		/// <summary>
		/// The protobuf field numbers of the game's UH.HimeInfo model (src/Assets/scripts/GameObjectData/UH, HimeSkillInfo, HimeLeaderSkillInfo): field n = name n-1; ":Type" a message, ":float" a float.
		/// </summary>
		static readonly Dictionary<string, string[]> Proto = new Dictionary<string, string[]>
		{
			["HimeInfoList"] = new[] { "himeInfo:HimeInfo" },
			["HimeInfo"] = new[] { "id", "groupId", "rare", "attribute", "evolutionType", "category", "word:PrincessWordInfo", "voice", "skill:HimeSkillInfo", "leaderSkill:HimeLeaderSkillInfo", "ability:HimeSkillInfo", "abilityCostMax", "evolution:PrincessEvolutionInfo", "levelExp", "hp", "str", "skillGauge", "cost", "loveMax", "lovePower", "specialUpMaxLovePower", "birthMonth", "birthDay", "x", "y", "scale" },
			["PrincessWordInfo"] = new[] { "type", "mesg" },
			["PrincessEvolutionInfo"] = new[] { "id", "material:PrincessEvolutionMaterialInfo" },
			["PrincessEvolutionMaterialInfo"] = new[] { "himeId", "num" },
			["HimeSkillInfo"] = new[] { "id", "type", "index", "name", "mesg", "turn", "value1:float", "value2:float", "value3:float", "skillCost", "skillEffectType" },
			["HimeLeaderSkillInfo"] = new[] { "id", "name", "mesg" },
		};

		/// <summary>UH.HimeInfoList of the princesses asked for (all when ids is empty)</summary>
		public byte[] HimeProto(ICollection<int> ids)
		{
			var list = new JArray(Hime.Children<JObject>().Where(h => ids.Count == 0 || ids.Contains((int)h["id"])));
			return ProtoMessage(new JObject { ["himeInfo"] = list }, "HimeInfoList");
		}

		static byte[] ProtoMessage(JObject obj, string type)
		{
			var ms = new MemoryStream();
			string[] fields = Proto[type];
			for (int i = 0; i < fields.Length; i++)
			{
				string[] f = fields[i].Split(':');
				JToken value = obj[f[0]];
				if (value == null || value.Type == JTokenType.Null)
				{
					continue;
				}
				foreach (JToken v in (IEnumerable<JToken>)(value as JArray) ?? new[] { value })
				{
					ProtoField(ms, i + 1, v, f.Length > 1 ? f[1] : null);
				}
			}
			return ms.ToArray();
		}

		static void ProtoField(Stream s, int number, JToken v, string type)
		{
			if (type == "float")
			{
				Varint(s, (ulong)(number << 3 | 5));
				s.Write(BitConverter.GetBytes((float)v), 0, 4);
				return;
			}
			if (v.Type == JTokenType.Integer || v.Type == JTokenType.Boolean)
			{
				Varint(s, (ulong)(number << 3));
				Varint(s, (ulong)(long)v);
				return;
			}
			byte[] bytes = type != null ? ProtoMessage((JObject)v, type) : Encoding.UTF8.GetBytes((string)v);
			Varint(s, (ulong)(number << 3 | 2));
			Varint(s, (ulong)bytes.Length);
			s.Write(bytes, 0, bytes.Length);
		}

		static void Varint(Stream s, ulong v)
		{
			while (v >= 0x80)
			{
				s.WriteByte((byte)(v | 0x80));
				v >>= 7;
			}
			s.WriteByte((byte)v);
		}
		#endregion
	}
}
