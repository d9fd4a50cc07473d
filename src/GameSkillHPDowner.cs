/*
 * Cuts a percentage of current HP from every living target at once. _OnRun clears objContainer and
 * calls AllAttack, which plays the effect and sound, sets the all-hit attack pattern and the
 * percent-hit flag, and starts the PlayingCheck coroutine with the effect. Hit then gathers the
 * targets, applies HPDowner to each through Damage, and moves the sequence to PARAMETER_CHECK.
 * _OnResult unloads the sound group that GetEffectAndPlaySE loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameSkillHPDowner : GameSkillAllAttack
{
	public GameSkillHPDowner():base()
	{
	}
	
	protected override void _OnInitialize()
	{
		skillAmountList = new List<SkillAmount<float>>();
		// Counts are 0 and only the fraction is read, from 0.1 to 0.55 of current HP.
		skillAmountList.Add(new SkillAmount<float>(0, 0.1f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.15f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.2f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.25f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.3f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.35f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.4f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.45f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.5f));
		skillAmountList.Add(new SkillAmount<float>(0, 0.55f));

		MaxCapacity = skillAmountList.Count;

		AttributeInit();
		DisableSkillInit();
	}

	protected override void DisableSkillInit()
	{
		SetDisableList ( GameSkillCommonData.SkillGroupType.PER_DAMAGE );
	}
	
	protected override void _OnRun()
	{
		Debug.Log("HPDowner_OnRun");
		// A fresh list on each run keeps targets from a previous run out of Hit.
		objContainer = new List<GameBattleObjectBase>();
		AllAttack();
	}
	
	protected override void _OnShot()
	{
	}

	protected override void _OnShotComp()
	{
	}
	
	protected override void _OnResult()
	{
		string seName = "skill_all_hit_C_DARK";
		SoundManager.UnLoadSEGroup("Game_" + seName);
		
		isRun = false;
	}

	protected override void _OnDamaged()
	{
	}


	
	// 攻撃処理
	protected override void AllAttack()
	{
		Debug.Log(InGameLogUtility.HimeSkill("attributeType: " + attributeType + " /princessRarelity: " + princessRarelity + " /index: " + AmountIndex));
		
		// 属性がない場合はエフェクトまとめて１個
		GameEffectObjectBase effect = GetEffectAndPlaySE();
		
		// モンスター側の攻撃パターンを指定
		GameCommonStatus.SetAttackPattern(GameCommonStatus.GameAttackPattern.ALL_HIT);
		
		// The percent-hit flag is cleared with a 1 delay at the end of Hit, and again in
		// OnDestroy.
		GameCommonStatus.SetPercentSkillHit(true);
		
		// モンスター攻撃終了チェック
		StartCoroutine("PlayingCheck", effect);
		
		// 背景揺れさせる
		List<float> bgShakeValueList = new List<float>();
		bgShakeValueList.Add(0.2f);
		bgShakeValueList.Add(0.3f);
		bgShakeValueList.Add(0.1f);
		bgShakeValueList.Add(0.2f);
		GameCommonAnimation.ShakeBackgroundLoop(bgShakeValueList, 0);
	}
	
	// エフェクト・SEを再生
	protected override GameEffectObjectBase GetEffectAndPlaySE()
	{
		prefabName = "FxHPDown";
		GameEffectObjectBase effect = GameCommonAnimation.GetEffectPool( prefabName, GameCommonReference.FxStagePath ).PlayEffect();
		
		Vector3 localPos = effect.transform.localPosition;
		localPos.y=3;
		effect.transform.localPosition = localPos;
		
		string seName = "skill_all_hit_C_DARK";
		SoundManager.LoadSEGroup("Game_" + seName);
		// Playback waits 0.1 after the group is loaded, and _OnResult unloads the same group name.
		Delayed.Execute(() =>
		                {
			SoundManager.PlaySE("Game_" + seName, seName);
		}, 0.1f);
		
		
		return effect;
	}

	// 攻撃処理
	protected override void Hit()
	{
		foreach(GameBattleObjectBase battleObject in GetBattleObjectController().BattleObjects)
		{
			// Targets must have HP above 0, be a monster or an obstacle enhancement, and be active
			// in the hierarchy.
			if (battleObject.GetTempBattlePlaceStatus().hp > 0)
			{
				if(battleObject.IsMonster() || battleObject is GameBattleObjectObstacleEnhancement)
				{
					if (battleObject.gameObject.activeInHierarchy)
					{
						objContainer.Add(battleObject);
					}
				}
			}
		}
		
		if (GetBattleObjectController ().BossObject != null) 
		{
			// ボスが妨害アビ状態：かすり ダメージ発生させない
			if(GetBattleObjectController ().BossObject.GetTempBattlePlaceStatus().isDisableAllAttack)
			{
				GetBattleObjectController ().BossObject.ShowAttackMissSwing();
			}
			else
			{
				objContainer.Add ((GameBattleObjectBase)GetBattleObjectController ().BossObject);
			}
		}
		
		
		foreach(GameBattleObjectBase obj in objContainer)
		{
			
			if(obj == null){
				Debug.LogError("AllAttack Object is Null!");
			}else{
				// A SkillResistAllAttack with noDamage routes to the empty NoDamage. Every other
				// target, with or without the component, is cut through Damage.
				var resist = obj.GetComponent<SkillResistAllAttack>();
				if(resist != null){
					if(resist.noDamage){
						NoDamage(obj);
					}else{
						Damage(obj, 0);
					}
				}else{
					Damage(obj, 0);
				}
			}
		}
		
		
		GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PARAMETER_CHECK);

		//赤色を少し残すために遅らせてから戻す
		Delayed.Execute(() =>
		                {
			GameCommonStatus.SetPercentSkillHit(false);
		}, 1f);
	}
	
	// ダメージ
	protected override void Damage(GameBattleObjectBase bObj, int damage)
	{
		Debug.Log(InGameLogUtility.HimeSkill("bObj.transform.name " + bObj.transform.transform.name));
		
		Vector3 pos = bObj.transform.position;
		//オブジェクト > モンスター > 被弾エフェクト > スキル等エフェクト > HP減らすエフェクト
		pos.z -= 1;
		
		if(bObj.IsBoss())
		{
			// The boss's effect ends up at z - 3 in total.
			pos.z -= 2;
		}

		// The damage argument is not used; only the target and the effect position are passed on.
		HPDowner(bObj, pos);
	}
	
	// ダメージ無し
	protected override void NoDamage(GameBattleObjectBase bObj)
	{
	}


	/// <summary>
	///HP削る
	/// </summary>
	/// <param name='obj'>
	/// Object.
	/// </param>
	/// <param name='pos'>
	/// Position.
	/// </param>
	private void HPDowner(GameBattleObjectBase obj, Vector3 pos)
	{
		int downHp;
		if(this.value1 > 0)
		{
			// Removes hp minus the rounded remainder, so hp 1000 with 0.25 keeps round(750) and
			// removes 250. A positive value1 replaces the table fraction.
			downHp = obj.GetTempBattlePlaceStatus().hp - Mathf.RoundToInt(obj.GetTempBattlePlaceStatus().hp * (1.0f - this.value1));
		}
		else
		{
			downHp = obj.GetTempBattlePlaceStatus().hp - Mathf.RoundToInt(obj.GetTempBattlePlaceStatus().hp * ( 1.0f - skillAmountList [AmountIndex].Amount ));
		}
		
		Debug.Log(InGameLogUtility.HimeSkill("AmountIndex: " + AmountIndex + " /downHP: " + downHp + " /hp: " + obj.GetTempBattlePlaceStatus().hp + " /: " + (1.0f - skillAmountList [AmountIndex].Amount)));
		
		obj.GetTempBattlePlaceStatus().AddHp(-downHp);
		
		// If the cut reaches 0 or below, 1 HP is added back, so this skill alone does not finish a
		// target. For example, hp 1 with 0.55 removes 1 and then restores it.
		if(obj.GetTempBattlePlaceStatus().hp <= 0)
		{
			obj.GetTempBattlePlaceStatus().AddHp(1);
		}
		
		obj.HPDisplayUpdate();
		HPDownerEffect(pos, downHp);
	}
	
	// HP削るエフェクト
	private void HPDownerEffect(Vector3 pos, int downHp)
	{
		Vector3 downWork = pos;
		// Random.Range on floats places the number between 1 below and 2 above the hit position on
		// x and y.
		downWork.x = Random.Range(downWork.x - 1, downWork.x + 2);
		downWork.y = Random.Range(downWork.y - 1, downWork.y + 2);
		
		GameNGUIManager.NumberRequestDrawValue(downHp, downWork, 1.0f, Color.white, InGameTextPool.DamagePattern.BLINK);
		
		SoundManager.PlaySE ("Game", "skill_minus", true);
		GameCommonAnimation.GetEffectPool( "FxMinus_Skill", GameCommonReference.FxCommonPath ).PlayEffect(pos);
	}
	
	private void OnDestroy()
	{
		GameCommonStatus.SetPercentSkillHit(false);
	}
}
