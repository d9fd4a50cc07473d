/*
 * Forwards each lifecycle event to an abstract hook. OnRun sets isRun first, and every later event
 * returns while isRun is false. There are no slash-mode or sub-skill checks.
 */
using UnityEngine;

public abstract class GameSkillSlashAttackBase : GameSkillBase
{
	public sealed override void OnInitialize()
	{
		GameCommonStatus.SetAttackSize( GameCommonStatus.GameAttackSize.NORMAL );
		Init();
		
		isRun = false;
	}
	protected abstract void	Init();
	
	public sealed override void OnRun()
	{
		isRun = true;

		Launch();
	}
	protected abstract void	Launch();
	
	public sealed override void OnShot(Vector3 direction)
	{
		// The direction argument is not stored, so Execute gets no shot direction from this class.
		if( isRun==false ) { return; }


		Execute();
	}
	protected abstract void	Execute();
	
	public sealed override void OnShotComp()
	{
		if( isRun==false ) { return; }

		Complete();
	}
	protected abstract void	Complete();
	
	public sealed override void OnResult()
	{
		if( isRun==false ) { return; }

		Finish();
	}
	protected abstract void	Finish();
	
	public override void OnDamaged()
	{
		if( isRun==false ) { return; }

		Damaged();
	}
	protected abstract void	Damaged();
	
	public sealed override void	OnRelease()
	{
		Destroy(this);
	}
}
