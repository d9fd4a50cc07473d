/*
 * Placeholder skill whose lifecycle hooks all do nothing; initialization builds no amount table.
 */
using UnityEngine;


public class GameSkillNone : GameSkillAttackBase
{
	public GameSkillNone():base()
	{
	}
	
	protected override void _OnInitialize()
	{
	}

	protected override void _OnRun()
	{
	}
	
	protected override void _OnShot()
	{
	}

	protected override void _OnShotComp(){
	}

	protected override void _OnResult(){
	}

	protected override void _OnDamaged()
	{
	}
}
