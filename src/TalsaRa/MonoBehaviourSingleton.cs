/*
 * Gives each MonoBehaviour type T one static Instance: the first object to Awake stores itself, a
 * read with nothing stored searches the scene, and every object then runs OnAwake.
 */
using UnityEngine;

namespace TalsaRa
{
	/// <summary>
	/// シーンに一つだけ置くMonoBehaviourの基底
	/// </summary>
	public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T _instance;

		/// <summary>
		/// インスタンス
		/// </summary>
		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = (T)FindObjectOfType(typeof(T));
				}
				return _instance;
			}
		}

		protected void Awake()
		{
			if (_instance == null)
			{
				_instance = this as T;
			}
			OnAwake();
		}

		/// <summary>
		/// Awake時の初期化
		/// </summary>
		protected virtual void OnAwake()
		{
		}
	}
}
