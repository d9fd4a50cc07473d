/// <summary>
/// Base for per-turn abilities: OnRun applies Value(true) once per turn and OnShotComp undoes it
/// with Value(false). DataRatio gives subclasses the shared ratio data they write to.
/// </summary>
public abstract class GameAbilityTurnBase : GameStatusBase
{
	public override void OnInitialize()
	{
	}
	public override void OnRun()
	{
		// The IsRun guard turns repeated OnRun calls into a single apply until OnShotComp clears
		// the flag.
		if (base.IsRun)
		{
			return;
		}
		base.IsRun = true;
		this.Value(true);
	}
	public override void OnShotComp()
	{
		this.Value(false);
		base.IsRun = false;
	}
	public sealed override void OnShot()
	{
	}
	public sealed override void OnResult()
	{
	}
	public sealed override void OnDamaged()
	{
	}
	public sealed override void OnRelease()
	{
		UnityEngine.Object.Destroy(this);
	}
	protected GameInGameDataRatio DataRatio()
	{
		return GameInGameDataManager.GetInGameDataRatio();
	}
}
