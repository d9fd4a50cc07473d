/*
 * Charging enemy whose charge, stored in extraParam, drops to zero after a hit, with the particle
 * effect refreshed to match.
 */
using UnityEngine;

/// <summary>
/// 攻撃を受けたときにチャージがリセットされる敵アクター
/// </summary>
public class GameBattleObjectEnemyChargeReset : GameBattleObjectEnemyCharge
{
	
	public GameBattleObjectEnemyChargeReset ()
	{
	
	}

	public override void Hit()
	{
		// While the slip flag is set, neither the base hit nor the charge reset runs.
		if( GameCommonStatus.IsPlayerSlip ) { return; }
		
		base.Hit ();
		
		// チャージを無しに
		this.GetBattleObjectData().BattlePlaceStatus.extraParam = 0;
				
		this.UpdateParticle();
	}
	
	public override void Hit (int damage, GameDefine.AttributeType attributeType, GameDefine.RarelityType rareType, bool isFixedDamage)
	{
		// This overload has no slip check.
		base.Hit (damage, attributeType, rareType, isFixedDamage);
		
		// チャージを無しに
		this.GetBattleObjectData().BattlePlaceStatus.extraParam = 0;
		
		this.UpdateParticle();
	}
}
