/// <summary>
/// 凍結（ターンが止まり、ダメージを受けると解ける）
/// </summary>
public class GameStatusFreezeEnemy : GameStatusEnemyBase
{
	/// <summary>
	/// Replaces the base switch entirely, so only the freeze flag and the inverted sub-turn flag
	/// change, whatever StatusType is; value is not read.
	/// </summary>
	protected override void SetStatus(bool isOn)
	{
		battleObject.IsStatusFreeze = isOn;
		battleObject.SetSubTurnFlag(!isOn);
	}

	/// <summary>
	/// 凍結中にダメージを受けた
	/// </summary>
	public void OnEnemyDamaged()
	{
		// Releases at once on damage, however many turns remain.
		Release();
	}
}
