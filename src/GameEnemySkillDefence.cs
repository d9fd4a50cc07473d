/*
 * An enemy guard skill: ExeFirst raises the target's temporary defence by SkillValue percent of
 * its base defence and sets its guard flag, Exe plays a camera move and then the guard animation,
 * and Reset removes the same amount once the skill's turns run out. Both places recompute the
 * bonus from baseDef, so they match only while baseDef and SkillValue stay unchanged.
 */
using UnityEngine;

public class GameEnemySkillDefence : GameEnemySkillBase
{
	public GameEnemySkillDefence ()
	{

	}

	public override void OnInitialize ()
	{
		appealType = GameBattleObjectController.EnemyAppealType.GUARD;
		return;
	}

	protected override void ExeFirst()
	{
		EnemySkillData.SetRunFlag(true);	
	
		// 戦闘最初に使うスキル回数の加算
		this._target.GetTempBattlePlaceStatus().SetEnemySkillUseCount(this.EnemySkillData.SerialNum, this.EnemySkillData.SkillTurn);
		
		// A fascinated target or a game over skips the buff and clears the run flag, so Reset will
		// not subtract a bonus that was never added.
		if(_target.isFascinate||GameCommonStatus.StageClearState==GameCommonStatus.GameStageClearState.GAME_OVER)
		{
			_target.ResetEnemyAttackTurnAndNORMAL();
			EnemySkillData.SetRunFlag(false);
			return;
		}

		// For example, a SkillValue of 30 and a baseDef of 200 give round(0.3 * 200) = 60.
		int value = Mathf.RoundToInt(this.EnemySkillData.SkillValue / 100f * _target.GetTempBattlePlaceStatus().baseDef);
		this._target.GetTempBattlePlaceStatus().AddDefence(value);
		this._target.GetTempBattlePlaceStatus().SetGuardFlag( true );

		DataManager.QuestGenericSave();
	}

	override protected void Exe()
	{
		GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(Holoville.HOTween.EaseType.EaseOutCubic);
		GameCommonReference.QuestUnitManager.CameraContainer.CameraMove (GameCameraContainer.CameraMode.BOSS_DAMAGE, CAMERA_DURATION, 0f, delegate() {
			_target.GuardPlay ();
				
		});
	}

	public override void Reset()
	{
		// Undo the bonus only when the turns are used up and the skill actually ran.
		if( this.EnemySkillData.SkillTurn <= 0 && this.EnemySkillData.IsRun )
		{
			Debug.LogError( "Reset Defence" );

			int value = Mathf.RoundToInt(this.EnemySkillData.SkillValue / 100f * _target.GetTempBattlePlaceStatus().baseDef);
			Debug.LogWarning(EnemySkillData.SkillType + " /KeepTurn finished " + value + " = " + (this.EnemySkillData.SkillValue / 100f) + " * " + _target.GetTempBattlePlaceStatus().baseDef );
			this._target.GetTempBattlePlaceStatus().SubDefence(value);
			this._target.GetTempBattlePlaceStatus().SetGuardFlag( false );
			
			EnemySkillData.ResetSkillTurn();
			EnemySkillData.SetRunFlag(false);
		}
	}

}
