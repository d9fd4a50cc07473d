/*
 * Enemy that may put itself to sleep after a shot completes. OnShotComp calls SleepRandom, which
 * counts sleep turns and passes them, with SleepContinue, to the status controller.
 */
using UnityEngine;


public class GameBattleObjectEnemySleep : GameBattleObjectEnemy
{
	[Range(0, 100)]
	public int SleepProbability;
	
	public int SleepTurn = 2;

	public float SleepContinue = 0.1f;
	
	private int _nSleepTurn = 0;

	private void SleepRandom()
	{
		_nSleepTurn = 0;
		// Rolls 0-99 until a roll misses SleepProbability, adding one turn per hit up to
		// SleepTurn. A probability of 0 never sleeps, and 100 always gives SleepTurn turns.
		for (int _index = UnityEngine.Random.Range(0, 100); _index < SleepProbability; _index = UnityEngine.Random.Range(0, 100))
		{
			if (SleepTurn <= _nSleepTurn)
				break;

			_nSleepTurn++;
		}

		// 眠った
		if (0 < _nSleepTurn)
		{
			Debug.LogWarning("nSleepTurn: " + _nSleepTurn);
			ExecuteSleep();
		}
	}

	private void ExecuteSleep()
	{
		GetStatusController().ExecuteStatus(this.gameObject, GameDefine.AbilityType.Sleep, GameStatusController.TargetEnum.Enemy, this, GameNGUIManager.GetPrincessCount(), _nSleepTurn, 0f, SleepContinue, 0f, 0, 1.0f, 0.01f);
	}

	public override void OnShotStart()
	{
		base.OnShotStart();
	}

	public override void OnShotComp()
	{
		// 死んていたら終了
		if (!IsAlive || GetTempBattlePlaceStatus().GetStatus(TempBattlePlaceStatus.StateType.Escape))
			return;

		base.OnShotComp();

		Debug.LogWarning("Sleep Random!!!");
		this.SleepRandom();
	}
}
