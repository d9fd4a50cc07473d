using UnityEngine;
using Holoville.HOTween;



/// <summary>
/// クエスト内のシーケンスを扱うクラスの基底クラス.
/// </summary>
public class GameSequenceBase : MonoBehaviour
{
	/// <summary>
	/// 初期化処理
	/// </summary>
	public virtual void Initialize() {}
	
	/// <summary>
	/// カットイン
	/// </summary>
	public virtual void CutIn() {}
	
	/// <summary>
	/// スクリーン描画.
	/// </summary>
	public virtual void Layout() {}

	/// <summary>
	/// プレイヤーターン.
	/// </summary>
	public virtual void PlayerTurn() {}
	
	/// <summary>
	/// プレイヤースラッシュ.
	/// </summary>
	public virtual void PlayerSlash() {}
	
	/// <summary>
	/// エネミーターン.
	/// </summary>
	public virtual void EnemyTurn() {}
	
	/// <summary>
	/// Param確認.
	/// </summary>
	public virtual void ParameterCheck() {}
	
	/// <summary>
	/// 次の戦闘へ.
	/// </summary>
	public virtual void NextBattle() {}

	/// <summary>
	/// 勝利
	/// </summary>
	public virtual void Result() {}

	public virtual void ResultContents(GameDefine.QuestResult resultState,
		GameCommonStatus.GameStageClearState clearState) {}

	/// <summary>
	/// 敗北
	/// </summary>
	public virtual void GameOver() {}
	
	protected GameQuestUnitManager QuestManager {
		get { return GameCommonReference.QuestUnitManager; }
	}
	
	/// <summary>
	/// プレイヤの現在の状況取得
	/// </summary>
	/// <returns>プレイヤの現在の状況オブジェクト</returns>
	protected GamePlayerData GetInGamePlayerData()
	{
		return GameInGameDataManager.GetPlayerData();
	}

	protected GameBattleObjectContainer GetBattleObjectContainer() {
		return QuestManager.BattleObjectContainer;
	}

	protected GameBattleObjectController GetBattleObjectController() {
		return QuestManager.BattleObjectController;
	}

	protected GameBGContainer GetBGContainer() {
		return QuestManager.BgContainer;
	}

	protected GamePlayerContainer GetPlayerContainer() {
		return QuestManager.PlayerContainer;
	}
	
	protected GameCameraContainer GetCameraContainer() {
		return QuestManager.CameraContainer;
	}
	
	protected ITempQuestStatus GetTmpQuestStatus() {
		return GameInGameDataManager.GetTempQuestStatus();
	}
}
