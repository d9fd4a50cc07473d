/// <summary>
/// Base for recovery abilities: OnRun calls Value(true) on each call. OnDamaged is left overridable
/// while the other shot hooks are sealed empty.
/// </summary>
public class GameAbilityTurnRecoverBase : GameStatusBase
{
	/// <summary>
	/// Nothing here assigns it, so GetRecoverRatio returns 0 unless a subclass sets it.
	/// </summary>
	protected float recoverRatio;
	public float GetRecoverRatio()
	{
		return this.recoverRatio;
	}
	public override void OnInitialize()
	{
	}
	public override void OnRun()
	{
		this.Value(true);
	}
	public sealed override void OnShotComp()
	{
	}
	public sealed override void OnShot()
	{
	}
	public sealed override void OnResult()
	{
	}
	public override void OnDamaged()
	{
	}
	public sealed override void OnRelease()
	{
		UnityEngine.Object.Destroy(this);
	}
}
