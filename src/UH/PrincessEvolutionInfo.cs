/*
 * One evolution target: field 1 is the evolved hime's master id, and field 2 lists the materials
 * it needs.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace UH
{
	/// <summary>
	/// 進化先(id は進化後の姫マスタID)と必要な素材
	/// </summary>
	[ProtoContract]
	public class PrincessEvolutionInfo
	{
		[ProtoMember(1)]
		public int id { get; set; }

		[ProtoMember(2)]
		public List<PrincessEvolutionMaterialInfo> material { get; set; }
	}
}
