/*
 * Fixed values for in-game play: timing and speed ratios, princess love bounds, gauge, critical
 * and defence ratios, default map and BGM names, object names and tags, and prefab path pieces.
 */
using UnityEngine;

public class InGameDefine {

  /*初期パラメータ*/
  public readonly static float PLAYER_MAX_TIME = 7.6f; //通常攻撃の最大時間（秒）
  public const string DEFAULT_MAP = "map_1000";
  /// <summary>
  /// GameCommonStatus compares this with GameScene.bgm_id to decide whether the first battle gets
  /// the volume drop.
  /// </summary>
  public const string DEFAULT_BGM = "battle_normal";
  public const string DEFAULT_BOSS_BGM = "battle_boss";
  /// <summary>
  /// Same string as DEFAULT_BOSS_BGM, so both default to one track.
  /// </summary>
  public const string DEFAULT_RARE_BOSS_BGM = "battle_boss";
  public const float PLAYER_BASE_ATTACK_TIME = 2.8f; //通常攻撃の基本時間
  public const float PLAYER_BASE_ADD_ATTACK_TIME = 1.0f; //通常攻撃で時間追加が可能なところからの基本時間
  public const float PLAYER_SPEED_UP_RATIO = 1.5f; //スピード上昇セールで全体移動スピードを早くする場合の力比
  public const float MAX_PLAYER_SPEED_UP_RATIO = 1.8f; //複数スピードアップアビリティを付けた場合にかかる割合
  public const float PLAYER_DEFAULT_SPEED = 1.0f; //戦闘開始時に設定してあるプレイヤーの力

  /// <summary>
  /// The bounds keep MIN at 100, below the starting MID of 150, below MAX at 200.
  /// </summary>
  public const int PRINCESS_LOVE_MAX = 200; //姫が大好きの上限値
  public const int PRINCESS_LOVE_MID = 150; //戦闘開始時の姫が大好き数値
  public const int PRINCESS_LOVE_MIN = 100; //姫が大好きの下限値
  public const int MANEMANE_LIMIT_TURN = 16; //ギミックまねまね発動ターン数

  public const float ADD_SIZE_PER		= 0.02f; //攻撃拡大のパーセント

  public const float DEFAULT_ADD_COMBO_BONUS = 0.01f; //gauge bonus per one combo
  public const float TOP_RATIO = 1.1f; // ターンマネージャの1位を増幅させるための値
  public const float DEFAULT_CRITICAL_RATIO = 0.01f; //スキルゲージの現在値比固定で追加されるクリティカル値
  public const float DEFAULT_CRITICAL_TIMES = 1.8f; //クリティカルモード時の変化倍率
  public const float DEFAULT_PLURAL_ATTACK_RATIO = 0.5f;//フォーメーション攻撃の攻撃力。

  //ゲージ増減の時の最小値
  public const int DEFAULT_MIN_SKILL_GAUGE = 5;

  //障害物撃破で獲得できるゲージ量
  public const int DEFAULT_OBSTACLE_SUB_POINT = 1;
  //(防御力)防御ダメージ軽減(0.5で50%カット)
  public const float DEFAULT_ENEMY_DEFENCE_RATIO = 0.0f;
  public const float MAX_DEFENCE_RATIO = 0.05f;

 //回復量の最大の比率
public const float MAX_RECOVER_RATIO = 0.05f;

 //カーソルアビリティの装備可能数
public const int MAX_ABILITY_CAPACITY = 4;

public const float pullMaxDistance = 5.8f;

  public const string PLAYER_NAME = "Player"; //キャラクター名
  /// <summary>
  /// The name and the main tag share the string "Player".
  /// </summary>
  public const string PLAYER_TAG = "Player"; //キャラクター、メインタグ
  public const string PLAYER_BRANCH_TAG = "PlayerBranch"; //キャラクター、枝用タグ
  public const string PLAYER_SLASH_TAG = "PlayerSlash"; //キャラクター、スラッシュ用タグ

  public const float BOSS_SKILL_WAIT_TIME = 1.7f; //ボス技ウエイト時間。一呼吸置きたい場合はここの数値を調整する。
  public const int BOSS_SKILL_CAHIN_MAX_COUNT = 10; //1ターンに連鎖して使用できる最大値

  //各スクリブトのパス　キャラクター用
  public const string PLAYER_PREFAB_PATH = "Game/Prefabs/Player/Player";
  public const string ANNA_PREFAB_PATH = "Game/Prefabs/Player/Anna";
  public const string CATAPULT_PREFAB_PATH = "Game/Prefabs/Player/Catapult";


  //各スクリブトのパス　エフェクト用
  public const string rootPath = "Game/Prefabs/";
	/// <summary>
	/// Joined at compile time from rootPath, giving "Game/Prefabs/Fx/". The folder names below are
	/// relative, so fxRootPath + fxSkillPath gives "Game/Prefabs/Fx/Skill/".
	/// </summary>
	public const string fxRootPath = rootPath + "Fx/";

	public const string fxCommonPath = "Common/";
	public const string fxDamagePath = "Damage/";
	public const string fxDeckPath = "Deck/";
	public const string fxEnemyAttackPath = "Enemy/";
	public const string fxObstaclePath = "Obstacle/";
	public const string fxPlayerPath = "Player/";
	public const string fxRewardPath = "Reward/";
	public const string fxSkillPath = "Skill/";
	public const string fxStagePath = "Stage/";
	public const string fxSwordPath = "Sword/";

	//各スクリブトのパス ゲームシーン用
	public const string UIPath = "UI/";
	public const string backgroundPath = "BattleObjectsBg/";
	public const string battleObjectPath = "BattleObjects/";
	public const string playerPath = "Player/";
}
