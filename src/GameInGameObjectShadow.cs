/*
 * Attaches one shadow prefab as a child named "Shadow", chosen by size; calling Generate again
 * destroys the previous shadow first, so only the latest one stays referenced.
 */
using UnityEngine;

/// <summary>
/// バトルオブジェクトの足元に影を付ける（子の "Shadow"）
/// </summary>
public class GameInGameObjectShadow : MonoBehaviour
{
	/// <summary> 影の大きさ </summary>
	public enum ShadowType
	{
		SMALL,
		MIDDLE,
		LARGE,
		OBSTACLE_LONG,
	}

	private GameObject shadowObject;

	public void Generate(ShadowType type, Vector3 offset)
	{
		if (shadowObject != null)
		{
			Destroy(shadowObject);
		}
		// The enum value's name forms the resource name, e.g. ShadowType.LARGE loads
		// "Shadow/Shadow_LARGE" under the prefab root.
		GameObject prefab = (GameObject)Resources.Load(GameCommonReference.PrefabRootPath + "Shadow/Shadow_" + type);
		shadowObject = InGameUtility.InstantiateAddChild(gameObject, prefab);
		shadowObject.name = "Shadow";
		shadowObject.transform.localPosition = offset;
	}
}
