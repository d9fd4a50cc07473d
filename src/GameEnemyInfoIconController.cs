/*
 * Creates an enemy info icon from a named prefab in the Enemy GUI folder, parents it under this
 * object, and returns it hidden.
 */
using UnityEngine;

public class GameEnemyInfoIconController : MonoBehaviour
{
	/// <summary>
	/// 情報アイコンを作る
	/// </summary>
	public GameEnemyInfoIcon CreateIcon(string prefabName, bool isBoss)
	{
		// Resources.Load returns null for an unknown prefab name, and Instantiate then throws.
		GameObject prefabObject = (GameObject)Resources.Load("Game/Prefabs/GUI/Enemy/" + prefabName);
		GameObject iconObject = (GameObject)Instantiate(prefabObject);
		GameUtility.InitializeLocalTransform(gameObject, iconObject);

		GameEnemyInfoIcon icon = iconObject.GetComponent<GameEnemyInfoIcon>();
		// Icons start hidden and appear only when Show is called.
		icon.Hide();
		return icon;
	}
}
