/*
 * Holds several princess skills built on shared skill base classes. The fixed-heal skill reuses
 * its parent's one-shot flow but adds a flat HP amount. The turn heal restores a percentage of max
 * HP when run and again on each damage event until its duration counter reaches zero, and the
 * three-turn variant only lengthens that duration. The shield and Durandal skills only declare
 * which skill groups they block. Brionac raises speed and lets the player pass through obstacles
 * while a timed cutscene plays, undoing both when its duration ends; Excalibur plays an all-hit
 * cutscene, waits for its particle effect to stop, then deals the hit and heals.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/////////////////////////////////////////
// 継続HP(固定値)回復
/////////////////////////////////////////
public class GameSkillRecoveryHPFixed : GameSkillRecoveryHP
{
	/// <summary>
	/// Ten levels of flat heal, 100 up to 1500 HP, each lasting one use; MaxCapacity becomes 10.
	/// DisableSkillInit is the parent's, so the HEAL group is blocked here too.
	/// </summary>
	protected override void Init()
	{
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(1, 100));
		skillAmountList.Add(new SkillAmount<float>(1, 250));
		skillAmountList.Add(new SkillAmount<float>(1, 350));
		skillAmountList.Add(new SkillAmount<float>(1, 500));
		skillAmountList.Add(new SkillAmount<float>(1, 650));
		skillAmountList.Add(new SkillAmount<float>(1, 750));
		skillAmountList.Add(new SkillAmount<float>(1, 850));
		skillAmountList.Add(new SkillAmount<float>(1, 1000));
		skillAmountList.Add(new SkillAmount<float>(1, 1250));
		skillAmountList.Add(new SkillAmount<float>(1, 1500));

		MaxCapacity = skillAmountList.Count;
		DisableSkillInit ();
	}

	/// <summary>
	/// Same order of steps as the parent Launch; only the heal amount and the grade table differ.
	/// </summary>
	protected override void Launch()
	{	
		Debug.Log ("RecoveryHPFixed_amountList: " + skillAmountList [AmountIndex].Amount);
		if(GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
		{
			return;
		}
		SetTempSkillDuration(skillAmountList[AmountIndex].Count);		// 効果時間

		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(),SerialNumber);
		if(GetTempSkillDuration() > 0)
		{
			SubTempSkillDuration(subSkillPoint, false);
			GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(),SerialNumber);
			// The amount is added as is, not scaled by max HP; the int cast drops any fraction, so
			// 650f adds 650.
			GameInGameDataManager.PlayerHP((int)skillAmountList [AmountIndex].Amount);//固定回復値
			GameNGUIManager.SetPlayerHP (GetHP (), GetMaxHP (), true);
			GameNGUIManager.SetPlayerHPDelay (0);
			
			// 横に伸びるエフェクト
			Vector3 pos = GameCommonReference.PlayerTransform.position;
			pos.y++;
			string addName = string.Empty;
			// Ten levels map to three grades: indices 0–2 give C, 3–5 give B, 6–9 give A, anything
			// else C.
			switch(AmountIndex)
			{
			case 0:
			case 1:
			case 2:
				addName = "C";
				break;
			case 3:
			case 4:
			case 5:
				addName = "B";
				break;
			case 6:
			case 7:
			case 8:
			case 9:
				addName = "A";
				break;
			default:
				addName = "C";
				break;
			}
			
			string effectName = "FxHeal_" + addName;
			
			GameCommonAnimation.GetEffectPool (effectName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect (pos, 0, 0.1f, 0, 1);

			SoundManager.PlaySE("Game", "player_recover", false);
		}

		isRun = false;
	}
}

/////////////////////////////////////////
// ターン制HP回復
/////////////////////////////////////////
public class GameSkillRecoveryHPTurn : GameSkillAttackBase
{
	protected override void _OnInitialize()
	{	
		// Each level lasts Count 2 ticks and heals 20, 40 or 60 percent of max HP per tick.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(2, 20));
		skillAmountList.Add(new SkillAmount<float>(2, 40));
		skillAmountList.Add(new SkillAmount<float>(2, 60));

		MaxCapacity = skillAmountList.Count;
		DisableSkillInit ();
	}

	/// <summary>
	/// Loads the duration, blocks the conflicting skill groups, then heals once straight away;
	/// later ticks come from _OnDamaged.
	/// </summary>
	protected override void _OnRun ()
	{
		Debug.Log ("|||||  TurnRecoveryHP_OnRun: ");

		SetTempSkillDuration (skillAmountList[AmountIndex].Count);		// 効果時間
		DisableSkill ();
		Exe ();
	}
	
	protected override void _OnShot()
	{	
	}

	protected override void _OnShotComp()
	{	
	}
	
	protected override void _OnResult()
	{
	}

	/// <summary>
	/// Each damage event taken while the skill runs spends subSkillPoint and heals again through
	/// Exe.
	/// </summary>
	protected override void _OnDamaged()
	{
		Exe ();
	}

	protected void Exe()
	{
		Debug.Log ("TurnRecoveryHP_Execute " + GameCommonStatus.AttackPattern);
		// No heal on game over, nor while the attack pattern is ALL_HIT, which Excalibur's
		// AllAttack sets; the duration is then not spent either.
		if(GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER
		   || GameCommonStatus.AttackPattern == GameCommonStatus.GameAttackPattern.ALL_HIT)
		{
			return;
		}
		
		// Duration is spent before StopSkillFunc checks it, so the tick that reaches zero still
		// heals.
		SubTempSkillDuration(subSkillPoint, false);

		Recovery ();
		
		StopSkillFunc ();
	}

	/// <summary>
	/// Refreshes the counter on every tick; only at exactly zero are the blocked groups re-enabled
	/// and isRun cleared.
	/// </summary>
	protected override void StopSkillFunc()
	{
		GameNGUIManager.PrincessSetSkillCounter (GetTempSkillDuration (), SerialNumber);
		if(GetTempSkillDuration() == 0)
		{
			EnableSkill();
			isRun = false;
		}
	}

	protected void Recovery()
	{
		// Example: max HP 800 at index 2 (60) heals 480.
		GameInGameDataManager.PlayerHP (Mathf.RoundToInt (GetMaxHP () * skillAmountList [AmountIndex].Amount / 100f));
		GameNGUIManager.SetPlayerHP (GetHP (), GetMaxHP (), true);
		GameNGUIManager.SetPlayerHPDelay (0);
	
		// 横に伸びるエフェクト
		Vector3 pos = GameCommonReference.PlayerTransform.position;
		pos.y++;
		// Grade C for every level of this skill.
		string addName = "C";
		string effectName = "FxHeal_" + addName;
		
		GameCommonAnimation.GetEffectPool (effectName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect (pos, 0, 0.1f, 0, 1);
		
		SoundManager.PlaySE("Game", "player_recover", false);
	}
	
	/// <summary>
	/// Local copies of the HP getters, since this class does not derive from GameSkillRecoveryHP.
	/// </summary>
	private int GetHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerHp ();
	}
	
	private int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp ();
	}
}

/////////////////////////////////////////
// 制ターン制HP回復
/////////////////////////////////////////
public class GameSkillRecoveryHPTurnThree : GameSkillRecoveryHPTurn
{
	protected override void _OnInitialize()
	{
		// Same percents as the two-tick version, but each level lasts three ticks.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(3, 20));
		skillAmountList.Add(new SkillAmount<float>(3, 40));
		skillAmountList.Add(new SkillAmount<float>(3, 60));
		
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit ();
	}
}

/////////////////////////////////////////
// イージスのバリア
/////////////////////////////////////////
public class GameSkillAegisShield : GameSkillAttackBase
{
	protected override void _OnInitialize()
	{
		// No amount list is built; the skill only sets which groups go into the disable list.
		Debug.Log (InGameLogUtility.HimeSkill ("GameSkillAegisShield._OnInitialize"));
		DisableSkillInit ();
	}

	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.STR_UP);
		SetDisableList (GameSkillCommonData.SkillGroupType.GUARD);
		SetDisableList (GameSkillCommonData.SkillGroupType.GUARD_NONE);
	}
}

/////////////////////////////////////////
// ブリューナク
/////////////////////////////////////////
public class GameSkillBrionac : GameSkillAttackBranch
{
	/// <summary>
	/// Animation clip names for the ready pose and the strike, and the weapon model swapped in
	/// mid-cutscene.
	/// </summary>
	private string READY_ANIM = "special2_ready";
	private string BRIONAC_ANIM = "special_brionac";
	private string brionacWeapon = "weapon_brionac";

	/// <summary>
	/// Offset handed to MagicCircle together with this transform; serialized, so it can be set in
	/// the Inspector.
	/// </summary>
	[SerializeField]
	private Vector3 magicPos = new Vector3(0, -4, 5);
	/// <summary>
	/// Speed ratio added on run and subtracted by the same value at stop, so the shared ratio
	/// returns to where it was; value2 above zero replaces the 0.3 default.
	/// </summary>
	private float speedUpPercent = 0.3f;

	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// A single level lasting one tick; MaxCapacity becomes 1.
		skillAmountList.Add(new SkillAmount<float>(1, 2));

		GetBranchPrefab();
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit ();
	}

	protected override void DisableSkillInit()
	{
		// Keeps the base groups and adds speed-up, obstacle penetration and morph.
		base.DisableSkillInit ();

		SetDisableList (GameSkillCommonData.SkillGroupType.SPEED_UP);
		SetDisableList (GameSkillCommonData.SkillGroupType.OBS_PENETRATION);		//あってはならない相克
		SetDisableList (GameSkillCommonData.SkillGroupType.MORPH);		//あってはならない相克
	}

	protected override string GetBranchName()
	{
		return "PlayerBranch_special1";
	}

	protected override void BranchLine(GamePlayerBranch branch)
	{
		branch.BranchLine(1);
	}

	protected override void _OnRun ()
	{
		if (value2 > 0) 
		{
			speedUpPercent = value2;
		}

		LaunchInit ();

		//速度上昇効果
		GameInGameDataManager.GetInGameDataRatio ().SetAddSpeedUpRatio (speedUpPercent);
		// Tap input is shut off during the cutscene and set back to GAME in the camera callback at
		// its end.
		GameCommonStatus.SetTapState (GameCommonStatus.GameTapState.NONE);

		// The cutscene starts one second later, while penetration takes effect right away.
		Delayed.Execute (EffectMotion, 1f);
		OnPenetration ();

		DisableSkill ();
	}

	protected override void _OnShotComp()
	{
		// After each shot the player line is reset; once the duration is down to 1 or less the
		// default sword is restored.
		base._OnShotComp ();

		GetPlayerContainer ().GetPlayerController ().ResetPlayerLine (); //通常のラインに戻す

		//ブリューナクの効果の時間が過ぎたら武器も戻す
		if(GetTempSkillDuration() <= 1)
			GameCommonReference.Weapon.ChangeWeapon ("weapon_sword01");
	}

	protected override void StopSkillFunc()
	{
		// At zero the speed ratio is reversed with the negative value, penetration is turned off
		// and isRun cleared.
		base.StopSkillFunc();
		
		if(GetTempSkillDuration() == 0)
		{
			//速度上昇効果解除
			GameInGameDataManager.GetInGameDataRatio ().SetAddSpeedUpRatio (-speedUpPercent);
			OffPenetration ();

			isRun = false;
		}
	}

	//障害物すり抜け設定
	protected virtual void OnPenetration()
	{
		// Sets the global flag and tells the battle object controller; OffPenetration clears the
		// same pair.
		GameCommonStatus.IsObstaclePenetration = true;
		GetBattleObjectController().ObstaclePenetration(true);
	}

	//障害物すり抜け解除
	protected virtual void OffPenetration()
	{
		GameCommonStatus.IsObstaclePenetration = false;
		GetBattleObjectController().ObstaclePenetration(false);
	}

	private void EffectMotion()
	{
		//リザルト中なので何もしない
		if(GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT)
			return;
		if(GameInGameDataManager.IsLastField () && GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.BOSS_DEATH)
			return;
		string seName = "A";
		string rare = "A";
		string color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);
		// The collider stays off for the whole sequence and is turned back on only when the camera
		// returns.
		GameInGameDataManager.PlayerColliderOff ();

		//必殺を発動するキャラ
		float READY_ANIM_TIME = GameCommonAnimation.GetPlayerAnimationTime(READY_ANIM);

		// Runs when the whole sequence completes: two PlayerAngle calls bring the player back to a
		// zero angle.
		Sequence sequence = new Sequence (new SequenceParms()
		.OnComplete(() => 
		            {
						float step = 0.1f;
						GameCommonAnimation.PlayerAngle (new Vector3 (360f, 0f, 0f), step, 0f);
						GameCommonAnimation.PlayerAngle(Vector3.zero, 0f, step);
					})
		);

		//背景を暗くして敵ストレス削除
		sequence.AppendCallback (() => 
		            {
				GameNGUIManager.GetEnemyParameterUIController().SetDisable();
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(new Color(0.03f,0.03f,0.03f), 1.0f);
			}
		);
		
		sequence.AppendCallback (() => 
		            {
				GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(Holoville.HOTween.EaseType.EaseInOutQuint);
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.SKILL_ZOOM, 0.8f, 0, null);
			}
		);
		
		// 0.8 s matches the SKILL_ZOOM camera move time, so the ready pose starts after the zoom.
		sequence.AppendInterval (0.8f);

		sequence.AppendCallback (() => 
				        {
						GameCommonAnimation.PlayerAnimation(READY_ANIM, true);

						//魔方陣
						GameCommonAnimation.MagicCircle(transform, magicPos);
				}
		);
		// Waits the full ready clip length, read before the sequence was built.
		sequence.AppendInterval (READY_ANIM_TIME);

		//剣の形状変化
		sequence.AppendCallback (() => 
		                         {
			                     GetPlayerContainer().GetPlayerController().GetWeapon().ChangeWeapon(brionacWeapon);
								}
		);
		
		// 0.8 s between the weapon swap and the strike.
		sequence.AppendInterval (1.0f*0.8f);

		//ブリューナク発動
		sequence.AppendCallback (() => 
				        {
						float END_ANIM_TIME = GameCommonAnimation.PlayerAnimation(BRIONAC_ANIM, true);
						// The sound group name comes from grade and light colour, such as
						// skill_all_hit_A_ plus the colour string; it is loaded now and played at
						// half the strike clip, so a 2 s clip plays it at 1 s.
						seName = "skill_all_hit_" + rare + "_" + color;
						SoundManager.LoadSEGroup("Game_"+ seName, null);
						Delayed.Execute(()=>{
								SoundManager.PlaySE("Game_"+ seName, seName, false);
							}, END_ANIM_TIME* 0.5f);
							
	                    	GameCommonAnimation.PlayerAngle (new Vector3 (-30f, 0f, 0f), 0.6f, 0.6f);
						}
		);

		// Two seconds for the strike before the scene is restored.
		sequence.AppendInterval (2.0f);

		sequence.AppendCallback (() => 
		            {
						GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(Color.white, 0.7f);

						//キャラクター戻す
						float step = 0.3f;
						GameCommonAnimation.PlayerAngle (new Vector3 (360f, 0f, 0f), step, 0f);

						// When the camera is back at PLAYER_TURN, collider, tap input, branches
						// and enemy UI are restored in that callback.
						GameCommonReference.QuestUnitManager.CameraContainer.CameraMove
						(GameCameraContainer.CameraMode.PLAYER_TURN, 0.3f, 0, 
						    () => {
								    GameInGameDataManager.PlayerColliderOn ();
								    GameCommonStatus.SetTapState (GameCommonStatus.GameTapState.GAME);
									BranchList ();
									GameNGUIManager.GetEnemyParameterUIController().SetActive();	
								}
						);
					}
		);

		sequence.Play ();
	}

	protected override void OnUpdate()
	{
		base.OnUpdate ();
	}

	/////////////////////////////////////////
	// TEST
	/////////////////////////////////////////
	private void TestAnimation()
	{
		// Runs the cutscene without _OnRun's speed, penetration and tap changes.
		EffectMotion ();
	}
}

/////////////////////////////////////////
// デュランダル
/////////////////////////////////////////
public class GameSkillDurandal : GameSkillAttackBase
{
	protected override void _OnInitialize()
	{
		// As with the shield, only disabled groups are set: STR_UP and DEF_NONE.
		Debug.Log (InGameLogUtility.HimeSkill ("GameSkillAegisShield._OnInitialize"));
		DisableSkillInit ();
	}
	
	protected override void DisableSkillInit()
	{
		SetDisableList (GameSkillCommonData.SkillGroupType.STR_UP);
		SetDisableList (GameSkillCommonData.SkillGroupType.DEF_NONE);
	}
}

/////////////////////////////////////////
// エクスカリバー
/////////////////////////////////////////
public class GameSkillExcalibur : GameSkillAllAttack
{
	/// <summary>
	/// Clip names for the ready pose and the shot.
	/// </summary>
	private string READY_ANIM = "special_ready";
	private string SHOT_ANIM = "special_shot";

	[SerializeField]
	private Vector3 magicPos = new Vector3(0, -4, 5);

	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// Five levels with Count 0 and amounts 1 to 5; MaxCapacity becomes 5.
		skillAmountList.Add(new SkillAmount<float>(0, 1));
		skillAmountList.Add(new SkillAmount<float>(0, 2));
		skillAmountList.Add(new SkillAmount<float>(0, 3));
		skillAmountList.Add(new SkillAmount<float>(0, 4));
		skillAmountList.Add(new SkillAmount<float>(0, 5));
		
		MaxCapacity = skillAmountList.Count;
		DisableSkillInit ();
	}

	protected override void AllAttack()
	{
		AttributeInit ();
		string seName = "A";
		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		
		//必殺を発動するキャラ
		float READY_ANIM_TIME = GameCommonAnimation.GetPlayerAnimationTime(READY_ANIM);

		// 通常技
		prefabName = "FxExcalibur";

		// ALL_HIT also makes the turn heal's Exe skip while this attack is in progress.
		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

		Sequence sequence = new Sequence (new SequenceParms()
		.OnComplete(() => 
		            {
						float step = 0.1f;
						GameCommonAnimation.PlayerAngle (new Vector3 (360f, 0f, 0f), step, 0f);
						GameCommonAnimation.PlayerAngle(Vector3.zero, 0f, step);
					})
		);

		//背景を暗くして敵ストレス削除
		sequence.AppendCallback (() => 
		            {
				GameNGUIManager.GetEnemyParameterUIController().SetDisable();
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(new Color(0.03f,0.03f,0.03f), 1.0f);
			}
		);

		sequence.AppendCallback (() => 
				        {
				GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(Holoville.HOTween.EaseType.EaseInOutQuint);
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.SKILL_ZOOM, 0.8f, 0, null);
			}
		);
		// Only 0.5 s here while the zoom takes 0.8 s, so the ready pose starts during the zoom.
		sequence.AppendInterval (0.5f);

		sequence.AppendCallback (() => 
				        {
						GameCommonAnimation.PlayerAnimation(READY_ANIM, true);
						GameCommonAnimation.PlayerAngle (new Vector3 (0f, 0f, 0f), 0.6f, 0.6f);

						//魔方陣
						GameCommonAnimation.MagicCircle(transform, magicPos);
				}
		);
		// Ready clip length plus 1.5 s more before the camera returns.
		sequence.AppendInterval (READY_ANIM_TIME);
		sequence.AppendInterval (1.5f);
		
		sequence.AppendCallback (() => 
				        {

						GameCommonReference.QuestUnitManager.CameraContainer.CameraMove
						(GameCameraContainer.CameraMode.PLAYER_TURN, 0.6f, 0, 
						() => {
								GameCommonAnimation.PlayerAnimation(SHOT_ANIM, true);
								
								// The effect prefab is loaded from the stage effect path and
								// attached to the player child transform 5 units ahead.
								GameObject prefab = (GameObject)Resources.Load (GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + prefabName);
								
								// メインカメラにエフェクトを追従させる
								GameObject goCamera = InGameUtility.InstantiateAddChild (GameCommonReference.PlayerChildTransform.gameObject, prefab, new Vector3 (0f, 0f, 5f), transform.rotation);
								seName = "skill_all_hit_" + rare + "_" + color;
								SoundManager.LoadSEGroup("Game_"+ seName, null);
								Delayed.Execute(()=>{
										SoundManager.PlaySE("Game_"+ seName, seName, false);
									}, 0.1f);

								// The coroutine watches the effect's particle system and does the
								// hit, cleanup and heal once it stops.
								StartCoroutine("PlayingCheckExcalibur", goCamera.particleSystem);
								// Background shake steps in falling order, passed to
								// ShakeBackgroundLoop.
								List<float> list = new List<float>();
								list.Add(0.5f);
								list.Add(0.4f);
								list.Add(0.3f);
								list.Add(0.2f);
								list.Add(0.1f);
								list.Add(0.05f);
								GameCommonAnimation.ShakeBackgroundLoop(list);
							}
						);
					}
		);

		sequence.Play ();
	}

	protected IEnumerator PlayingCheckExcalibur (ParticleSystem effect)
	{
		bool			isChecking = true;
		while (isChecking)
		{			
			// Yields before the first check, so the effect gets a frame to start playing.
			yield return 0;

			if (!effect.isPlaying)
			{
				//敵のゲージ再表示
				GameNGUIManager.GetEnemyParameterUIController().SetActive();
				
				// The hit is dealt only after the particles end, then the effect object is
				// destroyed.
				Hit();

				effect.Stop();
				Object.Destroy(effect.gameObject);

				GameCommonAnimation.PlayerAnimationStop(SHOT_ANIM);
				GameCommonAnimation.PlayerAnimation("appeal", true);

				//背景の色を元に戻す
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(Color.white, 1.0f);
				
				//HP回復
				Delayed.Execute(Recovery, 1.0f);

				// Ends the loop; until then the coroutine checks the effect once per frame.
				isChecking = false;
			}
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate ();
		
		if (Input.GetKeyDown(KeyCode.E))
		{
			TestAnimation();	
		}
	}

	private void Recovery()
	{
		// Half of max HP by default; value2 above zero is the fraction instead. Example: max HP
		// 900 heals 450, or 270 with value2 0.3.
		float recoverHp = GetMaxHP () * 0.5f;
		if(value2 > 0)
		{
			recoverHp = GetMaxHP () * value2 ;
		}
		Debug.LogWarning (recoverHp + " GetMaxHP " + GetMaxHP () + "  value2: " + value2);
		GameInGameDataManager.PlayerHP (Mathf.RoundToInt(recoverHp));
		GameNGUIManager.SetPlayerHP (GetHP (), GetMaxHP (), true);
		GameNGUIManager.SetPlayerHPDelay (0);
		
		// 横に伸びるエフェクト
		Vector3 pos = GameCommonReference.PlayerTransform.position;
		pos.y++;
		string addName = "A";
		string effectName = "FxHeal_" + addName;
		
		GameCommonAnimation.GetEffectPool (effectName, GameCommonReference.FxSkillPath, GameCommonReference.PlayerTransform.gameObject).PlayEffect (pos, 0, 0.1f, 0, 1);
		
		SoundManager.PlaySE("Game", "player_recover", false);
		// Saves quest data after the heal has been applied.
		DataManager.QuestGenericSave ();
	}
	
	protected int GetHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerHp ();
	}
	
	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp ();
	}
	
	private void TestAnimation()
	{

	}
}
