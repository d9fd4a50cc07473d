/*
 * Tracks status effects per game object, one component per ability type, in a nested dictionary.
 * ExecuteStatus adds a component after a successful roll and only extends turns when that type is
 * already present; Execute forwards a message to every status on an object, and RemoveStatus or
 * ResetStatusBaseDictionary drop entries.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 状態異常（眠り・麻痺・失明など）の付与と解除を管理する
/// </summary>
public class GameStatusController : TalsaRa.MonoBehaviourExtendSingleton<GameStatusController>
{
	/// <summary> 状態の対象 </summary>
	public enum TargetEnum
	{
		Enemy,
	}

	/// <summary> 状態へ送るメッセージ </summary>
	public enum MessageEnum
	{
		OnResult,
	}

	private Dictionary<GameObject, Dictionary<GameDefine.AbilityType, GameStatusEnemyBase>> statusBaseDictionary
		= new Dictionary<GameObject, Dictionary<GameDefine.AbilityType, GameStatusEnemyBase>>();

	/// <summary>
	/// 状態を付与する（percent の確率で付与し、turn ターン続く）
	/// </summary>
	/// <param name="himeCount">パーティ内の姫枚数</param>
	/// <param name="value">効果量</param>
	/// <param name="time">時間アビ用</param>
	/// <param name="way">解除率</param>
	/// <param name="score">スコア</param>
	/// <param name="percent">付与率</param>
	/// <param name="tempPer">発動率</param>
	public void ExecuteStatus(GameObject obj, GameDefine.AbilityType type, TargetEnum target, GameBattleObjectBase battleObject,
		int himeCount, int turn, float value = 0f, float time = 0f, float way = 0f, int score = 0, float percent = 1f, float tempPer = 1f)
	{
		// Nothing is applied to a null or dead target, or for zero or fewer turns.
		if (obj == null || battleObject == null || !battleObject.IsAlive || turn <= 0)
		{
			return;
		}
		// A percent of 1 or more always applies; otherwise it applies with that chance, e.g. 0.3
		// applies only when the random value is below 0.3.
		if (percent < 1f && UnityEngine.Random.value >= percent)
		{
			return;
		}

		GameStatusEnemyBase status = TryGetStatusEnemy(obj, type);
		if (status != null)
		{
			// A repeat of the same type only refreshes its turns and does not add a second
			// component.
			status.UpdateKeepTurn(turn, 0);
			return;
		}

		// Freeze gets its own subclass; every other type uses the base status.
		status = (type == GameDefine.AbilityType.Freeze)
			? obj.AddComponent<GameStatusFreezeEnemy>()
			: obj.AddComponent<GameStatusEnemyBase>();
		// Registered before Init, so the entry exists while Init runs.
		GetStatusDictionary(obj)[type] = status;
		status.Init(battleObject, type, turn, value);
	}

	/// <summary>
	/// 状態を抽選して付与する（特性の状態異常）
	/// </summary>
	public void AddLotStatus(GameObject obj, List<HimeAbilityInfo> abilityList, TargetEnum target, GameBattleObjectBase battleObject)
	{
		foreach (HimeAbilityInfo info in abilityList)
		{
			// value1 becomes the apply chance and value2 the amount, floored at zero; the princess
			// count is read from the current party.
			ExecuteStatus(obj, GameDefine.AbilityTypeWithString(info.type), target, battleObject,
				GameNGUIManager.GetPrincessCount(), info.turn, Mathf.Max(0f, info.value2), 0f, 0f, 0, info.value1);
		}
	}

	/// <summary>
	/// 対象のすべての状態へメッセージを送る
	/// </summary>
	public void Execute(GameObject obj, MessageEnum message)
	{
		Dictionary<GameDefine.AbilityType, GameStatusEnemyBase> dic;
		if (obj == null || !statusBaseDictionary.TryGetValue(obj, out dic))
		{
			return;
		}
		// Iterates a copy, so a status can remove its entry during OnResult without breaking the
		// loop.
		foreach (GameStatusEnemyBase status in new List<GameStatusEnemyBase>(dic.Values))
		{
			if (status == null)
			{
				continue;
			}
			switch (message)
			{
			case MessageEnum.OnResult:
				status.OnResult();
				break;
			}
		}
	}

	public GameStatusEnemyBase TryGetStatusEnemy(GameObject obj, GameDefine.AbilityType type)
	{
		GameStatusEnemyBase status;
		// For an object with no entry this also creates an empty inner dictionary.
		if (!GetStatusDictionary(obj).TryGetValue(type, out status) || status == null)
		{
			return null;
		}
		return status;
	}

	/// <summary>
	/// 解除された状態を外す
	/// </summary>
	public void RemoveStatus(GameObject obj, GameDefine.AbilityType type)
	{
		Dictionary<GameDefine.AbilityType, GameStatusEnemyBase> dic;
		if (obj != null && statusBaseDictionary.TryGetValue(obj, out dic))
		{
			// Only the entry is removed; the component itself is not destroyed here.
			dic.Remove(type);
		}
	}

	public void ResetStatusBaseDictionary()
	{
		// Clears all tracking; the components are not destroyed by this.
		statusBaseDictionary.Clear();
	}

	private Dictionary<GameDefine.AbilityType, GameStatusEnemyBase> GetStatusDictionary(GameObject obj)
	{
		Dictionary<GameDefine.AbilityType, GameStatusEnemyBase> dic;
		if (!statusBaseDictionary.TryGetValue(obj, out dic))
		{
			dic = new Dictionary<GameDefine.AbilityType, GameStatusEnemyBase>();
			statusBaseDictionary[obj] = dic;
		}
		return dic;
	}
}
