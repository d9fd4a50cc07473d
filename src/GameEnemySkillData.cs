/*
 * Holds one enemy skill's master data and its per-battle counters. The constructor resolves names
 * from master data and sizes the enemy's temp battle status lists. For bosses it restores or
 * stores the turn, use count and run flag there under SerialNum, so a continue can resume them.
 * SubUseCount and SubSkillTurn change the counters and write them back to the same status.
 */
using UnityEngine;
using System.Collections.Generic;

//敵のスキル内容を管理するクラス
public class GameEnemySkillData
{
	/// <summary>
	/// The index into the status lists for use counts, keep turns and run flags.
	/// </summary>
	public int SerialNum { get; private set; }

	public int SkillID {get; private set; }
	public int NextSkillID { get; private set; }
	public GameDefine.EnemySkillType SkillType { get; private set; }
	public GameDefine.EnemySkillType NextSkillType { get; private set; }

	public int UseCount { get; private set; }
	public int UsePaercentage { get; private set; }

	public GameDefine.MonsterSkillMotionTimingType	UseTimingType	{ get; private set; }
	public GameDefine.MonsterSkillDisplayType UseDisplayType { get; private set; }
	public void SetUseDisplayType( GameDefine.MonsterSkillDisplayType disType )
	{
		UseDisplayType = disType;
	}

	public int SkillTurn { get; private set; }
	public int SkillBaseTurn { get; private set; }
	public void ResetSkillTurn() {
		SkillTurn = SkillBaseTurn;
	}
	public void ResetSkillTurn( int num ) {
		SkillTurn = num;
	}

	public int SkillValue { get; private set; }

	public GameBattleObjectEnemy TargetEnemy;

	/// <summary>
	/// スキル名
	/// </summary>
	public string SkillName { get; private set; }
	/// <summary>
	/// スキル説明
	/// </summary>
	public string SkillDescription { get; private set; }
	/// <summary>
	/// 次に使用するスキル名
	/// </summary>
	public string NextSkillName { get; private set; }
	/// <summary>
	/// 次に使用するスキル説明
	/// </summary>
	public string NextSkillDescription { get; private set; }

	/// <summary>
	/// 敵のスキルコンポーネントデータ
	/// </summary>
	public GameEnemySkillBase EnemySkill { get; private set; }
	/// <summary>
	/// Links both ways, so the component can reach this data for SubUseCount.
	/// </summary>
	public void SetEnemySkill( GameEnemySkillBase enemySkill )
	{
		EnemySkill = enemySkill;
		EnemySkill.SetEnemySkillData( this );
	}

	/// <summary>
	/// 次の敵つかスルコンポーネントデータ
	/// </summary>
	public GameEnemySkillBase EnemyNextSkill { get; private set; }
	public void SetNextEnemySkill( GameEnemySkillBase nextSkill )
	{
		EnemyNextSkill = nextSkill;
		EnemyNextSkill.SetEnemySkillData( this );
	}

	/// <summary>
	/// False when the run flag list is null or too short to hold SerialNum.
	/// </summary>
	public bool IsRun {
		get {
			bool flag = false;
			if( TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList != null &&
			    TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList.Count > SerialNum ) {
				flag = TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList[SerialNum];
			}
			return flag;
		}
	}

	public void SetRunFlag( bool isFlag ) {
		TargetEnemy.GetTempBattlePlaceStatus().SetSkilRunFlag( SerialNum, isFlag );
	}


		
	public GameEnemySkillData( int serial,
	                          int skillID,
	                          int nextSkillID,
	                          int useCount,
	                          int usePer,
	                          GameDefine.MonsterSkillMotionTimingType timingType,
	                          GameDefine.MonsterSkillDisplayType displayType,
	                          int turn,
	                          int values,
	                          GameBattleObjectEnemy enemy )
	{
		SerialNum = serial;

		// ID 0 means a normal attack with no master lookup; in that case the next-skill fields
		// stay at their defaults.
		if (skillID!=0)
		{
			SkillID = skillID;
			EnemySkillMasterDto data = DataManager.GetEnemySkillMasterData (SkillID);
			// A missing record, or a key that maps to the zero enum value, falls back to None, and
			// None's name is used as the text.
			if ( (data != null) && (GameDefine.EnemySkillTypeWithString (data.skillKey) != 0))
			{
				SkillType = GameDefine.EnemySkillTypeWithString (data.skillKey);
				SkillName = !string.IsNullOrEmpty (data.name) ? data.name : GameDefine.EnemySkillType.None.ToString ();
				SkillDescription = !string.IsNullOrEmpty (data.description) ? data.description : GameDefine.EnemySkillType.None.ToString ();
			}
			else
			{
				SkillType = GameDefine.EnemySkillType.None;
				SkillName = GameDefine.EnemySkillType.None.ToString ();
				SkillDescription = GameDefine.EnemySkillType.None.ToString ();
			}

			NextSkillID = nextSkillID;
			EnemySkillMasterDto data2 = DataManager.GetEnemySkillMasterData (NextSkillID);
			if ( (data2 != null) && (GameDefine.EnemySkillTypeWithString (data2.skillKey) != 0))
			{
				NextSkillType = GameDefine.EnemySkillTypeWithString (data2.skillKey);
				NextSkillName = !string.IsNullOrEmpty (data2.name) ? data2.name : GameDefine.EnemySkillType.None.ToString ();
				NextSkillDescription = !string.IsNullOrEmpty (data2.description) ? data2.description : GameDefine.EnemySkillType.None.ToString ();
			} else {
				NextSkillType = GameDefine.EnemySkillType.None;
				NextSkillName = GameDefine.EnemySkillType.None.ToString ();
				NextSkillDescription = GameDefine.EnemySkillType.None.ToString ();
			}
		} else {
			SkillType = GameDefine.EnemySkillType.AttackNormal;
			SkillName = "AttackNormal";
			SkillDescription = "AttackNormal";
		}

		TargetEnemy = enemy;

		// 使用回数と発動ターンざっくりセット
		int skillNum = 1;
		if( TargetEnemy.GetTempBattlePlaceStatus().enemySkillUseCountList == null ||
		    TargetEnemy.GetTempBattlePlaceStatus().enemySkillUseCountList.Count <= 0 ) {
			List<int> uceList = new List<int>();
			uceList.Add( 0 );

			if( TargetEnemy.GetTempBattlePlaceStatus().GetActiveRandomSkill() != null ) {
				skillNum = 1 + TargetEnemy.GetTempBattlePlaceStatus().GetActiveRandomSkill().Count;
				// パッシブがあれば追加する
				if( TargetEnemy.GetTempBattlePlaceStatus().GetPassiveSkill() != null ) {
					skillNum += TargetEnemy.GetTempBattlePlaceStatus().GetPassiveSkill().Count;
				}
				for( int i = 1; i < skillNum; ++i ) {
					uceList.Add( i );
				}
			} else if( TargetEnemy.GetTempBattlePlaceStatus().GetPassiveSkill() != null ) {
				skillNum = 1 + TargetEnemy.GetTempBattlePlaceStatus().GetPassiveSkill().Count;
				for( int i = 1; i < skillNum; ++i ) {
					uceList.Add( i );
				}
			}

			TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillUseCountList( uceList );
		}

		// If the use-count list already existed, skillNum is still 1 here, so this list becomes
		// [0].
		if( TargetEnemy.GetTempBattlePlaceStatus().enemySkillKeepTurnList == null ||
		    TargetEnemy.GetTempBattlePlaceStatus().enemySkillKeepTurnList.Count <= 0 ) {
			List<int> ktList = new List<int>();
			ktList.Add( 0 );
			if( skillNum > 1 ) {
				for( int i = 1; i < skillNum; ++i ) {
					ktList.Add( i );
				}
			}
			TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillKeepTurnList( ktList );
		}

		// Only bosses get run flags and a saved turn and use count. For other enemies, SkillTurn
		// and UseCount keep 0.
		if( GameInGameDataManager.GetInGameChecker().IsBossObject(TargetEnemy) ) {
			if( TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList == null ||
			    TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList.Count <= 0 ) {
				List<bool> rfList = new List<bool>();
				rfList.Add( false );
				if( skillNum > 1 ) {
					for( int i = 1; i < skillNum; ++i ) {
						rfList.Add( false );
					}
				}
				TargetEnemy.GetTempBattlePlaceStatus().SetSkilRunFlagList( rfList );
			}

			if( GameCommonStatus.IsContinue ) {
				SkillTurn = TargetEnemy.GetTempBattlePlaceStatus().enemySkillKeepTurnList[serial];
				UseCount = TargetEnemy.GetTempBattlePlaceStatus().enemySkillUseCountList[serial];
				
				// On a continue, a Repeatedly skill that was repeating without okawari sets the
				// enemy's reset turn to 1.
				if(SkillType == GameDefine.EnemySkillType.Repeatedly && TargetEnemy.GetTempBattlePlaceStatus().isRepeat && !TargetEnemy.GetTempBattlePlaceStatus().isOkawari){
					TargetEnemy.SetResetTurnNum(1);
				}
				
			} else {
				SkillTurn = turn;
				TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillKeepTurn( SerialNum, SkillTurn );
				UseCount = useCount;
				TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillUseCount( SerialNum, UseCount );
			}

			if( GameCommonStatus.IsContinue && 
			    TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList != null &&
			    TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList.Count > SerialNum ) {
				bool runFlag = TargetEnemy.GetTempBattlePlaceStatus().skillRunFlagList[SerialNum];
				SetRunFlag( runFlag );
			} else {
				// Stores the current flag, which reads false when the list was just filled.
				TargetEnemy.GetTempBattlePlaceStatus().SetSkilRunFlag( SerialNum, IsRun );
			}
		}

		// SkillBaseTurn is what ResetSkillTurn restores.
		SkillBaseTurn = turn;
		UsePaercentage = usePer;
		UseTimingType = timingType;
		UseDisplayType = displayType;
		SkillValue = values;
	}

	/// <summary>
	/// 使用回数を-1する
	/// </summary>
	/// <param name="skill">Skill.</param>
	public void SubUseCount( GameEnemySkillBase skill = null )
	{
		// Negative counts are left unchanged. Otherwise the count drops and is clamped at 0, so 1
		// gives 0 and 0 also stays 0.
		if ( UseCount < 0)
		{
			return;
		}
		
		UseCount --;
		
		if ( UseCount <= 0)
		{
			
			UseCount = 0;
		}

		TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillUseCount( SerialNum, UseCount );
	}

	/// <summary>
	/// スキル実行までのターンを-1する
	/// </summary>
	public void SubSkillTurn( bool isForcedReset )
	{
		// 強制的に実行ターン数を残り0ターンに持っていく
		if( isForcedReset ) {
			SkillTurn = 0;
			EnemySkill.Reset(); 	// スキルリセット処理を行う
			TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillKeepTurn( SerialNum, SkillTurn );      // データ屋に保存
		}

		// 使用フラグが立っているスキルじゃないとリセットもしない
		if ( IsRun == false )
		{
			return;	
		}
		
		if ( SkillTurn <= 0)
		{
			return;	
		}
		
		SkillTurn--;
		
		if ( SkillTurn <= 0)
		{
			SkillTurn = 0;
			EnemySkill.Reset ();		// スキルリセット処理を行う
		}
		
		TargetEnemy.GetTempBattlePlaceStatus().SetEnemySkillKeepTurn( SerialNum, SkillTurn );		// データ屋に保存
	}



}
