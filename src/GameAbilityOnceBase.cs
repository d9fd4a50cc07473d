/// <summary>
/// Base for abilities applied once: OnRun calls Value(true) on every call with no run flag. The
/// other hooks are sealed as empty, and OnRelease destroys the component.
/// </summary>
public abstract class GameAbilityOnceBase : GameStatusBase
{
	public override void OnInitialize()
	{
	}
	public override void OnRun()
	{
		this.Value(true);
	}
	public sealed override void OnShot()
	{
	}
	public sealed override void OnShotComp()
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
}
