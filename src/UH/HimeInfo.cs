using System.Collections.Generic;
using ProtoBuf;

namespace UH
{
	/// <summary>
	/// 姫マスタ(サーバから Protocol Buffers で届く)
	/// </summary>
	[ProtoContract]
	public class HimeInfo
	{
		[ProtoMember(1)]
		public int id { get; set; }

		/// <summary>
		/// 進化の系統(同じ姫の進化前後は同じグループ).
		/// </summary>
		[ProtoMember(2)]
		public int groupId { get; set; }

		/// <summary>
		/// レアリティ(GameDefine.RarelityType の名前).
		/// </summary>
		[ProtoMember(3)]
		public string rare { get; set; }

		/// <summary>
		/// 属性(GameDefine.AttributeType の名前).
		/// </summary>
		[ProtoMember(4)]
		public string attribute { get; set; }

		/// <summary>
		/// 進化種別(GameDefine.EvolutionType の名前).
		/// </summary>
		[ProtoMember(5)]
		public string evolutionType { get; set; }

		/// <summary>
		/// 姫の分類(HimeInfo.HimeCategoryType の名前、通常の姫は空).
		/// </summary>
		[ProtoMember(6)]
		public string category { get; set; }

		[ProtoMember(7)]
		public List<PrincessWordInfo> word { get; set; }

		/// <summary>
		/// 持っているボイス(GameDefine.HimeVoiceType の名前).
		/// </summary>
		[ProtoMember(8)]
		public List<string> voice { get; set; }

		[ProtoMember(9)]
		public HimeSkillInfo skill { get; set; }

		[ProtoMember(10)]
		public HimeLeaderSkillInfo leaderSkill { get; set; }

		/// <summary>
		/// 習得できる能力.
		/// </summary>
		[ProtoMember(11)]
		public List<HimeSkillInfo> ability { get; set; }

		/// <summary>
		/// 能力コストの上限.
		/// </summary>
		[ProtoMember(12)]
		public int abilityCostMax { get; set; }

		[ProtoMember(13)]
		public List<PrincessEvolutionInfo> evolution { get; set; }

		/// <summary>
		/// 各レベルになるのに必要な総経験値(要素数が最大レベル).
		/// </summary>
		[ProtoMember(14)]
		public List<int> levelExp { get; set; }

		/// <summary>
		/// レベル1の能力値.
		/// </summary>
		[ProtoMember(15)]
		public int hp { get; set; }

		[ProtoMember(16)]
		public int str { get; set; }

		[ProtoMember(17)]
		public int skillGauge { get; set; }

		[ProtoMember(18)]
		public int cost { get; set; }

		/// <summary>
		/// 大好き度の初期上限.
		/// </summary>
		[ProtoMember(19)]
		public int loveMax { get; set; }

		/// <summary>
		/// 素材にした時に上がる大好き度.
		/// </summary>
		[ProtoMember(20)]
		public int lovePower { get; set; }

		/// <summary>
		/// 素材にした時に上がる大好き度の上限.
		/// </summary>
		[ProtoMember(21)]
		public int specialUpMaxLovePower { get; set; }

		[ProtoMember(22)]
		public int birthMonth { get; set; }

		[ProtoMember(23)]
		public int birthDay { get; set; }

		/// <summary>
		/// ルームでの表示位置と拡大率(%、0ならルームの既定値).
		/// </summary>
		[ProtoMember(24)]
		public int x { get; set; }

		[ProtoMember(25)]
		public int y { get; set; }

		[ProtoMember(26)]
		public int scale { get; set; }
	}
}
