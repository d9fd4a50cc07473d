/// <summary>
/// 属性を持つ障害物（属性の相性でダメージが変わる）
/// </summary>
public class GameBattleObjectObstacleAttribute : GameBattleObjectObstacle
{
	/// <summary>
	/// After the base setup, turns the place data's attributeType into EnemyAttribute.
	/// </summary>
	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		EnemyAttribute = GameInGameDataManager.GetInGameChecker().GetEnemyAttribute(GetTempBattlePlaceStatus().attributeType);
	}
}
