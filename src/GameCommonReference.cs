/*
 * Static access point for battle scene objects and asset paths. The path constants mirror
 * InGameDefine values, and the GUI path appends a folder to the root. Most object accessors chain
 * from QuestUnitManager, which is found once with FindObjectOfType and cached. PlayerController
 * instead comes from GamePlayerController.Instance. The attribute accessors read the live player
 * data on every call. The enemy attack attribute and the current animation name are held in static
 * properties and change only through their setters.
 */
using UnityEngine;

/// <summary>
/// バトルシーンの共通参照（ユニット管理、プレイヤー、各パス）
/// </summary>
public static class GameCommonReference
{
	#region パス
	public const string PrefabRootPath = InGameDefine.rootPath;
	public const string PrefabGUIPath = InGameDefine.rootPath + "GUI/";
	public const string BackgroundPath = InGameDefine.backgroundPath;
	public const string BattleObjectPath = InGameDefine.battleObjectPath;
	public const string FxRootPath = InGameDefine.fxRootPath;
	public const string FxCommonPath = InGameDefine.fxCommonPath;
	public const string FxDamagePath = InGameDefine.fxDamagePath;
	public const string FxDeckPath = InGameDefine.fxDeckPath;
	public const string FxEnemyAttackPath = InGameDefine.fxEnemyAttackPath;
	public const string FxObstaclePath = InGameDefine.fxObstaclePath;
	public const string FxPlayerPath = InGameDefine.fxPlayerPath;
	public const string FxRewardPath = InGameDefine.fxRewardPath;
	public const string FxSkillPath = InGameDefine.fxSkillPath;
	public const string FxStagePath = InGameDefine.fxStagePath;
	#endregion

	/// <summary>
	/// Static cache, so it outlives a single scene; Unity's overloaded equality treats a destroyed
	/// manager as null, which triggers a fresh search.
	/// </summary>
	private static GameQuestUnitManager _questUnitManager;

	/// <summary>シーン上のユニット管理</summary>
	public static GameQuestUnitManager QuestUnitManager
	{
		get
		{
			if (_questUnitManager == null)
			{
				// If no manager exists in the scene this stays null, and every accessor chained
				// from it then throws NullReferenceException.
				_questUnitManager = Object.FindObjectOfType<GameQuestUnitManager>();
			}
			return _questUnitManager;
		}
	}

	public static GameBattleObjectController BattleObjectController { get { return QuestUnitManager.BattleObjectController; } }

	public static GameBattleObjectContainer BattleObjectContainer { get { return QuestUnitManager.BattleObjectContainer; } }

	public static GamePlayerContainer PlayerContainer { get { return QuestUnitManager.PlayerContainer; } }

	public static GamePlayerController PlayerController { get { return GamePlayerController.Instance; } }

	/// <summary>
	/// Each player accessor re-resolves the chain on every call, so it follows whichever player the
	/// container currently returns.
	/// </summary>
	public static GamePlayerBase Player { get { return PlayerContainer.GetGamePlayer(); } }

	public static Transform PlayerTransform { get { return Player.transform; } }

	/// <summary>プレイヤーのモデル（アニメーションを持つ子）</summary>
	public static Transform PlayerChildTransform { get { return PlayerTransform.FindChild("kaeru"); } }

	public static Transform PlayerShadowTransform { get { return PlayerTransform.FindChild("Shadow"); } }

	public static Transform AnnaTransform { get { return PlayerContainer.anna.transform; } }

	/// <summary>
	/// The cast throws InvalidCastException if the current player is not a GamePlayer.
	/// </summary>
	public static GamePlayerWeapon Weapon { get { return ((GamePlayer)Player).weapon; } }

	#region 属性
	/// <summary>現在のおひめちゃんの属性</summary>
	public static GameDefine.AttributeType NowAttributeType { get { return GameInGameDataManager.GetPlayerData().GetAttributeType(); } }

	/// <summary>タップ中のおひめちゃんの属性</summary>
	public static GameDefine.AttributeType TapAttributeType { get { return GameInGameDataManager.GetPlayerData().GetTapAttributeType(); } }

	/// <summary>発動中のスキルのおひめちゃんの属性</summary>
	public static GameDefine.AttributeType CurrentSkillAttributeType { get { return GameInGameDataManager.GetPlayerData().GetCurrentSkillAttributeType(); } }

	/// <summary>直前の敵の攻撃属性</summary>
	public static GameDefine.AttributeType NowEnemyAttackAttributeType { get; private set; }

	public static void SetEnemyAttackAttributeType(GameDefine.AttributeType type)
	{
		// Kept in a static property, so the value remains until the next call, even across
		// battles.
		NowEnemyAttackAttributeType = type;
	}
	#endregion

	/// <summary>再生中のプレイヤーアニメーション名</summary>
	public static string NowPlayAnimName { get; private set; }

	public static void SetNowPlayAnimName(string animName)
	{
		// Stored only; nothing here checks the name against the player's animations.
		NowPlayAnimName = animName;
	}
}
