using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// クエストランキングエリア情報.
/// </summary>
public class QuestRankingAreaInfoDto : QuestAreaInfoDto
{
	/// <summary>
	/// Empty constructor; the three lists stay null until assigned, and rankingUnlockPoint stays
	/// zero. viewStart, viewEnd and countingSec are unsigned, so they can never be negative.
	/// </summary>
	public QuestRankingAreaInfoDto ()
	{
	}

	/// <summary>
	/// Gets or sets the ranking identifier.
	/// </summary>
	/// <value>The ranking identifier.</value>
	public int rankingId {get;set;}
	
	/// <summary>
	/// Gets or sets the view start.
	/// </summary>
	/// <value>The view start.</value>
	public ulong viewStart {get;set;}
	
	/// <summary>
	/// Gets or sets the view end.
	/// </summary>
	/// <value>The view end.</value>
	public ulong viewEnd {get;set;}
	
	/// <summary>
	/// Gets or sets the counting sec.
	/// </summary>
	/// <value>The counting sec.</value>
	public ulong countingSec {get;set;}

	/// <summary>
	/// Gets or sets the point incentive.
	/// </summary>
	/// <value>The point incentive.</value>
	public List<PointIncentiveInfo> pointIncentive {get;set;}
	
	/// <summary>
	/// Gets or sets the point class list.
	/// </summary>
	/// <value>The point class list.</value>
	public List<ClassInfoDto> pointClassList {get;set;}

	/// <summary>
	/// Gets or sets the ranking class list.
	/// </summary>
	/// <value>The ranking class list.</value>
	public List<ClassInfoDto> rankingClassList {get;set;}

	/// <summary>
	/// ランキングのロックを解除するのに必要な初期pt.
	/// </summary>
	/// <value>The ranking unlock point.</value>
	public int rankingUnlockPoint {get;set;}
}
