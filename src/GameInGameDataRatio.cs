/*
 * Holds the in-battle multipliers and additive bonuses used by damage, time and HP calculations.
 * Awake sets the values that last across battles. ResetRatio, which Awake calls and which is also
 * used at battle end, restores the per-battle values to neutral: ratios to 1, additions to 0, turn
 * steps to 1 and critical times to 2. Several getters return fixed neutral results: 1, the input
 * unchanged, int.MaxValue, or a list of ones. The boss, jump, back and first attack ratios read
 * the ability data on every access.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------
// インゲームの補正値（スキル・特性・主スキルの倍率）
//------------------------------------------------
public class GameInGameDataRatio : MonoBehaviour {
	/// <summary> 攻撃時間の上限（時間ゲージ 3 本分） </summary>
	public const float PLAYER_MAX_TIME = 2.8f * 3;

	/// <summary> 全体攻撃の連続コンボ段数 </summary>
	private const int ALL_ATTACK_COMBO_MAX = 5;

	/// <summary> 攻撃時間の倍率 </summary>
	public float AttackTimeRatio { get; set; }
	/// <summary> 主スキルによる攻撃時間の倍率 </summary>
	public float AttackTimeLeaderRatio { get; set; }
	/// <summary> 攻撃時間ゲージの本数 </summary>
	public float AttackTimeGaugeDist { get; set; }
	/// <summary> 最大HPの加算値 </summary>
	public int DefaultHPUp { get; set; }
	/// <summary> 固定ダメージ（0 なら通常ダメージ） </summary>
	public float FixedDamage { get; private set; }
	/// <summary> 属性有利・不利の加算値（スキル） </summary>
	public float AttributeAddRatio { get; set; }
	/// <summary>
	/// Per-attribute ability additions; ResetRatio sets each of them to 0.
	/// </summary>
	public float AttributeAbilityAddRatioFire { get; set; }
	public float AttributeAbilityAddRatioWater { get; set; }
	public float AttributeAbilityAddRatioWind { get; set; }
	public float AttributeAbilityAddRatioLight { get; set; }
	public float AttributeAbilityAddRatioDark { get; set; }
	/// <summary> 1ターンに与えた総ダメージ </summary>
	public int TotalDamage { get; set; }
	/// <summary> 被ダメージの倍率 </summary>
	public float PlayerDefRatio { get; private set; }
	/// <summary> 敵の防御を無視する割合（1 で完全無視） </summary>
	public float EnemyDefenceRatio { get; private set; }
	/// <summary> 応援による攻撃力の加算値 </summary>
	public int AddSTR { get; private set; }
	/// <summary> 姫スキルによる攻撃力の倍率（結果に加算） </summary>
	public float STRSkillRatio { get; private set; }
	/// <summary> 主スキルによる攻撃力の倍率 </summary>
	public float STRLeaderSkillRatio { get; set; }
	/// <summary> 特性による攻撃力の倍率 </summary>
	public float STRAbilityRatio { get; private set; }
	/// <summary> 敵のターンを減らす数 </summary>
	public int SubTurnCount { get; set; }
	/// <summary> 敵の逃走ターンを進める数 </summary>
	public int AddEscapeTurn { get; set; }
	/// <summary> 障害物へのダメージ </summary>
	public int SubObstaclePoint { get; private set; }
	/// <summary> 毎ターン減らす姫スキルゲージ </summary>
	public int SubPrincessGaugePoint { get; private set; }
	/// <summary> クリティカル発生率（0〜1） </summary>
	public float CriticalRatio { get; private set; }
	/// <summary> クリティカル時のダメージ倍率 </summary>
	public float CriticalTimes { get; private set; }
	/// <summary> 1コンボごとのダメージ加算値 </summary>
	public float AddComboBonus { get; private set; }
	/// <summary> 複数回攻撃の2回目以降の倍率 </summary>
	public float PluralAttackRatio { get; private set; }
	/// <summary> 切り捨てる被ダメージ </summary>
	public int DropFractionOfDamageValue { get; private set; }
	/// <summary> 速度の加算値 </summary>
	public float AddSpeedUpRatio { get; private set; }
	/// <summary> 武器エフェクトが変わる大好き度 </summary>
	public int PrincessLoveMin { get { return GameDefine.HimeLoveUp[2]; } }
	/// <summary>
	/// Read from the shared HimeLoveUp table on every access, at indices 2 and 3.
	/// </summary>
	public int PrincessLoveMid { get { return GameDefine.HimeLoveUp[3]; } }

	/// <summary>
	/// Hit count for multiple attacks; it resets to 1, meaning a single hit.
	/// </summary>
	private float pluralAttackCount;
	/// <summary>
	/// Has no setter here, so it stays 0 after reset.
	/// </summary>
	private float recoverUpRatio;

	void Awake() {
		// ResetRatio runs first, and the values set after it are ones ResetRatio never touches, so
		// they survive every later reset.
		ResetRatio();
		AttackTimeGaugeDist = 1f;
		DefaultHPUp = 0;
		STRAbilityRatio = 1f;
		// Obstacle damage and gauge drain default to 1 per hit or turn.
		SubObstaclePoint = 1;
		SubPrincessGaugePoint = 1;
		PluralAttackRatio = 1f;
		DropFractionOfDamageValue = 0;
		AddSpeedUpRatio = 0f;
	}

	/// <summary>
	/// バトル終了時に補正を戻す
	/// </summary>
	public void ResetRatio() {
		AttackTimeRatio = 1f;
		AttackTimeLeaderRatio = 1f;
		FixedDamage = 0f;
		AttributeAddRatio = 0f;
		AttributeAbilityAddRatioFire = 0f;
		AttributeAbilityAddRatioWater = 0f;
		AttributeAbilityAddRatioWind = 0f;
		AttributeAbilityAddRatioLight = 0f;
		AttributeAbilityAddRatioDark = 0f;
		// The per-turn damage total also clears with each reset.
		TotalDamage = 0;
		EnemyDefenceRatio = 0f;
		AddSTR = 0;
		STRLeaderSkillRatio = 1f;
		// Turn steps reset to 1, not 0, so one turn is removed or advanced by default.
		SubTurnCount = 1;
		AddEscapeTurn = 1;
		ResetPlayerDefRatio();
		ResetSTRSkillRatio();
		ResetCriticalRatio();
		ResetCriticalTimes();
		ResetAddComboBonus();
		ResetPluralAttackCount();
		ResetRecoverUpRatio();
	}

	/// <summary>
	/// A value of 0 restores normal damage.
	/// </summary>
	public void SetFixedDamage(float damage) { FixedDamage = damage; }

	public void SetPlayerDefRatio(float ratio) { PlayerDefRatio = ratio; }
	/// <summary>
	/// 1 leaves incoming damage unchanged.
	/// </summary>
	public void ResetPlayerDefRatio() { PlayerDefRatio = 1f; }

	/// <summary> 被ダメージの総倍率 </summary>
	public float TotalPlayerDefRatio { get { return PlayerDefRatio; } }

	/// <summary> 属性ごとの被ダメージ倍率 </summary>
	public float GetPlayerDefAttrRatio(GameDefine.AttributeType attType) { return 1f; }

	/// <summary> 属性有利・不利の総加算値 </summary>
	public float AttributeTotalAddRatio { get { return AttributeAddRatio; } }

	public void SetAddSTR(int str) { AddSTR = str; }

	public void SetSTRSkillRatio(float ratio) { STRSkillRatio = ratio; }
	/// <summary>
	/// 0 is neutral here because this ratio is added to the result rather than multiplied.
	/// </summary>
	public void ResetSTRSkillRatio() { STRSkillRatio = 0f; }

	/// <summary> 主スキルによる姫ごとの攻撃力の倍率（主スキルは常に等倍） </summary>
	public float GetLSBonusAttackRatio(int himeIndex) { return 1f; }
	/// <summary>
	/// Both leader skill ratios are fixed at 1, and the matching reset does nothing.
	/// </summary>
	public float GetLSAttackRatio(int himeIndex) { return 1f; }
	public void ResetLSAttackRatio() { }

	public void SetCriticalRatio(float ratio) { CriticalRatio = ratio; }
	/// <summary>
	/// With a rate of 0, no critical hits occur until a skill sets one.
	/// </summary>
	public void ResetCriticalRatio() { CriticalRatio = 0f; }
	/// <summary> 既定のクリティカル倍率（GameSkillCriticalRatio の critf2） </summary>
	public void ResetCriticalTimes() { CriticalTimes = 2f; }

	public void ResetAddComboBonus() { AddComboBonus = 0f; }

	public float GetPluralAttackCount() { return pluralAttackCount; }
	public void SetPluralAttackCount(float count) { pluralAttackCount = count; }
	/// <summary>
	/// A count of 1 means a single, normal attack.
	/// </summary>
	public void ResetPluralAttackCount() { pluralAttackCount = 1f; }

	public float GetRecoverUpRatio() { return recoverUpRatio; }
	public void ResetRecoverUpRatio() { recoverUpRatio = 0f; }

	/// <summary> 速度の加算（解除は負の値で） </summary>
	public void SetAddSpeedUpRatio(float ratio) { AddSpeedUpRatio += ratio; }

	/// <summary> 初撃の攻撃力 </summary>
	public float GetTopRatio(float value) { return value; }

	/// <summary> 姫スキルゲージ最大値の倍率 </summary>
	public float GetSkillMaxGaugeRatio(int serialNo) { return 1f; }

	/// <summary> ものまねできるスキルのゲージ上限（制限なし） </summary>
	public int GetManeManeLimitTurn() { return int.MaxValue; }

	/// <summary> 全体攻撃の連続コンボ倍率（コンボ数ごと） </summary>
	public List<float> GetAllAttackComboRatioList(int comboLv) {
		List<float> list = new List<float>();
		// Always five entries of 1, whatever comboLv is; for example, comboLv 3 still yields five
		// ones.
		for (int i = 0; i < ALL_ATTACK_COMBO_MAX; i++) {
			list.Add(1f);
		}
		return list;
	}

	/// <summary> ボス特攻の倍率（特性） </summary>
	public float BossKillerRatio { get { return GameInGameDataManager.GetAbilityData().GetAbilityBossKillerRatio(); } }
	public float JumpAttackDamageBonusRatio { get { return GameInGameDataManager.GetAbilityData().GetJumpAttackRatio(); } }
	public float BackAttackDamageBonusRatio { get { return GameInGameDataManager.GetAbilityData().GetBackAttackRatio(); } }
	public float FirstAttackDamageBonusRatio { get { return GameInGameDataManager.GetAbilityData().GetFirstAttackRatio(); } }
	/// <summary>
	/// Passes false and 1 to the ability data, which the getter above then reads.
	/// </summary>
	public void ResetFirstAttackDamageBonusRatio() { GameInGameDataManager.GetAbilityData().SetFirstAttack(false, 1); }
}
