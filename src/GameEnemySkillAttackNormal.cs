/*
 * A plain enemy attack. AttackExecute filters out hidden, charmed or game-over cases, then aims at
 * a point near the player. Bosses run the camera-driven Boss coroutine. Other enemies run the
 * Enemy tween sequence, which lunges, plays the effect and deals the damage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class GameEnemySkillAttackNormal : GameEnemySkillBase
{
	// Use this for initialization
	public GameEnemySkillAttackNormal()
	{
	}
	
	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	public override void AttackExecute(float wait = 0f, string txt = "", Action callBack = null){
		
		if( _target == null )
		{
			return;
		}
		
		if( _target.IsHidden == true )
		{
			return;
		}

		// A charmed enemy, or a finished game, resets its attack turn and returns without calling
		// callBack.
		if (_target.isFascinate || GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER) {
			_target.ResetEnemyAttackTurnAndNORMAL();
			return;
		}

		if( _target.GetIsSukaSuccess() != false ) {		// 成功してたら
			_target.SetSukaFlag( true );				// スカフラグを立てる
		}
		// For a player at (1, 0, 10), the aim point is (1, 6, 6) before SukaCheckPosition adjusts
		// it.
		Vector3 targetPos = GameCommonReference.PlayerTransform.position;
		targetPos.y = 6;
		targetPos.z -= 4;
		targetPos = _target.SukaCheckPosition( targetPos );

		if( GameInGameDataManager.GetInGameChecker().IsBossObject(_target) ) {
			base.StartCoroutine( Boss( targetPos, callBack, wait ) );
			return;
		}
		Enemy(targetPos,callBack);
	}
	
	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	private void Enemy(Vector3 targetPos, Action callBack){
		float duration = 0.2f;
		float delay = 0.1f;
		Vector3 tempAttackPos = transform.localPosition;

		// The sequence waits DelayAttackTime, lunges 1.5 units toward -z, appeals, and fires a
		// rank C effect 0.2 s later. After another 0.1 s it snaps onto the target. When the
		// sequence ends, the transform returns to its starting spot after a 0.2 s delay.
		Sequence seq = new Sequence(new SequenceParms().OnComplete(new TweenDelegate.TweenCallback(() =>
		{
			MotionEnd();
			
			HOTween.To(this.transform, 0.1f, new TweenParms().Prop("localPosition", tempAttackPos).Ease(EaseType.EaseOutSine).Delay(0.2f));
		})));
		
		seq.AppendInterval(_target.DelayAttackTime);
		
		seq.Append(HOTween.To(this.transform, duration, new TweenParms().Prop("localPosition", new Vector3(0, 0, -1.5f), true)
		                               .Ease(EaseType.EaseOutSine)));
		
		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			 _target.AppealPlay(GameBattleObjectController.EnemyAppealType.APPEAL);
		}));
		
		seq.AppendInterval(0.2f);
		
		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			_target.AttackEffect(GameBattleObjectEnemy.AttackEffectRank.C, targetPos, duration, delay);
		}));
		
		

		seq.AppendInterval (0.1f);


		seq.AppendCallback(new TweenDelegate.TweenCallback(() => {
			if (_target == null) {
				return;	
			}

			HOTween.To(this.transform, 0.1f, new TweenParms().Prop("localPosition", _target.transform.localPosition)
			                    .OnComplete(()=>{

				// callBack runs before the target finishes its attack and damages the player.
				if(callBack != null){
					callBack();
				}
				
				_target.ActionAttackCompFunc();
				_target.AttackPlayerDamage();
			}));

		}));
		
		seq.Play ();
	}	

	/// <summary>
	/// A wait above zero adds 0.3 s. Once the 0.5 s camera move ends, the enemy appeals and plays a
	/// rank A effect if chargeStr is above 0, or a rank B effect otherwise. Damage and callBack
	/// follow another 0.5 s later. This path does not move the transform.
	/// </summary>
	private IEnumerator Boss( Vector3 targetPos, Action callBack, float wait ) {
		float duration = 0.2f;
		float delay = 0.2f;
		
		// カメラの移動時間
		float CAMERA_DURATION = 0.5f;
		
		GameBattleObjectController.EnemyAppealType appealType = GameBattleObjectController.EnemyAppealType.APPEAL;
		
		if ( wait > 0) {
			yield return new WaitForSeconds(wait + 0.3f);
		}
		
		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType (EaseType.EaseOutCubic);
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove (GameCameraContainer.CameraMode.BOSS_DAMAGE, CAMERA_DURATION, 0, ()=>{
			_target.AppealPlay(appealType);			
			GameBattleObjectEnemy.AttackEffectRank rank = GameBattleObjectEnemy.AttackEffectRank.B;
			if(_target.GetTempBattlePlaceStatus().chargeStr > 0){
				rank = GameBattleObjectEnemy.AttackEffectRank.A;
			}

			_target.AttackEffect( rank, targetPos, duration, delay );

			Delayed.Execute(()=>{
				if(callBack != null){
					callBack();
				}
				_target.AttackPlayerDamage();
			}, CAMERA_DURATION);
		});
	}
}
