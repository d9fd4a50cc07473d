/*
 * One evolution material entry: which hime, and how many of it.
 */
using ProtoBuf;

namespace UH
{
	/// <summary>
	/// 進化素材の姫と数
	/// </summary>
	[ProtoContract]
	public class PrincessEvolutionMaterialInfo
	{
		[ProtoMember(1)]
		public int himeId { get; set; }

		[ProtoMember(2)]
		public int num { get; set; }
	}
}
