/*
 * Provides static helpers for battle objects: a heal popup with sound and particle effect on a
 * target, and picks of monsters at random. GetMonsterList walks the controller's battle objects
 * from the quest unit manager and keeps visible monsters plus the boss if there is one. The random
 * helpers shuffle that list through InGameUtility.ListShuffle and read from its front.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using TalsaRa;

public class GameBattleObjectUtility : MonoBehaviourExtendSingleton<GameBattleObjectUtility>
{
	public enum FxRank{
		C,
		B,
		A
	}
	
	public static void RecoverEffect(Transform targetTF, int healPoint, FxRank rank, bool isBoss)
	{
		Vector3 keepPosition = targetTF.localPosition;
		// Random.Range on floats includes both ends, so the popup lands between 1 unit below or
		// left and 2 units above or right of the target; for x = 0 this is anywhere from -1 to 2.
		keepPosition.x = UnityEngine.Random.Range(keepPosition.x - 1.0f, keepPosition.x + 2.0f);
		keepPosition.y = UnityEngine.Random.Range(keepPosition.y - 1.0f, keepPosition.y + 2.0f);
		
		Delayed.Execute(() =>
		                {
			SoundManager.PlaySE("Game", "player_recover");
		}, 0.1f);
		// The value is passed through Mathf.Abs, so a negative heal still shows as a positive
		// number.
		GameNGUIManager.NumberRequestDrawValueHeal(Mathf.Abs(healPoint), keepPosition, 1.7f, Color.green, InGameTextPool.DamagePattern.BLINK);
		
		
		string fxName = "FxHeal_" + rank.ToString();
		// Bosses use the "FxHeal_L_" prefab family; the rank name is appended in both cases, for
		// example "FxHeal_L_A".
		if(isBoss){
			fxName = "FxHeal_L_" + rank.ToString();
		}
		GameObject prefab = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxSkillPath + fxName);
		GameObject recoverPS = InGameUtility.InstantiateAddChild(targetTF.gameObject, prefab, targetTF.position, Quaternion.identity);
		float destroyTime = recoverPS.particleSystem.duration;
		// The instance is destroyed after the root particle system's duration, so the effect
		// cleans itself up without a separate timer.
		Destroy(recoverPS, destroyTime);
	}
	
	/// <summary>
	/// モンスターの中からランダムに抽出する
	/// </summary>
	/// <returns>The battle object.</returns>
	public static GameBattleObjectBase RandomBattleObjectSingle()
	{
		// Index 0 needs at least one visible monster or a boss; an empty list makes this throw.
		List<GameBattleObjectBase> monsterList = InGameUtility.ListShuffle(GetMonsterList());
		return monsterList[0];
	}
	
	
	/// <summary>
	/// モンスターの中からランダムに抽出する
	/// </summary>
	/// <returns>The battle objects.</returns>
	/// <param name="count">Count.</param>
	public static List<GameBattleObjectBase> RandomBattleObjects(int count)
	{
		List<GameBattleObjectBase> monsterList = InGameUtility.ListShuffle(GetMonsterList());
		List<GameBattleObjectBase> randomList = new List<GameBattleObjectBase>();
		// count must not exceed the number of monsters returned by GetMonsterList, or the indexer
		// throws; the entries taken are distinct because they come from one shuffled list.
		for (int i = 0; i < count; i++)
		{
			randomList.Add(monsterList[i]);
		}
		return randomList;
	}
	
	
	
	
	/// <summary>
	/// モンスター(非表示以外)のリストを取得する
	/// </summary>
	/// <returns>The monster list.</returns>
	public static List<GameBattleObjectBase> GetMonsterList()
	{
		List<GameBattleObjectBase> boList = new List<GameBattleObjectBase>();
		
		foreach (GameBattleObjectBase bo in GetBOController().BattleObjects)
		{
			if (bo.IsMonster() == true
			    && bo.IsHidden == false
			    )
			{
				boList.Add(bo);
			}
		}
		
		// The boss is added after the visibility filter, so it is included even when IsHidden is
		// set on it.
		if (GetBOController().BossObject != null)
		{
			boList.Add(GetBOController().BossObject);
		}

		return boList;
		
	}
	
	public static GameBattleObjectController GetBOController()
	{
		return GameCommonReference.QuestUnitManager.BattleObjectController;
	}
	
}
