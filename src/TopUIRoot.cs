/*
 * Turns off NGUI raycast debug logging when the top UI starts.
 */
using UnityEngine;

public class TopUIRoot : MonoBehaviour 
{
	[SerializeField] private UICamera _camera;

	void Start()
	{
		// NGUIDebugのあたり判定系ログ表示OFF
		NGUIDebug.debugRaycast = false;
	}
}
