/*
 * Base for recovery skills that forwards only initialize and run, to Init and Launch, with no
 * state checks. The shot, completion and result events are empty and sealed, OnDamaged is empty
 * but can be overridden, and isRun is never set in this class.
 */
using UnityEngine;

/// <summary>
/// スキルの回復系
/// </summary>
public abstract class GameSkillRecoveryBase : GameSkillBase
{
	protected override void OnStart() {
	}

	public sealed override void OnInitialize()
	{
		Init();
	}
	protected abstract void	Init();
	
	public sealed override void OnRun()
	{
		Launch();
	}
	protected abstract void	Launch();
	
	public sealed override void OnShot(Vector3 direction){}
	public sealed override void OnShotComp(){}
	public sealed override void OnResult(){}
	/// <summary>
	/// Left unsealed, so a subclass may react to damage.
	/// </summary>
	public override void OnDamaged(){}
	
	public sealed override void	OnRelease()
	{
		Destroy(this);
	}
}
