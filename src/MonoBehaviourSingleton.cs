using UnityEngine;

/// <summary>
/// シーンに一つだけ置くMonoBehaviourの基底
/// (TalsaRa版を継承し、どちらのInstanceも同じインスタンスを返す)
/// </summary>
public class MonoBehaviourSingleton<T> : TalsaRa.MonoBehaviourSingleton<T> where T : MonoBehaviour
{
	protected override void OnAwake()
	{
		SingletonAwake();
	}

	/// <summary>
	/// Awake時の初期化
	/// </summary>
	protected virtual void SingletonAwake()
	{
	}
}
