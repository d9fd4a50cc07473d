/*
 * An enemy skill that charges strength. ExeFirst marks the skill as running, or cancels it when
 * the target is fascinated or the game is over; otherwise it adds a share of strength and saves
 * quest state. Exe plays the camera move and the charge effect, and Reset clears the run flag once
 * the skill turn reaches zero.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameEnemySkillCharge : GameEnemySkillBase {
	public GameEnemySkillCharge()
	{
	}

	public override void OnInitialize () {
		appealType = GameBattleObjectController.EnemyAppealType.CHARGE;
	}

	protected override void ExeFirst (){
		EnemySkillData.SetRunFlag( true );
		if( _target.isFascinate || GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER ) {
			_target.ResetEnemyAttackTurnAndNORMAL();
			EnemySkillData.SetRunFlag( false );
			return;
		}
		// SkillValue is a percentage of the current str, rounded; for example, 50 with str 300
		// gives 150.
		int sttr = Mathf.RoundToInt( (EnemySkillData.SkillValue / 100f) * _target.GetTempBattlePlaceStatus().str );
		_target.GetTempBattlePlaceStatus().ChargeSTR(sttr);
		DataManager.QuestGenericSave();
	}
	
	/// <summary>
	/// アニメーションと演出を実行
	/// </summary>
	protected override void Exe(){
		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType (EaseType.EaseOutCubic);
		// The charge animation starts only in the callback, after the camera move ends.
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove (GameCameraContainer.CameraMode.BOSS_DAMAGE, CAMERA_DURATION, 0, ()=>{
			_target.ChargePlay ();
		});

		// Moves this object onto the target's local position over 0.1 seconds.
		HOTween.To(this.transform, 0.1f, new TweenParms().Prop("localPosition", _target.transform.localPosition));
	}

	public override void Reset() {
		if( EnemySkillData.SkillTurn <= 0 && EnemySkillData.IsRun ) {
			Debug.LogError( "Reset Charge" );
			EnemySkillData.ResetSkillTurn();
			EnemySkillData.SetRunFlag( false );
		}
	}
}
