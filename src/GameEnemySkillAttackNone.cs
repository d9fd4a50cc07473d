/*
 * An enemy skill with no effect of its own. Exe swings the camera to the boss-damage view and
 * moves this transform onto the target. Reset restores the skill turn and clears the run flag.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class GameEnemySkillAttackNone : GameEnemySkillBase
{
	private static  Action	beg;
	
	// Use this for initialization
	public GameEnemySkillAttackNone()
	{
	}
	
	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	protected override  void Exe(){
		float duration = 0.5f;

		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType (EaseType.EaseOutCubic);
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove (GameCameraContainer.CameraMode.BOSS_DAMAGE, duration, 0, ()=>{
			
		});
		
		// The camera move starts even when there is no target.
		if( _target == null )
		{
			return;
		}
		HOTween.To(this.transform, 0.1f, new TweenParms().Prop("localPosition", _target.transform.localPosition)
		           .OnComplete(()=>{
			EnemySkillData.SetRunFlag(false);	
		}));
				
	}

	public override void Reset() {
		EnemySkillData.ResetSkillTurn ();
		EnemySkillData.SetRunFlag (false);
	}


}
