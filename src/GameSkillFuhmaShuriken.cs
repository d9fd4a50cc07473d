/*
 * Runs an all-target attack, then places a kazaguruma object that inflicts Blind on the enemies.
 * AllAttack plays a timed HOTween sequence that ends by spawning a particle prefab.
 * PlayingCheckFuhma polls that prefab each frame, calls Hit once it stops, and schedules Suka a
 * second later. Suka spawns the kazaguruma and, after its show animation, applies Blind to every
 * monster and records an effect in statusEffectList for each target. OnUpdate shows or hides the
 * kazaguruma every frame. _OnResult counts turns down, and StopSkillFunc clears the effects and
 * the object once the count reaches zero.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using System.Collections;
using System.Collections.Generic;
using TalsaRa;


public class GameSkillFuhmaShuriken : GameSkillAllAttack {

	/// <summary>
	/// Inner child found by name under kazaguruma; the show, loop and hide animations are played on
	/// this object, not on the root.
	/// </summary>
	private GameObject kazagurumaInner;
	private GameObject kazaguruma;
	/// <summary>
	/// Collects one GameStatusEffect per Effect call so StopSkillFunc can destroy every Blind
	/// visual when the skill ends.
	/// </summary>
	private List<GameStatusEffect> statusEffectList;

	private string READY_ANIM = "special_ready";
	private string SHOT_ANIM = "special_shot";
	private string KAZAGURUMA_SHOW_ANIM = "show";
	private string KAZAGURUMA_LOOP_ANIM = "loop";
	private string KAZAGURUMA_HIDE_ANIM = "hide";

	/// <summary>
	/// Serialized, so the inspector value replaces this default; passed to MagicCircle as the magic
	/// circle's position relative to this transform.
	/// </summary>
	[SerializeField]
	private Vector3 magicPos = new Vector3(0f, -4f, 5f);

	protected override void _OnInitialize() {
		// Five levels whose second value runs from 1 to 5, so MaxCapacity becomes 5.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(0, 1));
		skillAmountList.Add(new SkillAmount<float>(0, 2));
		skillAmountList.Add(new SkillAmount<float>(0, 3));
		skillAmountList.Add(new SkillAmount<float>(0, 4));
		skillAmountList.Add(new SkillAmount<float>(0, 5));

		MaxCapacity = skillAmountList.Count;

		statusEffectList = new List<GameStatusEffect>();

		DisableSkillInit();
	}

	/// <summary>
	/// 無効にするスキルをリストにセット
	/// </summary>
	protected override void DisableSkillInit() {
		SetDisableList(GameSkillCommonData.SkillGroupType.BLIND);
	}

	/// <summary>
	/// スキル実行時呼ばれるメソッド
	/// </summary>
	protected override void _OnRun() {
		// The base run logic goes first; DisableSkill then applies the list that DisableSkillInit
		// registered (the BLIND group).
		base._OnRun();
		DisableSkill();
	}

	protected override void _OnShot() {
	}

	protected override void _OnShotComp() {
	}

	protected override void _OnResult() {
		// Subtracts subSkillPoint and pushes the remaining count to the UI. Either a count at or
		// below zero or no remaining enemies ends the skill, and both checks can trigger on the
		// same result.
		SubTempSkillDuration(subSkillPoint);
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		if (GetTempSkillDuration() <= 0) {
			StopSkillFunc();
		}
		if (GetBattleObjectController().EnemyZeroCheck()) {
			StopSkillFunc();
		}
	}

	protected override void _OnDamaged() { }

	protected override void StopSkillFunc() {
		// Passes the entire remaining duration to SubTempSkillDuration. The cleanup below runs
		// only if the count then reads exactly 0.
		SubTempSkillDuration(GetTempSkillDuration(), true);
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		if (GetTempSkillDuration() == 0) {
			EnableSkill();
			// Rebuilds the key that AllAttack used in LoadSEGroup, so rare and color must still
			// hold the values AllAttack set.
			string seKey = "skill_all_hit_" + rare + "_" + color;
			SoundManager.UnLoadSEGroup("Game_" + seKey);
			// 失明状態回復
			foreach (GameStatusEffect se in statusEffectList) {
				se.DestroyFxObject();
			}
			isRun = false;
			DestroyKazaguruma();
		}
	}

	/// <summary>
	/// 召喚全体攻撃
	/// </summary>
	protected override void AllAttack() {

		AttributeInit();

		// On a repeat launch the whole cinematic is skipped and only the kazaguruma step runs,
		// after the same one-second delay that PlayingCheckFuhma uses.
		if (isLaunched == true) {
			Delayed.Execute(Suka, 1f);
			return;
		}

		string seName = "A";
		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		float readyTime = GameCommonAnimation.GetPlayerAnimationTime(READY_ANIM);
		prefabName = "FxFumaShuriken";

		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

		// The OnComplete handler resets the player's angle with two PlayerAngle calls once every
		// appended step and interval has finished.
		Sequence mySequence = new Sequence(new SequenceParms()
			.OnComplete(
				delegate() {
					float resetAngleTime_ = 0.1f;
					GameCommonAnimation.PlayerAngle(new Vector3(360, 0, 0), resetAngleTime_, 0f);
					GameCommonAnimation.PlayerAngle(Vector3.zero, 0f, resetAngleTime_);
				}
			)
		);

		// アニメーションのバインド
		mySequence.AppendCallback(
			delegate() {
				GameNGUIManager.GetEnemyParameterUIController().SetDisable();
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(new Color(0.03f, 0.03f, 0.03f), 1f);
			}
		);
		mySequence.AppendCallback(
			delegate() {
				GameCommonReference.QuestUnitManager.CameraContainer.SetEaseType(EaseType.EaseOutBack);
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.SKILL_ZOOM, 0.8f, 0f);
			}
		);

		// Steps run in order: darken the background and zoom the camera, wait 0.5 s, start the
		// ready animation and magic circle, wait readyTime plus 1.5 s, then turn the camera.
		mySequence.AppendInterval(0.5f);

		mySequence.AppendCallback(
			delegate() {
				GameCommonAnimation.PlayerAnimation(READY_ANIM, true);
				GameCommonAnimation.PlayerAngle(new Vector3(0, 0, 0), 0.6f, 0.6f);
				GameCommonAnimation.MagicCircle(transform, magicPos, 0f);
			}
		);

		mySequence.AppendInterval(readyTime);
		mySequence.AppendInterval(1.5f);

		mySequence.AppendCallback(
			delegate() {
				// Everything in this callback waits for the camera move to finish. The prefab, the
				// sound and the polling coroutine start only when the camera faces the player.
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 0.6f, 0f, () => {
						// プレイヤーがカメラ側を向く
						GameCommonAnimation.PlayerAnimation(SHOT_ANIM, true);

						// プレハブを読み込む
						GameObject obj;
						obj = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + prefabName);
						GameObject effect = InGameUtility.InstantiateAddChild(GameCommonReference.PlayerChildTransform.gameObject, obj, new Vector3(0f, 0f, 5f), transform.rotation);

						seName = "skill_all_hit_" + rare + "_" + color;
						SoundManager.LoadSEGroup("Game_" + seName);
						// The sound group is loaded first and the sound is played 0.1 s later.
						Delayed.Execute(() => SoundManager.PlaySE("Game_" + seName, seName), 0.1f);

						// Started by name with the prefab's particle system; the coroutine owns
						// destroying the prefab once playback ends.
						StartCoroutine("PlayingCheckFuhma", effect.particleSystem);

						// Six shake magnitudes, falling from 0.5 to 0.05, handed to
						// ShakeBackgroundLoop as one list.
						List<float> shakeMagList = new List<float>();
						shakeMagList.Add(0.5f);
						shakeMagList.Add(0.4f);
						shakeMagList.Add(0.3f);
						shakeMagList.Add(0.2f);
						shakeMagList.Add(0.1f);
						shakeMagList.Add(0.05f);

						GameCommonAnimation.ShakeBackgroundLoop(shakeMagList);

					}
				);
			}
		);
		mySequence.Play();
	}

	protected IEnumerator PlayingCheckFuhma(ParticleSystem effect) {
		bool isChecking = true;
		while (isChecking) {
			// Yields one frame per pass, so isPlaying is first read a frame after the prefab
			// spawns and then once per frame.
			yield return 0;
			if (effect.isPlaying == false) {
				GameNGUIManager.GetEnemyParameterUIController().SetActive();
				// ヒット時の処理
				Hit();

				effect.Stop();
				Destroy(effect.gameObject);

				GameCommonAnimation.PlayerAnimationStop(SHOT_ANIM);
				GameCommonAnimation.PlayerAnimation("appeal", true);
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(Color.white, 1f);

				// 召喚する
				Delayed.Execute(Suka, 1f);

				isChecking = false;
			}
		}
	}

	/// <summary>
	/// Runs every frame, so the kazaguruma's visibility follows the tap and turn state continuously
	/// for as long as it exists.
	/// </summary>
	protected override void OnUpdate() {
		base.OnUpdate();
		DisplayKazaguruma();
	}

	private void Suka() {

		// 召喚
		string objName = "obj_kazaguruma";
		GameObject obj;
		obj = (GameObject)Resources.Load("Game/Prefabs/BattleObjects/" + objName);
		// Parented to the battle object container at (-5, 0, -5), so the kazaguruma is not
		// attached to the player.
		kazaguruma = InGameUtility.InstantiateAddChild(GameCommonReference.BattleObjectContainer.gameObject, obj, new Vector3(-5f, 0f, -5f), transform.rotation);
		kazagurumaInner = kazaguruma.transform.FindChild(objName).gameObject;
		kazagurumaInner.animation.Play( KAZAGURUMA_SHOW_ANIM );

		// 表示アニメが再生を終えたらループアニメを再生する
		float showAnimTime = kazagurumaInner.animation[KAZAGURUMA_SHOW_ANIM].length;
		Delayed.Execute( () => {
			// ちょっと待ったんが消えてたら動かせない
			if( kazagurumaInner != null ){
				kazagurumaInner.animation.Play(KAZAGURUMA_LOOP_ANIM);
			}

			// Applies floors to the skill values: turn 2 becomes 3 kept turns and turn 5 stays 5;
			// value2 0.4 becomes 0.6, and value3 0.1 becomes 0.3.
			int keepTurn = Mathf.Max( 3, turn );
			float sleepPercent = Mathf.Max( 0.6f, value2 );
			float criticalPower = Mathf.Max( 0.3f, value3 );

			// 失明状態付与
			List<GameBattleObjectBase> objList = GameBattleObjectUtility.GetMonsterList();
			int cnt = objList.Count;
			for( int i = 0; i < cnt; ++i ){
				GameBattleObjectBase monster = objList[i];
				// Blind is executed on each monster from GetMonsterList. Bosses are then handled
				// further below if a status object can be found for them.
				GameStatusController.Instance.ExecuteStatus(monster.gameObject, GameDefine.AbilityType.Blind, GameStatusController.TargetEnum.Enemy, monster,
					GameNGUIManager.GetPrincessCount(), keepTurn, 0f, sleepPercent, criticalPower, 0, 1f, 1f);

				if( monster.IsBoss() == false ){
					continue;
				}

				// ボスは一回分のステータス付与耐性が高いので残存ターンを伸ばす
				GameStatusEnemyBase statusEnemy = GameStatusController.Instance.TryGetStatusEnemy(monster.gameObject, GameDefine.AbilityType.Blind);
				if( statusEnemy == null ){
					continue;
				}
				// Resets the boss's Blind status through UpdateKeepTurn with the same floored
				// keepTurn.
				statusEnemy.UpdateKeepTurn( keepTurn, 1 );
			}

			// 各オブジェクトの中央に表示する
			foreach (GameBattleObjectBase obje in objContainer) {
				if (obje == null) continue;
				Vector3 vt3 = obje.transform.position;
				vt3.z -= 1;
				Effect(obje, vt3);
			}
			if (GetBattleObjectController().BossObject != null) {
				GameBattleObjectBase boss = GetBattleObjectController().BossObject;
				Vector3 vt3 = boss.transform.position;
				vt3.z -= 10;
				vt3.y += 3;
				Effect(boss, vt3);
			}
		}, showAnimTime);

		// Runs right away when Suka is called, before the delayed Blind block has executed.
		DataManager.QuestGenericSave();
	}

	/// <summary>
	/// 失明エフェクトを拡大表示して溶かす
	/// </summary>
	private void Effect(GameBattleObjectBase obj, Vector3 pos) {
		SoundManager.PlaySE("Game", "skill_minus", true);

		GameCommonAnimation.GetEffectPool("FxMinus_Skill", GameCommonReference.FxCommonPath).PlayEffect(pos);

		// Each call creates a new status effect for the target and keeps it in statusEffectList
		// until StopSkillFunc destroys it.
		GameStatusEffect statusEffect = new GameStatusEffect(obj);
		statusEffectList.Add(statusEffect);
		statusEffect.PlayFx("Blind");
	}


	/// <summary>
	/// カザグルマを隠す
	/// </summary>
	private void HideKazaguruma() {
		// Does nothing until Suka has created both objects, or after they are destroyed.
		if( kazaguruma == null || kazagurumaInner == null ){ return; }

		// 隠蔽アニメーションを再生中ならなにもしない
		if( kazagurumaInner.animation.IsPlaying( KAZAGURUMA_HIDE_ANIM ) ){ return; }

		// GameObjectを消す
		if( kazaguruma.activeInHierarchy ){
			// The hide clip is started and the root is deactivated in the same step.
			kazagurumaInner.animation.Play(KAZAGURUMA_HIDE_ANIM);
			kazaguruma.SetActive(false);
		}
	}

	/// <summary>
	/// カザグルマを表示する
	/// </summary>
	private void ShowKazaguruma() {
		if( kazaguruma == null || kazagurumaInner == null ){ return; }

		// ループアニメーションを再生中なら表示済みとみなす
		if( kazagurumaInner.animation.IsPlaying( KAZAGURUMA_LOOP_ANIM ) ){ return; }

		// GameObjectを出してアニメーションを再生する
		if( !kazaguruma.activeInHierarchy ){
			kazaguruma.SetActive(true);
			kazagurumaInner.animation.Play(KAZAGURUMA_LOOP_ANIM);
		}
	}

	/// <summary>
	/// カザグルマを破棄する
	/// </summary>
	private void DestroyKazaguruma() {
		if( kazaguruma == null ){
			Debug.LogWarning("kazaguruma is already destroyed.");
			return;
		}
		// Destroys the root; kazagurumaInner is its child and goes with it.
		Destroy( kazaguruma );
	}

	/// <summary>
	/// カザグルマ表示切替をする
	/// </summary>
	private void DisplayKazaguruma() {
		if( kazaguruma == null ){ return; }

		// プレイヤーがタッチダウンしている間はカザグルマを見えなくする
		if (!GameCommonStatus.IsPlayerTapDown) {
			ShowKazaguruma();
		} else {
			HideKazaguruma();
		}

		// プレイヤーのターン以外はカザグルマを見えなくする
		if( GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN ){
			HideKazaguruma();
		}
	}

	private GamePlayerController GetPlayerController() {
		return GetPlayerContainer().GetPlayerController();
	}

	private void TestAnimation() {

	}

}
