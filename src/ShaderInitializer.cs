/*
 * Waits one frame, warms up all loaded shaders, then destroys its own GameObject three seconds
 * later.
 */
using System.Collections;
using UnityEngine;

public class ShaderInitializer : MonoBehaviour
{
	private IEnumerator Start()
	{
		yield return null;
		Shader.WarmupAllShaders();
		yield return new WaitForSeconds(3f);
		Object.Destroy(base.gameObject);
	}
}
