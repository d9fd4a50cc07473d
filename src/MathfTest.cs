/*
 * At start, logs half of 1, 5 and Value3, each floored and raised to at least 1, so 1 gives 1 and
 * 5 gives 2.
 */
using UnityEngine;

public class MathfTest : MonoBehaviour
{

	public float Value3;
	
	// Use this for initialization
	void Start ()
	{
		int n1 = Generate(1.0f);
		int n2 = Generate(5.0f);
		int n3 = Generate(Value3);
		Debug.Log(n1);
		Debug.Log(n2);
		Debug.Log(n3);
	}
	
	int Generate(float val)
	{
		int m = Mathf.FloorToInt(val * 0.5f);
		if (m < 1)
		{
			m = 1;
		}
		
		return m;
	}
}
