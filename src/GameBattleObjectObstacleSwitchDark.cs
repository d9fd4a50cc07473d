/// <summary>
/// DARK属性のおひめちゃんだけが押せるスイッチ
/// </summary>
public class GameBattleObjectObstacleSwitchDark : GameBattleObjectObstacleSwitchBase
{
	/// <summary>
	/// Push compares this with NowAttributeType and ignores hits from any other attribute.
	/// </summary>
	protected override GameDefine.AttributeType SwitchAttribute
	{
		get { return GameDefine.AttributeType.DARK; }
	}
}
