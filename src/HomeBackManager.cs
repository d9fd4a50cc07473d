/*
 * A component whose Start and Update bodies are empty, so it performs no work.
 */
using UnityEngine;

public class HomeBackManager : MonoBehaviour
{

	void Start()
	{
	
	}
	
	void Update()
	{
	
	}
}
