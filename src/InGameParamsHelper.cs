using UnityEngine;

/// <summary>
/// In game UI display helper.
/// </summary>
public class InGameParamsHelper
{
	#region const

	#endregion

	#region field

	#endregion

	#region property

	/// <summary>
	/// プレイヤのHP
	/// </summary>
	/// <value>The H.</value>
	public static int HP
	{
		get{
			// Read from the player data on every access; nothing is cached here.
			return GameInGameDataManager.GetPlayerData().GetPlayerHp();
		}
	}

	/// <summary>
	/// プレイヤのMaxHP
	/// </summary>
	/// <value>The max H.</value>
	public static int MaxHP
	{
		get{
			// Also read fresh each time, like HP.
			return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
		}
	}

	#endregion
}
