/*
 * Keeps at most one status effect object on a battle object: PlayFx destroys the previous one,
 * then attaches the named prefab at the object's condition display position.
 */
using UnityEngine;

/// <summary>
/// バトルオブジェクトに状態のエフェクトを表示する
/// </summary>
public class GameStatusEffect
{
	private GameBattleObjectBase battleObject;

	private GameObject fxObject;

	public GameStatusEffect(GameBattleObjectBase obj)
	{
		battleObject = obj;
	}

	/// <summary>
	/// "FxStatus" + 状態名 のエフェクトを出す
	/// </summary>
	public void PlayFx(string statusName)
	{
		// Destroyed first, so a null battle object still ends with no effect.
		DestroyFxObject();
		if (battleObject == null)
		{
			return;
		}
		GameObject prefab = (GameObject)Resources.Load(GameCommonReference.FxRootPath + GameCommonReference.FxCommonPath + "FxStatus" + statusName);
		fxObject = InGameUtility.InstantiateAddChild(battleObject.gameObject, prefab);
		fxObject.transform.localPosition = battleObject.GetConditionDisplayEffectPos();
	}

	public void DestroyFxObject()
	{
		if (fxObject != null)
		{
			Object.Destroy(fxObject);
		}
		// Cleared even when already null, so repeated calls are harmless.
		fxObject = null;
	}
}
