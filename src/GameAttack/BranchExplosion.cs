/*
 * Holds an explosion radius, a damage value and the branch that sets it off, all given through
 * Init. LastExe plays a sound and an effect just above the branch, then asks the battle object
 * controller to run Bomb on every object within the radius of the branch. Bomb skips null, hidden
 * and non-monster objects and the branch itself, and gives enemy bombs twice their max HP as
 * damage. OnDrawGizmos draws the radius as a 20-segment circle around the branch, so it also needs
 * Init to have run.
 */
using UnityEngine;

namespace GameAttack {
	public class BranchExplosion : MonoBehaviour {

		/// <summary>
		/// Radius passed to RangeAction and drawn by OnDrawGizmos.
		/// </summary>
		private float bombRange;
		private int damage;
		private GamePlayerBranch parentObject;

		void Awake(){
		}

		public void Init(float range, int dmg, GamePlayerBranch target) {

			//爆発間隔
			bombRange = range;

			//ダメージ
			damage = dmg;

			//発火オブジェクト
			parentObject = target;


		}

		public void LastExe()
		{
			SoundManager.PlaySE("Game", "common_damage_L", false);
			
			//effect.
			GameCommonAnimation.GetEffectPool("FxBomb_B_DARK",GameCommonReference.FxStagePath).PlayEffect(parentObject.transform.position + Vector3.up * 0.5f);
			
			//敵にダメージ
			GameCommonReference.BattleObjectController.RangeAction(parentObject.transform.position, bombRange, Bomb);
		}

		private void Bomb(GameBattleObjectBase obj) {
			
			// The range query can hand over null or hidden objects; both are skipped before any
			// damage is worked out.
			if( obj == null || obj.IsHidden ) { return; }

			//return: attack
			if (obj == parentObject) {
				return;
			}

			//return: monster
			if ( obj.GetTempBattlePlaceStatus().type != GameDefine.BattleObjType.MONSTER ) {
				return;
			}

			int hitDamage = damage;

			//敵爆弾だったらぶっ壊す
			if (obj is GameBattleObjectEnemyBomb) {
				// Enemy bombs take twice their max HP instead of the set damage, with a floor of
				// 1: maxHp 40 gives 80, maxHp 0 gives 1.
				hitDamage = Mathf.Max(1, obj.GetTempBattlePlaceStatus().maxHp * 2);
			}

			//Attribute you get damage.
			obj.Hit(hitDamage, obj.EnemyAttribute, GameDefine.RarelityType.N1, false);
		}

		//半径は図で表示する
		void OnDrawGizmos() {
			
			int max = 20;
			// 360 / 20 = 18 degrees per segment, so the last segment ends at 360 and closes the
			// circle.
			int ang = 360 / max;
			
			var tra = parentObject.transform.position;
			
			for (int i = 0; i < max; i++) {
				var r = Quaternion.AngleAxis(i * ang, Vector3.up);
				var r2 = Quaternion.AngleAxis((i + 1) * ang, Vector3.up);
				Gizmos.DrawLine(tra + r * Vector3.forward * bombRange, tra + r2 * Vector3.forward * bombRange);
			}
		}
	}
}
