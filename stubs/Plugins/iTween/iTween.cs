// Stands in for iTween (Hash, RotateBy): the rotation is applied at once instead of over "time".
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static Hashtable Hash(params object[] args)
	{
		var hashtable = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			hashtable[args[i]] = args[i + 1];
		return hashtable;
	}

	/// <summary>"amount" は回転数 (1 = 360 度)</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		if (args["amount"] is Vector3)
			target.transform.Rotate((Vector3)args["amount"] * 360f);
	}
}
