/*
 * Outside the macOS editor, hides this object's renderer and deactivates the object when it wakes.
 */
using UnityEngine;

public class PreviewForDebug : MonoBehaviour
{
	void Awake()
	{
		if( Application.platform != RuntimePlatform.OSXEditor && Application.platform != RuntimePlatform.OSXEditor )
		{
			if( gameObject.renderer != null )
			{
				gameObject.renderer.enabled = false;
			}
			
			gameObject.SetActive( false );
		}
	}
}
