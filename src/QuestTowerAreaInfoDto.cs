using System.Collections.Generic;

public class QuestTowerAreaInfoDto : QuestAreaInfoDto
{	
	/// <summary>
	/// Empty constructor; openingNovelKey and pointIncentive stay null until assigned, and the
	/// unsigned view times cannot be negative.
	/// </summary>
	public QuestTowerAreaInfoDto ()
	{
	}

	/// <summary>
	/// Gets or sets the tower identifier.
	/// </summary>
	/// <value>The tower identifier.</value>
	public int towerId { get; set; }
	
	/// <summary>
	/// Gets or sets the view start.
	/// </summary>
	/// <value>The view start.</value>
	public ulong viewStart { get; set; }

	/// <summary>
	/// Gets or sets the view end.
	/// </summary>
	/// <value>The view end.</value>
	public ulong viewEnd { get; set; }	
	
	/// <summary>
	/// 浮遊城開示演出ノベル.
	/// </summary>
	/// <value>The opening novel key.</value>
	public string openingNovelKey { get; set; }

	/// <summary>
	/// Gets or sets the point incentive.
	/// </summary>
	/// <value>The point incentive.</value>
	public List<PointIncentiveInfo> pointIncentive { get; set; }

}
