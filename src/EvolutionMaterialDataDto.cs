using System.Collections.Generic;

/// <summary>
/// 進化素材のマスターデータ
/// </summary>
public class EvolutionMaterialDataDto
{
	/// <summary>
	/// 姫ごとの進化素材情報
	/// </summary>
	public class Info
	{
		/// <summary>姫ID</summary>
		public int id;
		/// <summary>進化素材の説明</summary>
		public string mesg;
	}

	/// <summary>進化素材情報一覧</summary>
	public List<Info> infos;
}
