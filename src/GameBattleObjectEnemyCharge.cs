/*
 * An enemy whose charge level in extraParam rises by one on each sub-turn it survives and
 * multiplies its STR. A particle is scaled to match the level, and a finished attack drops the
 * charge to zero.
 */
using UnityEngine;

/// <summary>
/// ターン毎に力を溜め、溜めた分だけ強く攻撃する敵アクター
/// (溜め段階はBattlePlaceStatus.extraParam)
/// </summary>
public class GameBattleObjectEnemyCharge : GameBattleObjectEnemy
{
	[SerializeField]
	private GameObject _chargeParticle;

	public override void Generate(GameBattleObjectData data)
	{
		base.Generate(data);
		UpdateParticle();
	}

	public override void TurnChecker()
	{
		base.TurnChecker();
		if (IsAlive && isSubTurn)
		{
			GetBattleObjectData().BattlePlaceStatus.extraParam++;
			UpdateParticle();
		}
	}

	public override int STRCheck()
	{
		// Charge 2 gives base STR × 3; charge 0 leaves STR unchanged.
		return base.STRCheck() * (1 + GetTempBattlePlaceStatus().extraParam);
	}

	public override void ActionAttackCompFunc()
	{
		GetBattleObjectData().BattlePlaceStatus.extraParam = 0;
		UpdateParticle();
		base.ActionAttackCompFunc();
	}

	/// <summary>溜め段階に合わせてパーティクルを表示する</summary>
	protected void UpdateParticle()
	{
		int charge = GetTempBattlePlaceStatus().extraParam;
		_chargeParticle.SetActive(0 < charge);
		// The scale grows 25% per level: charge 2 gives 1.5, and at charge 0 the particle is
		// hidden.
		_chargeParticle.transform.localScale = Vector3.one * (1f + charge * 0.25f);
	}
}
