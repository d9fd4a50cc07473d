/*
 * Forwards the lifecycle events to abstract hooks. OnRun sets isRun, and every later event returns
 * while isRun is false. Unlike the attack base, shots and shot completion run in any slash mode. A
 * result also needs FinishStateType FINISHED and slash mode NORMAL, and damage needs DAMAGED,
 * NORMAL and a running sub-skill duration. isThrough, set when no sub-skill duration is active at
 * shot completion, makes the next accepted result skip Finish once.
 */
using UnityEngine;

public abstract class GameSkillManeManeAttackBase : GameSkillBase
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
		isRun		= true;

		Launch();
	}
	protected abstract void	Launch();

	public sealed override void OnShot(Vector3 direction)
	{
		if( isRun==false ) { return; }

		// Stored for Execute to read.
		playerDirection = direction;
		
		Execute();
	}
	protected abstract void	Execute();

	public sealed override void OnShotComp()
	{
		if( isRun==false ) { return; }
		
		isThrough = !GameCommonStatus.IsSubSkillDuration;
		
		Complete();
	}
	protected abstract void	Complete();

	public sealed override void OnResult()
	{
		if( isRun==false ) { return; }
		// Results are handled only for a FINISHED state; returning here also leaves isThrough as
		// it was.
		if (GameSkillCommonData.FinishStateType != GameSkillCommonData.SkillFinishStateType.FINISHED) { return; }
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }
		
		// The flag is cleared only here, after the finish-state and slash-mode checks have passed.
		if( isThrough==true ) {
			isThrough		= false;
			return;
		}
		
		Finish();
	}
	protected abstract void	Finish();

	public override void OnDamaged()
	{
		if( isRun==false ) { return; }
		// Damage is handled only when the finish state is DAMAGED.
		if (GameSkillCommonData.FinishStateType != GameSkillCommonData.SkillFinishStateType.DAMAGED) { return; }
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }
		
		if( !GameCommonStatus.IsSubSkillDuration ) { 
			Debug.LogWarning("GameCommonStatus.IsSubSkillDuration " + GameCommonStatus.IsSubSkillDuration);
			return;
		}
		Damaged();
	}
	protected abstract void	Damaged();
	
	public sealed override void	OnRelease()
	{
		Destroy(this);
	}

	protected int		selected		= 0;

	protected bool		isThrough		= false;	//貫通するかどうか

	protected Vector3	playerDirection;
}
