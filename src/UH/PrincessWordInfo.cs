using ProtoBuf;

namespace UH
{
	/// <summary>
	/// 姫のセリフ・プロフィール(type は GameDefine.HimeWordType の名前)
	/// </summary>
	[ProtoContract]
	public class PrincessWordInfo
	{
		[ProtoMember(1)]
		public string type { get; set; }

		[ProtoMember(2)]
		public string mesg { get; set; }
	}
}
