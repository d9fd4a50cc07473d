/*
 * Loads the cursor prefab from Resources and creates it under a parent at a local position, turned
 * about the Z axis. Returns its TutorialCursor component. Delete destroys the whole object.
 */
using UnityEngine;

/// <summary>
/// チュートリアルで押す場所を指す矢印
/// </summary>
public class TutorialCursor : MonoBehaviour
{
	/// <summary>
	/// parentの子として、localPosにangle度回して作る
	/// </summary>
	public static TutorialCursor Create(GameObject parent, Vector3 localPos, float angle)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/TutorialCursor"));
		GameUtility.InitializeLocalTransform(parent, go);
		go.transform.localPosition = localPos;
		// Only the Z angle is set, in degrees, so the arrow turns within the screen plane.
		go.transform.localEulerAngles = new Vector3(0f, 0f, angle);
		// Returns null if the prefab has no TutorialCursor component.
		return go.GetComponent<TutorialCursor>();
	}

	public void Delete()
	{
		Destroy(gameObject);
	}
}
