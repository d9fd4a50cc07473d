/// <summary>
/// 入れると滑る障害物(SlipSkill)を出すスイッチ
/// </summary>
public class GameBattleObjectObstacleSwitchSlip : GameBattleObjectObstacleSwitchBase
{
	protected override void OnSwitch()
	{
		base.OnSwitch();
		// After the base switch handling, asks the battle object controller to show the slip
		// obstacle.
		GetBattleObjectController().DisplaySlipObject();
	}
}
