/*
 * Runs actions after a delay on coroutines owned by whichever Delayed component woke most
 * recently, since each Awake overwrites the static instance. Pending actions share that object's
 * lifetime, so destroying or deactivating it stops them.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 処理を遅らせて実行する
/// (GameObjectに付けたものが実行役になる)
/// </summary>
public class Delayed : MonoBehaviour
{
	private static Delayed _instance;

	private void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// delay秒後にactionを実行する
	/// </summary>
	public static void Execute(Action action, float delay)
	{
		_instance.StartCoroutine(_instance.ExecuteCoroutine(action, delay));
	}

	private IEnumerator ExecuteCoroutine(Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
