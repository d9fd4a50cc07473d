/*
 * Turns the player's strength into an area skill. When the skill fires, every remaining enemy gets
 * an Explosion component holding a blast radius and a damage value, and is flagged for explosion
 * until the skill's turn counter runs out. GameSkillAttackExplosion owns the turn count and the
 * multiplier table. Explosion holds the per-enemy blast data and, through Bomb, damages monsters
 * within range of its own position. The enemy list captured in SetExplosion is kept so
 * StopSkillFunc can clear those same objects' flags when the duration reaches zero.
 */
using GameAttack;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace GameAttack {
	public class Explosion : MonoBehaviour {
		/// <summary>
		/// Radius handed in by Init; it is zero until Init runs, so the gizmo circle collapses to a
		/// point before then.
		/// </summary>
		private float _bombRange;
		private int _damage;

		private GameBattleObjectBase parentObject;

		private string _effectNameWithOutAttribute = "FxBomb_B_";
		void Awake(){
		}

		public void Init(float range,int dmg,GameBattleObjectBase target){
			_bombRange = range;
			_damage = dmg;
			parentObject = target;
		}

		private void LastExe(){
			SoundManager.PlaySE("Game","common_damage_L",false);

			GameCommonAnimation.GetEffectPool(_effectNameWithOutAttribute + GameInGameDataManager.GetInGameChecker().GetAttributeColorConvertString(this.parentObject.EnemyAttribute), GameCommonReference.FxStagePath).PlayEffect(this.transform.position + Vector3.up * 0.5f);
			GameCommonReference.BattleObjectController.RangeAction(transform.position, _bombRange, Bomb);
		}

		//各PrefabであたStatusを付けて、今付いていたらBoss以外は倒す
		private void Bomb(GameBattleObjectBase obj){
			// Per-object callback handed to RangeAction. Null or hidden objects are ignored, and
			// the next check keeps the exploding object from hitting itself.
			if(obj == null || obj.IsHidden){ return; }
			
			if(obj == parentObject){return;}
			
			if(obj.GetTempBattlePlaceStatus().type != GameDefine.BattleObjType.MONSTER)
			{	//雑魚以外は無視
				return;
			}
			
			int damage = _damage;
			// Another bomb enemy caught in the blast takes twice its max HP, with a minimum of 1,
			// instead of the stored damage; for example, maxHp 40 gives 80.
			if(obj is GameBattleObjectEnemyBomb){
				damage = Mathf.Max(1,obj.GetTempBattlePlaceStatus ().maxHp * 2);
			}else{
			}
			
			obj.Hit(damage,obj.EnemyAttribute, GameDefine.RarelityType.N1,false);
		}

		//爆発範囲
		private void OnDrawGizmos(){
			// Draws the blast radius as a 20-sided polygon on the XZ plane. 360/20 gives 18-degree
			// steps, and segment i joins the points at i*18 and (i+1)*18 degrees, each _bombRange
			// from the centre.
			int range = 20;
			int angle = 360/range;
			Vector3 pos = this.transform.position;
			
			for(int i = 0; i < range; i++){
				Quaternion curQua = Quaternion.AngleAxis(i * angle, Vector3.up);
				Quaternion nextQua = Quaternion.AngleAxis((i+1) * angle, Vector3.up);
				Gizmos.DrawLine(pos + curQua * Vector3.forward * _bombRange,pos + nextQua * Vector3.forward * _bombRange);
			}
		}
	}
}
/// <summary>
/// 範囲ダメージ効果
/// </summary>
public class GameSkillAttackExplosion : GameSkillAttackBase {

	/// <summary>
	/// Enemies handled by the last SetExplosion call; StopSkillFunc walks this list to clear their
	/// flags.
	/// </summary>
	protected List<GameBattleObjectBase> _battleObjs;

	protected float _bombRange = 6f;


	/// <summary>
	/// コンストラクタ
	/// </summary>
	public GameSkillAttackExplosion() {
	}

	/// <summary>
	/// OnLoading
	/// </summary>
	protected override void _OnInitialize() {
		
		skillAmountList = new List<SkillAmount<float>>();
		// Three levels, each lasting one turn, scaling player strength by 0.25, 0.5 and 1.
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)0.25));
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)0.5));
		skillAmountList.Add(new SkillAmount<float>((int)1, (float)1));

		
		this.MaxCapacity = this.skillAmountList.Count;
		
		this.DisableSkillInit();
	}
	
	
	/// <summary>
	/// disableSkill
	/// </summary>
	protected override void DisableSkillInit() {
		
		this.SetDisableList(GameSkillCommonData.SkillGroupType.EXPLOSION);
	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnRun() {
		Debug.Log("OnLaunch_AttackExplosion");

		// A positive turn value overrides the table's duration for the chosen level.
		if (turn > 0) {
			SetTempSkillDuration(turn);
		}
		else {
			this.SetTempSkillDuration(this.skillAmountList[this.AmountIndex].Count);
		}
		
		//自爆並び禁止
		this.DisableSkill();
	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnShot() {

		SetExplosion ();

	}
	
	/// <summary>
	/// OnLaunch
	/// </summary>
	protected override void _OnShotComp() {
				
	}

	/// <summary>
	/// OnResult
	/// </summary>
	protected override void _OnResult() {
        Debug.Log("Explosion Finish");
		//スキルカウントの消費
		this.SubTempSkillDuration(this.subSkillPoint, false);
		this.StopSkillFunc();
	}



	/// <summary>
	/// OnStopSkill
	/// </summary>
	protected override void StopSkillFunc() {

        //スキルカウンターのフェイスUI
        GameNGUIManager.PrincessSetSkillCounter(this.GetTempSkillDuration(), this.SerialNumber);
		if (this.GetTempSkillDuration () == 0) {
			//自爆並び禁止解除
			this.EnableSkill();
			// Reached only once the duration hits zero; clears the flag on every enemy captured by
			// the last SetExplosion.
			foreach (GameBattleObjectBase battleObj in _battleObjs) {
				battleObj.SetExplosionFlag(false);
			}
			this.isRun = false;
		}
	}
	
	/// <summary>
	/// OnDamaged
	/// </summary>
	protected override void _OnDamaged() {
		
		

	}

	private void SetExplosion(){
		// Damage is player strength times the level multiplier, rounded; for example, strength 120
		// at level index 1 gives 60. A positive value1 replaces the multiplier.
		int dmg = Mathf.RoundToInt(GameInGameDataManager.GetPlayerSTR() * this.skillAmountList[this.AmountIndex].Amount);
		if(this.value1 > 0f){
			dmg = Mathf.RoundToInt(GameInGameDataManager.GetPlayerSTR() * this.value1);
		}

		_battleObjs = GetBattleObjectController().GetLeftEnemyScriptList();
		foreach (GameBattleObjectBase battleObj in _battleObjs) {
			// Init runs only when the component is added, so an enemy that already carries an
			// Explosion keeps the range and damage from its first Init.
			if (battleObj.gameObject.GetComponent<GameAttack.Explosion>() == null) {
				battleObj.gameObject.AddComponent<GameAttack.Explosion>().Init(_bombRange,dmg,battleObj);
			}
			battleObj.SetExplosionFlag(true);

		}
		
	}
}
