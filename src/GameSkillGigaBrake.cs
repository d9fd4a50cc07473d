/*
 * Grants a temporary STR ratio boost and an all-target attack that applies Palsy to every monster
 * and swaps the player to a weapon_Gigabreak model. _OnRun sets the duration from turn, applies
 * the STR ratio and disables STR_UP skills. It then either swaps the weapon directly when already
 * launched or plays the AllAttack sequence. PlayingCheckExcalibur polls the spawned particle
 * prefab every 0.1 s; when it stops, it calls Hit, applies Palsy, swaps the weapon and saves. Each
 * result lowers the duration, and at zero StopSkillFunc resets STR and restores weapon_sword01.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using System.Collections;
using System.Collections.Generic;

public class GameSkillGigaBrake : GameSkillAllAttack {
	/// <summary>
	/// Full Palsy length used by AddStatus; the attack's own Palsy uses one turn fewer (4).
	/// </summary>
	private const int PALSY_TURN = 5;

	private string READY_ANIM = "special3_ready";
	private string SHOT_ANIM = "appeal_arms_none";

	[SerializeField]
	private Vector3 magicPos = new Vector3(0, -4, 5);

	public override void AddStatus(GameBattleObjectBase obj) {
		// Hook for statuses applied to a single target; always gives the full PALSY_TURN.
		AddPalsy(obj, PALSY_TURN);
	}
	/// <summary>
	/// Palsy arguments: value 0, way 0.5, tempPer 0.05, with the chance taken from value2. Only the
	/// turn count varies between callers.
	/// </summary>
	private void AddPalsy(GameBattleObjectBase obj, int palsyTurn) {
		// ターン数分の麻痺を付与する
		GameStatusController.Instance.ExecuteStatus(obj.gameObject, GameDefine.AbilityType.Palsy,
			GameStatusController.TargetEnum.Enemy, obj,
			GameNGUIManager.GetPrincessCount(), turn: palsyTurn, value: 0f, way: 0.5f, percent:value2, tempPer: 0.05f);
	}

	protected override void _OnInitialize() {
		// Five levels, so MaxCapacity becomes 5.
		skillAmountList = new List<SkillAmount<float>>();
		skillAmountList.Add(new SkillAmount<float>(0, 1));
		skillAmountList.Add(new SkillAmount<float>(0, 2));
		skillAmountList.Add(new SkillAmount<float>(0, 3));
		skillAmountList.Add(new SkillAmount<float>(0, 4));
		skillAmountList.Add(new SkillAmount<float>(0, 5));

		MaxCapacity = skillAmountList.Count;

		DisableSkillInit();
	}

	protected override void DisableSkillInit() {
		SetDisableList(GameSkillCommonData.SkillGroupType.STR_UP);
		// Adds STR_UP to the disable list and then keeps the base class registrations as well.
		base.DisableSkillInit();
	}

	/// <summary>
	/// スキル実行時呼ばれるメソッド
	/// </summary>
	protected override void _OnRun() {
		// A fresh target container on every run, so targets from an earlier run are not reused.
		objContainer = new List<GameBattleObjectBase>();

		if (turn > 0) {
			// A turn value of 0 or less leaves the current duration unchanged.
			SetTempSkillDuration(turn);
		}

		// STRアップスキルの効果
		upSTR();

		// スキル無効化
		DisableSkill();

		// A repeat launch only swaps the weapon: no attack, no Palsy, and the enemy UI stays as it
		// is.
		if (isLaunched == true) {
			ChangeWeapon();
			return;
		}

		AllAttack();

		GameNGUIManager.GetEnemyParameterUIController().SetDisable();
		GameCommonReference.BattleObjectController.HideEnemyIcon();
	}

	protected override void _OnResult() {
		string seKey = "skill_all_hit_" + rare + "_" + color;
		// Unloads the group that AllAttack loaded on every result, not only on the last turn.
		SoundManager.UnLoadSEGroup("Game_" + seKey);

		SubTempSkillDuration(subSkillPoint);

		// 終了チェック
		StopSkillFunc();
	}

	/// <summary>
	/// スキル効果停止確認（ターン経過で無効になる）
	/// </summary>
	protected override void StopSkillFunc() {
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		// Cleanup runs only at exactly zero; STR is reset and the labels are refreshed so the UI
		// drops the bonus.
		if (GetTempSkillDuration() == 0) {
			EnableSkill();
			resetSTR();
			GameNGUIManager.RefreshAllSTRLabel();
			GameCommonReference.Weapon.ChangeWeapon("weapon_sword01");
			isRun = false;
		}
	}


	/// <summary>
	/// アップSTR(数値)スキルのプラス値を計算
	/// </summary>
	private void upSTR() {
		// value3 is a multiplier, and only the part above 1 becomes the ratio: 1.5 gives 0.5, and
		// 0.8 is clamped to 0.
		float ratio = Mathf.Max( 0f, value3 - 1.0f );
		GameInGameDataManager.GetInGameDataRatio().SetSTRSkillRatio(ratio);
		GameNGUIManager.RefreshAllSTRLabel();
	}


	/// <summary>
	/// STRの値を元に戻す（プラス値を戻す）
	/// </summary>
	private void resetSTR() {
		GameInGameDataManager.ResetPlayerSTRLeverage();
		GameNGUIManager.RefreshAllSTRLabel();
	}

	private void ChangeWeapon() {
		GetPlayerContainer().GetPlayerController().GetWeapon().ChangeWeapon("weapon_Gigabreak");
	}


	/// <summary>
	/// 全体攻撃
	/// </summary>
	protected override void AllAttack() {

		AttributeInit();

		string seName = "A";
		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		float readyTime = GameCommonAnimation.GetPlayerAnimationTime(READY_ANIM);
		prefabName = "fx_gigabreak";

		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);

		// Same cinematic pattern as the other all-target skills: darken and zoom, wait 0.8 s, play
		// the ready animation, wait readyTime plus 0.5 s, turn the camera, then spawn the effect.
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

		mySequence.AppendInterval(0.8f);

		// スキル発動前アニメーション開始
		mySequence.AppendCallback(
			delegate() {
				GameCommonAnimation.PlayerAnimation(READY_ANIM, true);
				GameCommonAnimation.PlayerAngle(new Vector3(0, 0, 0), 0.6f, 0.6f);
				GameCommonAnimation.MagicCircle(transform, magicPos, readyTime + 1.5f);
			}
		);

		mySequence.AppendInterval(readyTime);
		mySequence.AppendInterval(0.5f);

		mySequence.AppendCallback(
			delegate() {
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 0.6f, 0f, () => {
						// プレイヤーがカメラ側を向く
						GameCommonAnimation.PlayerAnimation(SHOT_ANIM, true);

						// プレハブを読み込む
						GameObject obj;
						obj = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxStagePath + prefabName);
						GameObject effect = InGameUtility.InstantiateAddChild(GameCommonReference.PlayerChildTransform.gameObject, obj, new Vector3(0, 0, 5), transform.rotation);

						seName = "skill_all_hit_" + rare + "_" + color;
						SoundManager.LoadSEGroup("Game_" + seName);
						Delayed.Execute(() => SoundManager.PlaySE("Game_" + seName, seName), 0.1f);

						// Starts the polling coroutine by name on the prefab's particle system;
						// that coroutine destroys the prefab.
						StartCoroutine("PlayingCheckExcalibur", effect.particleSystem);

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

	protected IEnumerator PlayingCheckExcalibur(ParticleSystem effect) {
		bool isChecking = true;
		while (isChecking) {
			// Polls every 0.1 s instead of every frame, so the Hit can come up to 0.1 s after the
			// particles stop.
			yield return new WaitForSeconds(0.1f);
			if (effect.isPlaying == false) {
				GameNGUIManager.GetEnemyParameterUIController().SetActive();
				// ヒット時の処理
				Hit();

				// 麻痺付与
				{
					List<GameBattleObjectBase> monAll = GameBattleObjectUtility.GetMonsterList();
					int cnt = monAll.Count;
					for (int i = 0; i < cnt; ++i) {
						// Applied after Hit, to every monster from GetMonsterList, with PALSY_TURN
						// - 1 turns.
						AddPalsy(monAll[i], PALSY_TURN - 1);
					}
				}

				effect.Stop();
				Destroy(effect.gameObject);

				// ここで武器チェンジ
				ChangeWeapon();

				GameCommonAnimation.PlayerAnimation("special_gigabreak", true);
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(Color.white, 1f);

				isChecking = false;
				DataManager.QuestGenericSave();
			}
		}
	}

	protected override void _OnShotComp() {
		base._OnShotComp();
		GetPlayerContainer().GetPlayerController().ResetPlayerLine();

		// With one turn or less left, the default sword comes back early at shot completion.
		if (GetTempSkillDuration() <= 1) {
			GameCommonReference.Weapon.ChangeWeapon("weapon_sword01");
		}
	}

	protected override void OnUpdate() {
		base.OnUpdate();
		if (Input.GetKeyDown(KeyCode.E)) {
			TestAnimation();
		}
	}

	private void TestAnimation() {

	}

}
