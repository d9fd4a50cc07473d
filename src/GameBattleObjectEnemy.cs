/*
 * Drives one monster in battle: appearance, idle and attack-turn bounce, attacks, escape, death
 * and status-effect icons. Generate caches clip lengths and hides the object, and ActionDisplay
 * later shows it. HP, turn, escape and charge live in the shared TempBattlePlaceStatus, so what is
 * drawn follows that data. At most one looping bounce sequence is held, and it is killed before
 * other movement.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// 敵（モンスター）のバトルオブジェクト
/// </summary>
public class GameBattleObjectEnemy : GameBattleObjectBase
{
	/// <summary>攻撃エフェクトの大きさ</summary>
	public enum AttackEffectRank
	{
		A,
		B,
		C,
	}

	protected Animation enemyAnim;
	protected GameEnemySkillController enemySkillController;
	protected List<GameBattleObjectController.EnemyAppealType> appealTypeList;
	/// <summary>
	/// Maps a status name to its spawned effect object, so each status shows a single effect
	/// however often ConditionAction is called.
	/// </summary>
	protected Dictionary<string, GameObject> conditionDictionary = new Dictionary<string, GameObject>();

	/// <summary>
	/// Holds the last clip chosen by AppealPlay, ChargePlay or GuardPlay; AppealPause stops
	/// whichever clip this names.
	/// </summary>
	protected string appealClipName = "appeal";
	protected float appealLength;
	protected float appeal2Length;
	protected float appearanceLength;
	protected float chargeLength;
	protected float guardLength;
	/// <summary>
	/// The length of that clip, which AppealPlay uses as the delay before going back to NORMAL.
	/// </summary>
	protected float tempAppealLength;
	protected float idleSpeed = 1f;

	private Sequence _idleSequence;
	/// <summary>
	/// The meter value for the next attack reset; ResetEnemyAttackTurn reads it once and then sets
	/// it back to 0.
	/// </summary>
	private int _resetTurnNum;

	public GameEnemySkillController GetSkillController()
	{
		return enemySkillController;
	}

	#region 生成・表示
	public override void Generate(GameBattleObjectData data)
	{
		// target is looked up only on the first Generate, so regenerating keeps the first
		// defaultPosition.
		if (target == null)
		{
			target = transform.FindChild(transform.name);
			InGameUtility.Follow(target);
			defaultPosition = transform.localPosition;
		}
		base.Generate(data);

		// Clip lengths are cached once. A missing clip gives 0, which Appearance treats as having
		// no appearance animation.
		enemyAnim = target.animation;
		appealLength = ClipLength("appeal");
		appeal2Length = ClipLength("appeal2");
		appearanceLength = ClipLength("appearance");
		chargeLength = ClipLength("charge");
		guardLength = ClipLength("guard");
		enemySkillController = GetComponent<GameEnemySkillController>();
		ItemType();

		// 出現まで非表示にしておく
		gameObject.SetActive(false);
	}

	private float ClipLength(string clipName)
	{
		AnimationState state = enemyAnim[clipName];
		return state != null ? state.length : 0f;
	}

	protected override void ActionDisplay()
	{
		// A cleared stage shows no more enemies.
		if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.CLEAR)
		{
			return;
		}
		// In an okawari quest a defeated enemy is revived first, so the HP test below lets it
		// appear again.
		if (GameInGameDataManager.GetTempQuestStatus().IsOkawari() && GetTempBattlePlaceStatus().hp <= 0)
		{
			Okawari();
		}
		// An escaped or still-defeated enemy stays hidden with its collider off.
		if (GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape) || GetTempBattlePlaceStatus().hp <= 0)
		{
			ColliderEnable = false;
			return;
		}
		gameObject.SetActive(true);
		TriggerCheck();
		InitParamUI();
		// On continue the enemy snaps back to its place with no smoke and no appearance clip.
		if (GameCommonStatus.IsContinue)
		{
			transform.localPosition = defaultPosition;
			ChangeActionPattern(ActionPattern.NORMAL);
			return;
		}
		GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(transform.position);
		if (GetParamUI() != null)
		{
			GetParamUI().GaugeReset(HPDisplayUpdate);
		}
		// NORMAL is entered only after the appearance clip has finished.
		Appearance(() => ChangeActionPattern(ActionPattern.NORMAL));
	}

	/// <summary>出現演出（終了後にcallback）</summary>
	protected virtual void Appearance(Action callback)
	{
		// With no appearance clip the callback runs at once.
		if (appearanceLength <= 0f)
		{
			callback();
			return;
		}
		enemyAnim.Play("appearance");
		Delayed.Execute(callback, appearanceLength);
	}

	/// <summary>おかわり（倒された敵の復活）</summary>
	protected virtual void Okawari()
	{
		TempBattlePlaceStatus placeStatus = GetBattleObjectData().BattlePlaceStatus;
		// ResetHp, turn 0 and cleared Escape and Okawari flags let the ActionDisplay checks treat
		// it as a fresh enemy.
		placeStatus.ResetHp();
		placeStatus.ResetTurn(0);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.KnockOut, true);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.Escape, false);
		placeStatus.SetStatus(TempBattlePlaceStatus.StateType.Okawari, false);

		target.localPosition = Vector3.zero;
		target.localScale = Vector3.one;
		transform.localPosition = defaultPosition;
		if (shadow != null)
		{
			shadow.SetActive(true);
		}
		ColliderEnable = true;
		TrajectoryTypeCheck();
	}
	#endregion

	#region 行動パターン
	protected override void ActionNormal()
	{
		if (isStop)
		{
			return;
		}
		IdlePlay();
		HPDisplayUpdate();
		HOTween.To(transform, 0.25f, new TweenParms().Prop("localPosition", defaultPosition).Ease(EaseType.EaseOutSine));
		IdleAttackTurn();
	}

	protected override void ActionStop()
	{
		isStop = true;
		IdlePause();
	}

	protected override void ActionFree()
	{
		isStop = false;
		IdlePlay();
	}

	protected override void ActionDamage()
	{
		DamageEffects();
	}

	protected override void ActionAttack()
	{
		// Escaping comes before attacking: maxEscapeTurn 3 with escapeTurn 3 makes the enemy flee,
		// and maxEscapeTurn 0 never escapes.
		if (0 < GetTempBattlePlaceStatus().maxEscapeTurn && GetTempBattlePlaceStatus().maxEscapeTurn <= GetTempBattlePlaceStatus().escapeTurn)
		{
			Escape();
			return;
		}
		// A stopped or paralysed enemy skips the attack but still has its meter reset and returns
		// to NORMAL.
		if (IsStopAbility())
		{
			ResetEnemyAttackTurnAndNORMAL();
			return;
		}
		RemoveIdleSequence();
		GetSkillController().ActionAttackExe();
	}

	protected override void ActionDeath()
	{
		MeterClear();
		HideIcon();
		DamageEffects();
		HitObjectToStrike();
	}

	public override void HitObjectToStrike()
	{
		RemoveIdleSequence();
		ColliderEnable = false;
		FxDropObject();
		DeadPlay();
		// Waits for the dead clip's length, at least 0.5 s. The this == null test uses Unity's
		// destroyed-object check, so the step is skipped if the object was destroyed in the
		// meantime.
		Delayed.Execute(() =>
		{
			if (this == null)
			{
				return;
			}
			if (shadow != null)
			{
				shadow.SetActive(false);
			}
			GameCommonAnimation.GetEffectPool("FxSmoke", GameCommonReference.FxStagePath).PlayEffect(transform.position);
			DisableObject();
		}, Mathf.Max(0.5f, ClipLength("dead")));
	}

	protected override void Escape()
	{
		GetTempBattlePlaceStatus().SetStatus(TempBattlePlaceStatus.StateType.Escape, true);
		GameCommonStatus.IsEnemyEscape = true;
		ColliderEnable = false;
		MeterClear();
		HideIcon();
		// EscapePlay returns its tween time, so DisableObject runs when the slide ends.
		Delayed.Execute(DisableObject, EscapePlay());
	}

	/// <summary>逃走演出（演出時間を返す）</summary>
	protected virtual float EscapePlay()
	{
		RemoveIdleSequence();
		float duration = 0.6f;
		// The true flag makes the move relative: 20 units along z from the current position over
		// 0.6 s.
		HOTween.To(transform, duration, new TweenParms().Prop("localPosition", new Vector3(0f, 0f, 20f), true).Ease(EaseType.EaseInSine));
		return duration;
	}

	public override bool IsStopAbility()
	{
		return isStop || isPalsy;
	}

	/// <summary>特殊能力を使える状態か</summary>
	protected bool CanExecuteSpecialAbility()
	{
		return IsAlive && !IsStopAbility() && !isFascinate && gameObject.activeInHierarchy;
	}

	/// <summary>パッシブスキル（実行数を返す）</summary>
	public virtual int PassiveSkill(bool isFirst = false)
	{
		if (IsStopAbility())
		{
			return 0;
		}
		// A stopped or paralysed enemy runs no passive skills and returns 0.
		return enemySkillController.PassiveSkillExe(isFirst);
	}
	#endregion

	#region 攻撃
	/// <summary>攻撃エフェクトをposへ飛ばす</summary>
	public void AttackEffect(AttackEffectRank rank, Vector3 pos, float duration, float delay)
	{
		string attStr = GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(EnemyAttribute);
		// The rank name goes into the effect path; rank B gives FxEnemy_Attack_B_ followed by the
		// attribute colour string.
		GameCommonAnimation.PlayerEffect(GameCommonReference.FxEnemyAttackPath + "FxEnemy_Attack_" + rank + "_" + attStr, gameObject, pos, duration, delay);
	}

	/// <summary>プレイヤーへのダメージ</summary>
	public void AttackPlayerDamage()
	{
		// A blind miss uses up the flag, shows the miss and deals no damage.
		if (IsSuka)
		{
			SetSukaFlag(false);
			ShowAttackMissSwing();
			return;
		}
		float strRatio = isSTRDown ? STRDownValue : 1f;
		// Damage is at least 1. STR 10 under STR-down 0.3 rounds to 3; STR 1 under 0.3 rounds to 0
		// and is raised to 1.
		int damage = Mathf.Max(1, Mathf.RoundToInt(STRCheck() * strRatio));
		int result = GameInGameDataManager.PlayerHP(-damage, GetGiveDamageColor(), EnemyAttribute);
		SetAttackPlayerFlag(true);
		SetToPlayerDamage(-result);
		// This hit uses up any charged STR.
		if (0 < GetTempBattlePlaceStatus().chargeStr)
		{
			GetTempBattlePlaceStatus().ResetChargeSTR();
		}
	}

	/// <summary>暗闇による攻撃のスカ判定</summary>
	public bool GetIsSukaSuccess()
	{
		// With blindValue 0.3, about 30% of checks succeed while blind; none succeed when not
		// blind.
		return isBlind && UnityEngine.Random.value < blindValue;
	}

	/// <summary>スカの場合は攻撃先をプレイヤーからずらす</summary>
	public Vector3 SukaCheckPosition(Vector3 pos)
	{
		if (IsSuka)
		{
			// A miss shifts the target 4 units left or right with equal odds.
			pos.x += UnityEngine.Random.value < 0.5f ? -4f : 4f;
		}
		return pos;
	}

	public virtual void ActionAttackCompFunc()
	{
		ResetEnemyAttackTurnAndNORMAL();
	}

	public void ResetEnemyAttackTurnAndNORMAL()
	{
		ResetEnemyAttackTurn();
		ChangeActionPattern(ActionPattern.NORMAL);
	}

	public override void ResetEnemyAttackTurn(bool isUnlimitedMax = false)
	{
		IsAttack = false;
		// isUnlimitedMax passes 0 and ignores any set count; either way the set count is used only
		// once.
		MeterReset(isUnlimitedMax ? 0 : _resetTurnNum);
		_resetTurnNum = 0;
	}

	/// <summary>攻撃後に戻すターン数（0は最大ターン）</summary>
	public void SetResetTurnNum(int turnNum)
	{
		_resetTurnNum = turnNum;
	}

	public virtual void MeterReset(int resetNum = 0)
	{
		ResetParamUI(resetNum);
	}
	#endregion

	#region メーター
	protected override void InitMeter()
	{
		TurnDisplayUpdate();
		AdjustMeter();
	}

	public override void HPDisplayUpdate()
	{
		if (paramUI == null)
		{
			return;
		}
		int maxHp = GetTempBattlePlaceStatus().maxHp;
		// hp 30 of maxHp 120 gives 0.25. maxHp 0 gives an empty gauge rather than dividing by
		// zero.
		paramUI.GaugeRate = maxHp > 0 ? (float)GetTempBattlePlaceStatus().hp / maxHp : 0f;
	}

	public override void TurnDisplayUpdate()
	{
		if (paramUI == null)
		{
			return;
		}
		paramUI.Turn = GetTempBattlePlaceStatus().turn;
	}
	#endregion

	#region アニメーション
	protected virtual void IdlePlay()
	{
		RemoveIdleSequence();
		// The old sequence is removed first, so a dead or escaped enemy is left with no idle
		// motion.
		if (!IsAlive || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
		{
			return;
		}
		enemyAnim["idle"].speed = idleSpeed;
		enemyAnim["idle"].wrapMode = WrapMode.Loop;
		enemyAnim.CrossFade("idle");
	}

	protected virtual void IdlePause()
	{
		AppealPause();
		enemyAnim.Stop("idle");
	}

	/// <summary>攻撃ターン直前は身構えて跳ねる</summary>
	protected void IdleAttackTurn()
	{
		RemoveIdleSequence();
		// Bounces only when the attack is due, at turn 1 or below; at turn 2 or more nothing
		// plays.
		if (!IsAlive || 1 < GetTempBattlePlaceStatus().turn)
		{
			return;
		}
		// Loops(-1) repeats forever: up 0.5 in 0.15 s, down in 0.15 s, then 0.5 s of rest, so one
		// cycle takes 0.8 s.
		_idleSequence = new Sequence(new SequenceParms().Loops(-1));
		_idleSequence.Append(HOTween.To(target, 0.15f, new TweenParms().Prop("localPosition", new Vector3(0f, 0.5f, 0f)).Ease(EaseType.EaseOutSine)));
		_idleSequence.Append(HOTween.To(target, 0.15f, new TweenParms().Prop("localPosition", Vector3.zero).Ease(EaseType.EaseInSine)));
		_idleSequence.AppendInterval(0.5f);
		_idleSequence.Play();
	}

	protected void IdleAttackTurnStop()
	{
		RemoveIdleSequence();
		target.localPosition = Vector3.zero;
	}

	protected void RemoveIdleSequence()
	{
		if (_idleSequence != null)
		{
			// Kill stops the tween, so an old loop no longer moves target.
			_idleSequence.Kill();
			_idleSequence = null;
		}
	}

	public virtual void AppealPlay(GameBattleObjectController.EnemyAppealType type)
	{
		// GUARD and CHARGE play their clip and return with no timed return to NORMAL. The other
		// types go back to NORMAL after their clip length.
		switch (type)
		{
		case GameBattleObjectController.EnemyAppealType.APPEAL2:
			appealClipName = "appeal2";
			tempAppealLength = appeal2Length;
			break;
		case GameBattleObjectController.EnemyAppealType.APPEARANCE:
			appealClipName = "appearance";
			tempAppealLength = appearanceLength;
			break;
		case GameBattleObjectController.EnemyAppealType.GUARD:
			GuardPlay();
			return;
		case GameBattleObjectController.EnemyAppealType.CHARGE:
			ChargePlay();
			return;
		default:
			appealClipName = "appeal";
			tempAppealLength = appealLength;
			break;
		}
		// A missing clip is not played, but the delayed return still runs with a length of 0.
		if (enemyAnim[appealClipName] != null)
		{
			enemyAnim.CrossFade(appealClipName);
		}
		Delayed.Execute(() =>
		{
			if (this != null && IsAlive)
			{
				ChangeActionPattern(ActionPattern.NORMAL);
			}
		}, tempAppealLength);
	}

	public virtual void AppealPause()
	{
		enemyAnim.Stop(appealClipName);
	}

	public virtual void DeadPlay()
	{
		enemyAnim.CrossFade("dead");
		IdleAttackTurnStop();
	}

	public virtual void DeadPause()
	{
		enemyAnim.Stop("dead");
	}

	public virtual void ChargePlay()
	{
		appealClipName = "charge";
		tempAppealLength = chargeLength;
		enemyAnim.CrossFade(appealClipName);
	}

	public virtual void GuardPlay()
	{
		appealClipName = "guard";
		tempAppealLength = guardLength;
		enemyAnim.CrossFade(appealClipName);
	}

	/// <summary>動作確認用</summary>
	protected virtual void TestAnimation()
	{
		if (Input.GetKeyUp(KeyCode.Z))
		{
			AppealPlay(GameBattleObjectController.EnemyAppealType.APPEAL);
		}
	}

	public virtual List<GameBattleObjectController.EnemyAppealType> GetEnemyAppealType()
	{
		if (appealTypeList == null)
		{
			appealTypeList = new List<GameBattleObjectController.EnemyAppealType>();
		}
		return appealTypeList;
	}

	public virtual void AddEnemyAppealType(GameBattleObjectController.EnemyAppealType type)
	{
		GetEnemyAppealType().Add(type);
	}
	#endregion

	#region 状態表示
	public override void ConditionAction(string conditionName)
	{
		if (!conditionDictionary.ContainsKey(conditionName))
		{
			AddConditionEffect(conditionName);
		}
	}

	protected virtual void AddConditionEffect(string state)
	{
		// The prefab is loaded from Resources at the common effect path plus "FxStatus" and the
		// status name.
		GameObject prefab = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + "FxStatus" + state);
		GameObject go = InGameUtility.InstantiateAddChild(gameObject, prefab);
		go.transform.localPosition = GetConditionDisplayEffectPos();
		conditionDictionary.Add(state, go);
	}

	public override void RemoveCondition(string conditionName)
	{
		GameObject go;
		if (conditionDictionary.TryGetValue(conditionName, out go))
		{
			Destroy(go);
			conditionDictionary.Remove(conditionName);
		}
	}

	public override void DestroyCondition()
	{
		foreach (GameObject go in conditionDictionary.Values)
		{
			Destroy(go);
		}
		conditionDictionary.Clear();
	}
	#endregion
}
