/*
 * Instantiates the banner-cell prefab from Resources under a parent and returns its
 * ShabiBannerCell, which inherits all banner loading from ShabiBanner.
 */
using UnityEngine;

public class ShabiBannerCell : ShabiBanner
{
	/// <summary>
	/// 生成するバナー
	/// </summary>
	/// <returns>The banner.</returns>
	public static ShabiBannerCell Create(GameObject parent)
	{
		GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load("Shared/Prefabs/ShabiBannerCell"));
		prefab.name = "ShabiBanner";
		GameUtility.InitializeLocalTransform(parent, prefab);

		ShabiBannerCell bunnerObj = prefab.GetComponent<ShabiBannerCell>();
		return bunnerObj;
	}
}
