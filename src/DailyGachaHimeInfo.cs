using System.Collections.Generic;

/// <summary>
/// 募集姫（進化段階ごとの情報）
/// </summary>
public class DailyGachaHimeInfo
{
	/// <summary>表示の種別</summary>
	public GameDefine.DailyGachaHimeType type;
	/// <summary>進化段階ごとの姫</summary>
	public List<DailyGachaHimeEvolutionInfo> evolutions;
}
