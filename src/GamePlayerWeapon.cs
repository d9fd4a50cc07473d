/*
 * Swaps the single object under each of three mount points: Change destroys every existing child,
 * then loads the named prefab from the given folder and attaches it. Weapons and shields share one
 * folder; effects use another.
 */
using UnityEngine;

/// <summary>
/// プレイヤーの武器・盾・武器エフェクトの付け替え
/// </summary>
public class GamePlayerWeapon : MonoBehaviour
{
	private const string WEAPON_PATH = InGameDefine.rootPath + InGameDefine.playerPath;
	private const string FX_PATH = InGameDefine.fxRootPath + InGameDefine.fxSwordPath;

	[SerializeField]
	private Transform _weaponRoot;
	[SerializeField]
	private Transform _shieldRoot;
	[SerializeField]
	private Transform _fxRoot;

	/// <summary>武器を付け替える（空文字は外す）</summary>
	public void ChangeWeapon(string weaponName)
	{
		Change(_weaponRoot, WEAPON_PATH, weaponName);
	}

	/// <summary>盾を付け替える（空文字は外す）</summary>
	public void ChangeShield(string shieldName)
	{
		Change(_shieldRoot, WEAPON_PATH, shieldName);
	}

	/// <summary>武器エフェクトを付け替える</summary>
	public void ChangeFX(string fxName)
	{
		Change(_fxRoot, FX_PATH, fxName);
	}

	public void DeleteFx()
	{
		Change(_fxRoot, FX_PATH, string.Empty);
	}

	private void Change(Transform root, string path, string objectName)
	{
		foreach (Transform child in root)
		{
			// Children go first, so an empty name or a missing prefab leaves the mount empty.
			Destroy(child.gameObject);
		}
		if (string.IsNullOrEmpty(objectName))
		{
			return;
		}
		GameObject prefab = Resources.Load(path + objectName) as GameObject;
		if (prefab != null)
		{
			InGameUtility.InstantiateAddChild(root.gameObject, prefab);
		}
	}
}
