/*
 * Fixes the lifecycle for attack skills: the sealed entry points set or check state and forward to
 * protected hooks that subclasses override. OnRun sets isRun, and every later event returns early
 * while isRun is false. Shot, completion, result and damage events also return while the slash
 * mode is not NORMAL. OnShot stores the shot direction in brs before that check, and isThrough,
 * set at shot completion, makes the next OnResult skip its hook once.
 */
using UnityEngine;

public abstract class GameSkillAttackBase : GameSkillBase
{
	protected int	selected = 0;
	protected bool	isThrough = false; //貫通するかどうか
	/// <summary>
	/// Last direction passed to OnShot, kept even when the slash mode stops the shot.
	/// </summary>
	protected Vector3 brs;
	
	#region implement GameSkillBase

	public sealed override void OnInitialize()
	{
		GameCommonStatus.SetAttackSize( GameCommonStatus.GameAttackSize.NORMAL );
		_OnInitialize();
		
		// Cleared after the hook, so shots and results are ignored until OnRun sets it.
		isRun = false;
	}
	protected abstract void	_OnInitialize();

	public sealed override void OnRun()
	{
		isRun		= true;
		
		_OnRun();
	}

	public sealed override void OnShot(Vector3 direction)
	{
		if( isRun==false ) { return; }
		brs = direction;
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }

		_OnShot();
	}

	public sealed override void OnShotComp()
	{
		if( isRun==false ) { return; }
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }
		
		// With no sub-skill duration running, isThrough is set so the next OnResult returns
		// without calling _OnResult.
		isThrough = !GameCommonStatus.IsSubSkillDuration;
		
		_OnShotComp();
	}

	public sealed override void OnResult()
	{
		if( isRun==false ) { return; }
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }

		// The flag is consumed once, so only one result after the completed shot is skipped.
		if( isThrough==true ) {
			isThrough		= false;
			return;
		}

		_OnResult();
	}
	
	/// <summary>
	/// Not sealed, unlike the other entry points, so a subclass may replace this whole chain of
	/// checks.
	/// </summary>
	public override void OnDamaged()
	{
		if( isRun==false ) { return; }
		
		// maninmane用.攻撃をしない
		if( GameCommonStatus.SlashMode != GameCommonStatus.GameSlashMode.NORMAL ) { return; }
		
		// Damage only reaches _OnDamaged while a sub-skill duration is running; otherwise a
		// warning is logged and nothing else happens.
		if( !GameCommonStatus.IsSubSkillDuration ) { 
			Debug.LogWarning("GameCommonStatus.IsSubSkillDuration " + GameCommonStatus.IsSubSkillDuration);
			return;
		}
		_OnDamaged();
	}

	public sealed override void OnRelease()
	{
		Destroy(this);
	}

	protected virtual void _OnRun() {}
	protected virtual void _OnShot() {}
	protected virtual void _OnShotComp() {}
	protected virtual void _OnResult() {}
	protected virtual void _OnDamaged() {}

	#endregion
}
