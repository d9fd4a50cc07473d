/*
 * Hosts network coroutines on an object that survives scene loads.
 */
namespace TalsaRa
{
	/// <summary>
	/// 通信管理 (通信のコルーチンを動かす)
	/// </summary>
	public class NetworkManager : MonoBehaviourSingleton<NetworkManager>
	{
		protected override void OnAwake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
