/*
 * Runs an all-enemy skill as a timed HOTween sequence: a camera zoom, a charge animation with a
 * magic circle and a wing effect, then a camera turn. When the turn completes it spawns the main
 * effect, plays the SE, shakes the background and starts a per-frame coroutine. When the main
 * effect's particles stop, the coroutine calls Hit, destroys both effects and returns the player
 * to the appeal pose. Hit cuts the HP of the boss and of each living mid-boss by the fraction
 * value1, never leaving it below 1, and strikes every other living monster with a DARK R1 hit. The
 * effect objects are fields because the sequence callbacks create them and the coroutine destroys
 * them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GameSkillDevilHomura : GameSkillAllAttack
{

	private GameObject effectObj1 = null;
	/// <summary>
	/// Set only inside the camera-turn callback; PlayingCheckExcalibur dereferences it every frame,
	/// so that coroutine must not start before this assignment.
	/// </summary>
	private GameObject effectObj2 = null;

	#region === Animation ===
	// 個々で定義したい場合はoverride
	private string READY_ANIM = "special4_ready";
	/// <summary>
	/// Played when the camera turn finishes and stopped in the coroutine before switching to
	/// "appeal".
	/// </summary>
	private string SHOT_ANIM = "special_shot";
	#endregion

	#region === Parameter ===
	[SerializeField] private Vector3 magicPos = new Vector3(0, -4, 5);
	#endregion

	protected override void _OnInitialize()
	{
		// Skill回数の初期化
		skillAmountList = new List<SkillAmount<float>>();
		//MinMaxDamageLeverage
		skillAmountList.Add(new SkillAmount<float>(0, 1f));
		// All five entries have a count of 0 and amounts 1 to 5; this class never reads the list
		// after building it.
		skillAmountList.Add(new SkillAmount<float>(0, 2f));
		skillAmountList.Add(new SkillAmount<float>(0, 3f));
		skillAmountList.Add(new SkillAmount<float>(0, 4f));
		skillAmountList.Add(new SkillAmount<float>(0, 5f));

		MaxCapacity = skillAmountList.Count;

		AttributeInit();

		DisableSkillInit();
	}

	protected override void DisableSkillInit()
	{
		// Does not call the base version; it disables the ALL_DEATH and PER_DAMAGE groups itself.
		SetDisableList(GameSkillCommonData.SkillGroupType.ALL_DEATH);
		SetDisableList(GameSkillCommonData.SkillGroupType.PER_DAMAGE);
	}



	protected override void AllAttack()
	{
		AttributeInit();
		string seName = "A";

		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		float readyTime = GameCommonAnimation.GetPlayerAnimationTime( READY_ANIM );
		prefabName = "FxAllHit_Special_DARK";

		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

		Sequence seq = new Sequence(
			new SequenceParms()
				.OnComplete(() =>
				{
					float timeBase = 0.1f;
					GameCommonAnimation.PlayerAngle(new Vector3(360, 0, 0), timeBase, 0);
					GameCommonAnimation.PlayerAngle(Vector3.zero, 0, timeBase);
				})
		);

		seq.AppendCallback(() =>
		{
			GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType( EaseType.EaseOutCubic );
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(
				GameCameraContainer.CameraMode.SKILL_ZOOM, 0.8f );
		});

        // Timed from the zoom, the charge starts at 0.5 s, the wing appears at 2.2 s and the
        // camera turn begins at 3.7 s.
        seq.AppendInterval( 0.5f );
		// チャージ開始
		seq.AppendCallback(() =>
		{
			GameCommonAnimation.PlayerAnimation(READY_ANIM, true);
			GameCommonAnimation.PlayerAngle(new Vector3(0, 0, 0), 0.6f, 0.6f);

			 //魔法陣登場
			GameCommonAnimation.MagicCircle(transform, magicPos, 0f);

		});


        seq.AppendInterval( 1.7f );
		seq.AppendCallback (() => {
			// エフェクト発生
			GameObject prefab = (GameObject)Resources.Load( GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + "FxHomuraWing" );
			 effectObj1 = InGameUtility.InstantiateAddChild( GameCommonReference.PlayerChildTransform.gameObject, prefab,
				new Vector3(0, 2, -5.8f), transform.rotation );
		});


		// チャージ終わり
		seq.AppendInterval(1.5f);

		seq.AppendCallback(() =>
		{
			GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(
				GameCameraContainer.CameraMode.PLAYER_TURN, 0.6f, 0f, () => {

					// 攻撃後モーション
					GameCommonAnimation.PlayerAnimation(SHOT_ANIM, true);

					// エフェクト発生
					GameObject prefab = (GameObject)Resources.Load( GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + prefabName );
					effectObj2 = InGameUtility.InstantiateAddChild( GameCommonReference.PlayerChildTransform.gameObject, prefab,
						new Vector3(0, 8, 5), transform.rotation );

					// With rare fixed to "A", the name is "skill_all_hit_A_" plus the color
					// converted from LIGHT; the group is loaded first and the SE is played 0.1 s
					// later.
					seName = "skill_all_hit_" + rare + "_" + color;

					//SE付与
					SoundManager.LoadSEGroup( "Game_" + seName );
					Delayed.Execute (() => {
						SoundManager.PlaySE( "Game_" + seName, seName );
					}, 0.1f);
					// Started by name, so the coroutine takes no arguments and reads effectObj2
					// directly.
					StartCoroutine("PlayingCheckExcalibur");

					List<float> shakeList = new List<float>();
					shakeList.Add(0.5f);
					shakeList.Add(0.4f);
					shakeList.Add(0.3f);
					shakeList.Add(0.2f);
					shakeList.Add(0.1f);
					shakeList.Add(0.05f);

					// Six shake strengths falling from 0.5 to 0.05.
					GameCommonAnimation.ShakeBackgroundLoop( shakeList );

			});

		});

		seq.Play();

	}

	protected IEnumerator PlayingCheckExcalibur()
	{

		bool isChecking = true;
		while(isChecking)
		{
			// Waits one frame before each check, so the first check happens a frame after the
			// coroutine starts.
			yield return 0;

			// Hit runs once, on the first frame the main effect reports it is no longer playing;
			// both effects are then stopped and destroyed.
			if (!effectObj2.particleSystem.isPlaying) {
				// ダメージカウンター起動
				GameNGUIManager.GetEnemyParameterUIController().SetActive();
				// ヒット
				Hit ();
				// あとはお掃除タイム
				effectObj2.particleSystem.Stop();
				Destroy(effectObj2);
				effectObj1.particleSystem.Stop();
				Destroy(effectObj1);
				// ポーズアニメ再開
				GameCommonAnimation.PlayerAnimationStop( SHOT_ANIM );
				GameCommonAnimation.PlayerAnimation( "appeal", true );

				// ループ抜け
				isChecking = false;
			}
		}
	}


	// Update is called once per frame
	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (Input.GetKeyDown(KeyCode.E)) {
			TestAnimation();
		}
	}

	protected int GetHP()
	{
		// 1 ～ MaxHPに設定済みなので直接指定
		return GameInGameDataManager.GetPlayerData().GetPlayerHp();
	}

	protected int GetMaxHP()
	{
		return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
	}

	private void TestAnimation()
	{
	}

	/// <summary>
	/// Fixes the color to "DARK", so the SE is always "skill_all_hit_A_DARK", and raises the pooled
	/// large effect to local y 2 while keeping its x and z.
	/// </summary>
	protected override GameEffectObjectBase GetEffectAndPlaySE()
	{
		rare = "A";
		color = "DARK";

		prefabName = "FxAllHitLarge_A_GRAY";

		GameEffectObjectBase effect = GameCommonAnimation.GetEffectPool( prefabName, GameCommonReference.FxStagePath ).PlayEffect();
		Vector3 localPos = effect.transform.localPosition;

		localPos.y = 2;
		effect.transform.localPosition = localPos;

		string seName = "skill_all_hit_" + rare + "_" + color;
		Debug.Log(InGameLogUtility.HimeSkill("seName: " + seName));
		//SE付与
		SoundManager.LoadSEGroup( "Game_" + seName );
		Delayed.Execute (() => {
			SoundManager.PlaySE( "Game_" + seName, seName );
		}, 0.1f);
		return effect;
	}

	protected override void Hit()
	{
		Debug.Log(InGameLogUtility.HimeSkill("Hit!!!!!!!!!!!!!!!!!!!"));
		Debug.Log(InGameLogUtility.HimeSkill(GetBattleObjectController().BossObject));
		Debug.Log(InGameLogUtility.HimeSkill(GetBattleObjectController().BattleObjects.Count));

		// The boss is handled before the loop, and only when it is present, alive and active in
		// the hierarchy.
		GameBattleObjectBase targetBoss = GetBattleObjectController().BossObject;

		if(
			null != targetBoss
			&& targetBoss.GetTempBattlePlaceStatus().hp > 0
			&& targetBoss.gameObject.activeInHierarchy
		)
		{
			// プラズマ送りstartposをエフェクトから取得できなかったためここに記載
			Vector3 effectpos = targetBoss.transform.position;
			// The popup starts 2 units toward -z from the boss; mid-bosses use 1.
			effectpos.z -= 2f;
			HPDowner(targetBoss, effectpos);
		}

		foreach (GameBattleObjectBase attackTarget in GetBattleObjectController().BattleObjects)
		{

			Debug.Log(InGameLogUtility.HimeSkill("" + attackTarget.BattleObjType + "," + attackTarget.IsMonster() + "," + attackTarget.IsBoss()));               

			// Living mid-bosses take the same proportional HP cut as the boss instead of a normal
			// hit.
			if (attackTarget.IsMidBoss() &&
				attackTarget.GetTempBattlePlaceStatus().hp > 0)
			{
				// プラズマ送りstartposをエフェクトから取得できなかったためここに記載
				Debug.Log(InGameLogUtility.HimeSkill("MID_BOSS!!!!!!!!!!"));
				Vector3 effectpos = attackTarget.transform.position;
				effectpos.z -= 1;
				HPDowner(attackTarget, effectpos);
			}
			else if (attackTarget.GetTempBattlePlaceStatus().hp > 0 &&
				attackTarget.IsMonster() &&
				!attackTarget.IsMidBoss()) {
				// 死んでいる敵はスルー
				// 空スキップ
				if(attackTarget == null)
				{
					Debug.LogError("AllAttack Object is Null!");
					continue;
				}

				SkillResistAllAttack checker = attackTarget.GetComponent<SkillResistAllAttack>();

				// Targets carrying SkillResistAllAttack get the overload called with 0 and true;
				// others get the plain DARK R1 hit.
				if (checker != null) {
					attackTarget.Hit(0, GameDefine.AttributeType.DARK, GameDefine.RarelityType.R1, true);
				} else {
					attackTarget.Hit(GameDefine.AttributeType.DARK, GameDefine.RarelityType.R1);
				}
			}

		}
		GameCommonStatus.SetSequenceState (GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0);

	}

	private void HPDowner(GameBattleObjectBase obj, Vector3 pos)
	{
		Debug.Log(InGameLogUtility.HimeSkill("HPDowner!" + obj));
		int recoveryHp = 0;
		// Removes the fraction value1 of current HP and rounds what remains: hp 1000 with value1
		// 0.3 keeps round(700) = 700 and removes 300.
		recoveryHp = obj.GetTempBattlePlaceStatus().hp - Mathf.RoundToInt(obj.GetTempBattlePlaceStatus().hp * (1f - value1));
		obj.GetTempBattlePlaceStatus().AddHp(-recoveryHp);
		// If the cut leaves 0 or less, 1 HP is added back; a value1 of 1 leaves 0, which ends at
		// 1.
		if(obj.GetTempBattlePlaceStatus().hp <= 0)
		{
			// 0になっちゃう時は強制1
			obj.GetTempBattlePlaceStatus().AddHp(1);
		}
		// 敵のHP表記を変更する
		obj.HPDisplayUpdate();

		// ここ普通にポップアップ表示でいい気がする
		// エフェクト表示
		HPDownerEffect(pos, recoveryHp);

	}

	private void HPDownerEffect(Vector3 pos, int downHp)
	{
		Vector3 damageEffPos = pos;

		// x,yがランダムで飛ぶようにプラマイするのかな
		damageEffPos.x = UnityEngine.Random.Range(damageEffPos.x - 1f, damageEffPos.x + 2.0f);
		damageEffPos.y = UnityEngine.Random.Range(damageEffPos.y - 1f, damageEffPos.y + 2.0f);

		GameNGUIManager.NumberRequestDrawValue(downHp, damageEffPos, 1f, Color.white, InGameTextPool.DamagePattern.BLINK);

		//SE付与
		SoundManager.PlaySE( "Game", "skill_minus", true );

		// エフェクト再生
		GameCommonAnimation.GetEffectPool("FxMinus_Skill", GameCommonReference.FxCommonPath)
			.PlayEffect(pos);
	}
}
