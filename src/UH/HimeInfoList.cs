/*
 * Protocol Buffers wrapper holding the hime master records in field 1.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace UH
{
	/// <summary>
	/// 姫マスタ一覧
	/// </summary>
	[ProtoContract]
	public class HimeInfoList
	{
		[ProtoMember(1)]
		public List<HimeInfo> himeInfo { get; set; }
	}
}
