using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
/// <summary>
/// Simba unity plugin wrapper
/// </summary>
public class SimbaUnityPluginWrapper
{

	/// <summary>
	/// Every Send method checks this first; only this class can change it.
	/// </summary>
	public bool IsInit { get; private set; }

	private SimbaUnityPluginWrapper()
	{
	}

	/// <summary>
	/// Created eagerly when the class is first touched, and the private constructor keeps this the
	/// only instance, so every caller shares one IsInit flag.
	/// </summary>
	private static SimbaUnityPluginWrapper instance = new SimbaUnityPluginWrapper();
	
	public static SimbaUnityPluginWrapper Instance
	{
		get { return instance; }	
	}

	/// <summary>
	/// init this in Preload class
	/// </summary>
	public void InitSimba() {
		// Cleared before the plugin call, so the Send methods stay inert while the native side
		// starts up; calling this again also resets the flag.
		IsInit = false;
		SimbaUnityPlugin.initial();
	}

	/// <summary>
	/// Sends the user action with new simba standard.
	/// </summary>
	/// <param name="eventId">Event identifier.</param>
	/// <param name="sapUserId">Sap user identifier.</param>
	/// <param name="sapGameLebel">Sap game lebel.</param>
	/// <param name="gameGroupName">Game group name.</param>
	/// <param name="isGameGroupLeader">Is game group leader.</param>
	/// <param name="currentHp">Current hp.</param>
	/// <param name="costMax">Cost max.</param>
	/// <param name="deckCost">Deck cost.</param>
	/// <param name="gamePaidCurrency">Game paid currency.</param>
	/// <param name="gameFreeCurrency">Game free currency.</param>
	public void SendUserActionWithEventId(string eventId,
	                                      string sapUserId, string sapGameLebel, string gameGroupName,
	                                      string isGameGroupLeader, string currentHp, string costMax, string deckCost,
	                                      string gamePaidCurrency, string gameFreeCurrency, string eventAttr = "") {
		if (IsInit) {
		}
	}

	public void SendUserActionWithEventIdOnly(string eventId, string eventAttr = "") {
		if (IsInit) {
		}
	}

	/// <summary>
	/// Sends the user action with customized dictionary.
	/// </summary>
	/// <param name="dic">Dic.</param>
	public void SendUserActionWithDictionary(Dictionary<string, string> dic) {
		if (IsInit) {
		}
	}
}
