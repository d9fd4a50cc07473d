/*
 * Grants a timed buff that lowers the player defense ratio, makes shots go through obstacles and
 * adds value1 to the attribute ratio on each shot. A cinematic arms the player with
 * attribute-specific Yggdrasil weapons. _OnRun applies the buffs, disables conflicting skill
 * groups and, unless already launched, calls launch after one second. launch locks tapping and
 * turns off the player collider during the sequence; its final camera callback restores both and
 * saves. StopSkillFunc clears the attribute ratio after every result and undoes the rest when the
 * duration reaches zero.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

/// <summary>
/// ユグドラシルスキル
/// </summary>
public class GameSkillYggdrasil : GameSkillAttackBase {

	private string READY_ANIM = "special2_ready";
	private const string YGGDRASIL_ANIM = "special_brionac";

	/// <summary>
	/// Set by launch and combined into the sound key; they start out empty.
	/// </summary>
	protected string rare = string.Empty;
	protected string color = string.Empty;

	[SerializeField]
	private Vector3 magicPos = new Vector3(0, -4, 5);

	/// <summary>
	/// Serialized seconds between the special animation and the closing step.
	/// </summary>
	[SerializeField]
	private float interval1 = 2f;	// スキル発動前アニメーションを何秒再生するか

	protected override void _OnInitialize() {
		DisableSkillInit();
	}

	/// <summary>
	/// 無効にするスキルをリストに登録
	/// </summary>
	protected override void DisableSkillInit() {
		// Three groups are registered here; DisableSkill in _OnRun applies them.
		SetDisableList(GameSkillCommonData.SkillGroupType.ATTRIBUTE);
		SetDisableList(GameSkillCommonData.SkillGroupType.GUARD);
		SetDisableList(GameSkillCommonData.SkillGroupType.OBS_THROUGH);
	}

	/// <summary>
	/// スキル開始時呼ばれる
	/// </summary>
	protected override void _OnRun() {

		if (turn > 0) {
			SetTempSkillDuration(turn);
		}

		if (GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio > 0f) {
			// Scales the existing ratio by 1 - value2: a ratio of 1.0 with value2 0.3 becomes 0.7.
			// A ratio of 0 or less is not changed.
			float value = GameInGameDataManager.GetInGameDataRatio().PlayerDefRatio * (1f - value2);
			GameInGameDataManager.GetInGameDataRatio().SetPlayerDefRatio(value);
		}
		GameCommonStatus.IsObstaclePenetration = true;
		GetBattleObjectController().ObstaclePenetration(true);

		DisableSkill();

		if (isLaunched == true) {
			return;
		}
		
		// The one-second delay means launch can run after the battle state has changed, which is
		// why it checks the state first.
		Delayed.Execute(launch, 1f);
	}

	/// <summary>
	/// スキルを発動してアニメーションを開始する
	/// </summary>
	private void launch() {

		// すでにリザルトに行った後なら何もしない
		if( GameCommonStatus.SequenceState == GameCommonStatus.GameSequenceState.RESULT ){ return; }
		// クエスト最後のボス戦のときに最後のボスが倒されてたら何もしない
		if( GameInGameDataManager.IsLastField() &&
			GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.BOSS_DEATH ){ return; }

		// TAPをロックするように
		GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.NONE);
		GameNGUIManager.GetEnemyParameterUIController().SetDisable();
		GameCommonReference.BattleObjectController.HideEnemyIcon();

		string seName = "A";
		rare = "A";
		color = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(GameDefine.AttributeType.LIGHT);

		// Turned back on only in the last camera callback, together with tap unlocking, so both
		// stay off for the whole sequence.
		GameInGameDataManager.PlayerColliderOff();

		float readyTime = GameCommonAnimation.GetPlayerAnimationTime(READY_ANIM);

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
				// 魔法陣
				GameCommonAnimation.MagicCircle(transform, magicPos, 0f);
			}
		);

		// アニメーション再生終了待機
		mySequence.AppendInterval(readyTime);

		// ユグドラシル専用武装切り替え
		mySequence.AppendCallback(
			delegate() {
				// 専用武器を出現させる前に待機処理が挟まる
				// この最中に前のスキルのワンモアが起きた場合にプレイヤーの武器が変わってしまうのを回避するため
				// 装備を変えたあとに変えた装備に合わせてワンモアをするようにする
				EquipYggdrasilWeapon();
			}
		);

		mySequence.AppendInterval(0.8f);

		// 切替アニメ再生
		mySequence.AppendCallback(
			delegate() {
				GameCommonAnimation.PlayerAnimation(YGGDRASIL_ANIM, true);

				seName = "skill_all_hit_" + rare + "_" + color;
				SoundManager.LoadSEGroup("Game_" + seName);
				Delayed.Execute(() => SoundManager.PlaySE("Game_" + seName, seName), 0.1f);

				GameCommonAnimation.PlayerAngle(new Vector3(-30, 0, 0), 0.6f, 0.6f);
			}
		);

		mySequence.AppendInterval(interval1);	// スキル発動前(剣を振りかぶる)アニメーションが何秒再生されるか

		// バージョンアップスキル終了処理
		mySequence.AppendCallback(
			delegate() {
				GameCommonReference.QuestUnitManager.BgContainer.SetBGColor(Color.white, 0.7f);
				GameCommonAnimation.PlayerAngle(new Vector3(360, 0, 0), 0.3f, 0f);
				GameCommonReference.QuestUnitManager.CameraContainer.CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 0.3f, 0f, () => {
						GameNGUIManager.GetEnemyParameterUIController().SetActive();
						GameInGameDataManager.PlayerColliderOn();

						// TAPを解除
						GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);

						// Saves only after the camera has returned to the player turn and tapping
						// is unlocked.
						DataManager.QuestGenericSave();
					}
				);
			}
		);

		mySequence.Play();
	}

	/// <summary>
	/// バージョンアップスキルに使用する専用武器をプレイヤーに持たせる
	/// </summary>
	protected void EquipYggdrasilWeapon() {
		// The current attribute type is appended to each name, so each attribute loads its own
		// sword and shield.
		string weaponName = "weapon_YggdrasillSword_" + GameCommonReference.NowAttributeType;
		string shieldName = "weapon_YggdrasillShield_" + GameCommonReference.NowAttributeType;
		GetPlayerContainer().GetPlayerController().GetWeapon().ChangeWeapon(weaponName);
		GetPlayerContainer().GetPlayerController().GetWeapon().ChangeShield(shieldName);
	}

	public override void OnRunWait() {
		EquipYggdrasilWeapon();
	}

	/// <summary>
	/// アップ数値は発動する時に呼ばれる
	/// </summary>
	protected override void _OnShot() {
		// Adds to the ratio on every shot; StopSkillFunc sets it back to 0 after every result.
		GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio += value1;
	}

	protected override void _OnShotComp() {
		base._OnShotComp();
		GetPlayerContainer().GetPlayerController().ResetPlayerLine();
		// With one turn or less left, the default sword returns and the shield is cleared;
		// otherwise the Yggdrasil weapons are re-equipped.
		if (GetTempSkillDuration() <= 1) {
			GameCommonReference.Weapon.ChangeWeapon("weapon_sword01");
			GameCommonReference.Weapon.ChangeShield(string.Empty);
		} else {
			EquipYggdrasilWeapon();
		}
	}

	protected override void _OnResult() {
		SubTempSkillDuration(subSkillPoint);
		// 終了チェック
		StopSkillFunc();
	}

	/// <summary>
	/// スキル効果停止確認（ターン経過で無効になる）
	/// </summary>
	protected override void StopSkillFunc() {
		GameNGUIManager.PrincessSetSkillCounter(GetTempSkillDuration(), SerialNumber);
		// Cleared on every result, not just at zero, so each shot's value1 bonus lasts one result.
		GameInGameDataManager.GetInGameDataRatio().AttributeAddRatio = 0f;
		if (GetTempSkillDuration() == 0) {
			EnableSkill();
			GameInGameDataManager.GetInGameDataRatio().ResetPlayerDefRatio();
			// Turns off both the global penetration flag and the battle object controller's
			// penetration that _OnRun turned on.
			GameCommonStatus.IsObstaclePenetration = false;
			GetBattleObjectController().ObstaclePenetration(false);
			isRun = false;
		}
	}

}
