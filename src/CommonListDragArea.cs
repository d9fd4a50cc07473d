/*
 * Instantiates the shared list drag-area prefab under a parent, with zero local position, unit
 * scale and the parent's layer, and returns its ListDragArea component, the same way
 * CommonDragArea.Create does.
 */
using UnityEngine;
using TalsaRa;

/// <summary>
/// 共通のリストドラッグエリアのプレハブを作る
/// </summary>
public static class CommonListDragArea
{
	public static ListDragArea Create(GameObject parent)
	{
		GameObject obj = (GameObject)Object.Instantiate(Resources.Load(HomeSceneDefine.COMMON_PREFAB_DIRECTORY + "CommonListDragArea"));
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.layer = parent.layer;
		return obj.GetComponent<ListDragArea>();
	}
}
