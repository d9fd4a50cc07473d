/// <summary>
/// リザルト: 塔で今回登った高さ (挑戦前の高さに今回の分を足す)
/// </summary>
public class ResultTowerGetClimbHeightGroup : ResultRankingGetPointGroup
{
	public void SetTowerData(TowerQuestResultStatus tower, IUserBaseStatus currentStatus)
	{
		// Uses the ranking count-up with the height before this climb as the base and this climb
		// as the added amount.
		_basePoint = tower.GetBaseTotalPoint();
		_addPoint = tower.GetPoint();
	}
}
