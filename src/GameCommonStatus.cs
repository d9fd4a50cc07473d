/*
 * Holds the battle scene's shared state as static properties on a singleton component, so any
 * in-game script can read or set tap mode, sequence phase, attack and player states, and skill or
 * obstacle flags. The instance itself owns the active GameSequenceBase component.
 * FilteringSequence picks or swaps that component by battle type and starts the matching BGM.
 * SetSequenceState then schedules the chosen phase method on it, records the phase and refreshes
 * the menu button. OnAwake seeds the clear state, the award state and the skill group dictionary,
 * and OnDestroy sets the flags back to their defaults through FlagInit.
 */
using UnityEngine;
using System.Collections.Generic;
using TalsaRa;

/// <summary>
/// 各ゲームの状態を管理するクラス.
/// </summary>
/// <remarks>
/// タップができる状態、状況によって処理を分けたい場合は、こちらに状況わけを行う。
/// const など、共通の処理は GameDefine に行め、同じ定数を何度も格納しないようにしよう。
/// </remarks>
public class GameCommonStatus : MonoBehaviourExtendSingleton<GameCommonStatus> {
    
    #region シーケンス
    /// <summary>
    /// Phase component for the current battle. OnAwake clears it, FilteringSequence fills or
    /// replaces it, and SetSequenceState calls its phase methods through Delayed.Execute.
    /// </summary>
    GameSequenceBase sequence;
    #endregion
    
    /// <summary>
    /// Tutorial prefab instance added as a child by the parameterless FilteringSequence. The
    /// battle-type overload destroys it once a battle sequence is chosen.
    /// </summary>
    GameObject tutorialManager;
    
    #region タップ
    public enum GameTapState {
        /// <summary>
        /// NONE is the value 0, so TapState reads NONE until SetTapState is first called.
        /// IsMenuButtonEnable only enables the button for GAME.
        /// </summary>
        NONE, // そのままの状態
        GAME, // ゲーム内
        UI, // UI内
    }
    /// <summary>
    /// 現在のゲーム内での使用用途の状態.
    /// </summary>
    public static GameTapState TapState { get; private set; }
    #endregion
    
    #region BattleResult
    /// <summary>
    /// 戦闘の称号, 次の戦闘画面で称号の格納.
    /// </summary>
    public enum GameBattleResultState{
        NONE,
        PERFECT,
        GREAT,
        GOOD,
    }
    /// <summary>
    /// 戦闘の称号, 次の戦闘画面で称号の格納.
    /// </summary>
    public static GameBattleResultState BattleResultState { get; private set; }
    #endregion
    
    #region ゲームモードのステート
    /// <summary>
    /// ゲームモードにて呼ばれたシーンのモード.
    /// </summary>
    public enum GameModeState {
        /// <summary>
        /// FilteringSequence assigns NORMAL, MID_BOSS, BOSS and RARE_BOSS, and FlagInit resets the
        /// mode to NONE. RAID and VS are not assigned anywhere in this class.
        /// </summary>
        NONE,
        NORMAL,
        BOSS,
        RARE_BOSS,
        MID_BOSS,
        RAID,
        VS,
    }
    /// <summary>
    /// ゲームモードのステートバインド用
    /// </summary>
    public static GameModeState ModeState { get; set; }
    #endregion
    
    #region ステージのクリアステータス
    /// <summary>
    /// ステージのクリア状況全般を格納
    /// </summary>
    public enum GameStageClearState{
        NONE,
        BOSS_DEATH,
        CLEAR,
        GAME_OVER,
    }
    /// <summary>
    /// ゲーム内状態が、クリアなのかゲームオーバーなのか判断する.
    /// </summary>
    public static GameStageClearState StageClearState { get; private set; }
    #endregion
    
    #region シーケンス
    // シーンの状態を示す.
    public enum GameSequenceState{
        /// <summary>
        /// SequenceState starts at NONE. SetSequenceState schedules a phase method for every member
        /// except NONE, which is only logged, and NOVEL, which schedules nothing.
        /// </summary>
        NONE,         // 名前等を入力する前の状態
        NOVEL,        // 名前等の入力を行う前の画面.
        INITIALIZE,   // マップを読み込むなどの準備をする画面.
        CUT_IN,       // カットイン演出中など.
        LAYOUT,       // 配置中の状態.
        PLAYER_TURN,  // プレイヤーのターンが進んでいる状態.
        PLAYER_SLASH, // プレイヤーの攻撃が発生している状態.
        PARAMETER_CHECK, // 死亡判定などを行うために一時的に開くターンなど.
        ENEMY_TURN,   // エネミー(敵キャラ)の行動になっているターン.
        NEXT_BATTLE,  // 次の戦闘に進む状態.
        RESULT,      // 戦闘の結果が出ているターンになった場合.
        GAME_OVER,   // ゲームオーバーになった場合
        
    }
    
    /// <summary>
    /// 現在の状態
    /// </summary>
    /// <remarks>
    /// 現在の画面の状態を示す.
    /// 初期化からゲーム終了までの状態を格納
    /// 例えば、レイアウト状態のみタッチが効かない処理を実行する場合は、ここに状態状況を示す数値を格納する.
    /// </remarks>
    public static GameSequenceState SequenceState{get;private set;}

    /// <summary>
    /// ゲームシーケンスのミッションクリア、ゲームオーバー、継続処理に飛ばすためのシーケンス数値
    /// </summary>
    /// <remarks>
    /// ゲーム内でボスの死亡とプレイヤーの死を判定の後に、基本的な値をこちらに格納する
    /// ゲーム継続を行った場合は、こちらの値を弄る方向で.
    /// ゲーム継続を行った場合は、いわゆるNEXT_BATTLE状態の時に、ゲーム中止を行う。
    /// </remarks>
    public static GameSequenceState ContinueSequence { get; set; }
    #endregion
    
    #region 攻撃のパターンの状態
    /// <remarks>
    /// 単色で判定を行うのは避けた方がいい、複数の要素で判定をしているので、Flagの理念は捨てる必要がある.
    /// </remarks>
    [System.FlagsAttribute]
    public enum GameAttackPattern {
        /// <summary>
        /// The values are sequential, not single bits: 3 equals 1 combined with 2. Compare patterns
        /// with equality rather than bit tests.
        /// </summary>
        NONE = 0,
        NORMAL_HIT = 1, // 普通の攻撃
        SKILL_HIT = 2,    // スキル内の攻撃
        SLASH_HIT = 3, // 通常攻撃に少し似てるけど、違う攻撃,
        ALL_HIT = 4, // フォーメーション攻撃
        ABILITY_HIT = 5,
    }
    
    /// <summary>
    /// 攻撃のパターンの格納
    /// </summary>
    /// <remarks>
    /// ゲーム内で使用する攻撃のパターンを格納
    /// 攻撃を行った時に、コイン、ダメージなどを与えて、スキルゲージを増減させる.
    /// ゲーム内でエフェクトなどを切り替えるのに使用する.
    /// </remarks>
    public static GameAttackPattern AttackPattern { get; private set; }
    #endregion

    #region 攻撃範囲
    /// <summary>
    /// タップして溜める範囲の幅を格納
    /// </summary>
    public enum GameAttackSize {
        NORMAL,
        LARGE,
        SMALL,
    }
    /// <summary>
    /// 普通状態からの攻撃範囲の幅.
    /// </summary>
    public static GameAttackSize AttackSize { get; private set; }
    #endregion
    
    #region スラッシュ演出

    /// <summary>
    /// スラッシュを切らずにまっすぐ振り下ろした時の演出.
    /// </summary>
    /// <remarks>
    /// 主にナイフの形状を切り替えるのに使用.
    /// </remarks>
    public enum GameSlashMode{
        NORMAL, // 通常
        CANNON, // レールガン終わり
        LASER, // レーザー
        BULLET, // 機銃
        FLAME, // FLAME
        OTHER,  // 条件がよく分からない時のニュートラル
    }
    
    /// <summary>
    /// スラッシュ結果の演出を行うのに使用する数値.
    /// </summary>
    public static GameSlashMode SlashMode{get;private set;}
    #endregion
    
    #region 戦闘時間の状態の数値
    /// <summary>
    /// 戦闘の時間が増える設定のモードが切り替わるのか、減ると最初にタイムが切れるのかを判定。
    /// </summary>
    public enum GameTimerMode{
        /// <summary>
        /// TIME_OUT is the value FlagInit restores.
        /// </summary>
        TIME_OUT, // 時間切れになると負ける

        COUNT_UP, // 時間が増えているのでそのままだとNPCがやられたり、プレイヤーがやられたりする。
        
    }
    // 戦闘中の時間になっているのか.
    public static GameTimerMode TimerMode{get;private set;}
    #endregion
  
  #region プレイヤーのHPバーの状態
  /// <summary>
  /// プレイヤーのHPの表示状態.
  /// </summary>
  public enum GamePlayerHPBarState{
      NORMAL, // デフォルトの状態
      PRE_ALERT, // 大変な時になる2秒前ぐらいの期間どのくらいの数値を出せばいいのかわからないので、仮の定義
      ALERT, // 大変な時になることを報せる
      POISON, // 毒などのステータスをなった状態
      PALSY, // 麻痺
  }
  public static GamePlayerHPBarState PlayerHPBarState{ get; private set; }
  #endregion
  
  #region プレイヤーの挙動の前後の定義
  /// <summary>
  /// プレイヤーの挙動(Player.cs内にて移動時に行われる挙動)
  /// </summary>
  public enum GamePlayerActionState{
      IDLE, // アイドル
      ATTACK, // 攻撃モーション
      JUMP, // 跳ねるモーション
      BACK, // 着地してから後ろに下がるモーション
      DAMAGE, // ダメージを受けた時に後ろに飛ぶモーション
  }
  /// <summary>
  /// プレイヤーの行動状態.
  /// </summary>
  public static GamePlayerActionState PlayerActionState{ get; private set; }
  #endregion
  
  #region プレイヤーの挙動時の変身の有無
  /*
  プレイヤーの挙動時の変身モード
  */
  public enum GamePlayerActionType{
      NORMAL, 
      JUMP, // y が+である
      BACK_WARD, // x が-である
      DROP_BOMB, // y が-である
  }
  public static GamePlayerActionType PlayerActionType{ get; private set; }
  #endregion

  #region プレイヤーの攻撃方向
  /// <summary>
  /// プレイヤーの攻撃方向, 前回の攻撃をそのまま倍にしていくか、斜め方向に向いて行ったときにダメージ比率が通常状態で下がるようにするか
  /// </summary>
  public enum GamePlayerAttackDirection{
      FRONT, // 前進しているとき
      BACK, // 後退してる時
      SIDE, // 左右に行っているとき
  }
  /// <summary>
  /// プレイヤーの攻撃方向の状態格納フラグ.
  /// </summary>
  public static GamePlayerAttackDirection PlayerAttackDirection{ get; private set; }
  #endregion
  
  #region スキルグループのスキルのステータス
  /// <summary>
  /// スキルのグループの発動状態
  /// </summary>
  public static Dictionary<int, SkillGroupRunState> SkillGroupRunDic{ get; private set; }
  #endregion
  
  #region プレイヤーのクリック状態管理用
  /// <summary>
  /// Changed only through SetIsPlayerSlash, which also recomputes the menu button, because
  /// IsMenuButtonEnable disables the button while a slash is in progress.
  /// </summary>
  public static bool IsPlayerSlash { get; private set; }

  /// <summary>
  /// Unlike IsPlayerSlash, these three have public setters and do not touch the menu button.
  /// FlagInit clears all of them.
  /// </summary>
  public static bool IsPlayerSlashAfter { get; set; }

  public static bool IsPlayerTapDown { get; set; }

  public static bool IsPlayerSlip { get; set; }
  
  #endregion
  
  #region スキル内の攻撃効果
  /// <summary>
  /// 割合ダメージを与え続けるスキルフラグ.
  /// </summary>
  public static bool IsPercentSkillHit { get; private set; }

  public static void SetPercentSkillHit(bool isPercent) {
      IsPercentSkillHit = isPercent;
  }
  
  /// <summary>
  /// 複数攻撃を行うので素早さに応じて攻撃力が減る、攻撃時のフラグ.
  /// </summary>
  public static bool IsMultipleAttack { get; private set; }

  public static void SetMultipleAttack(bool isMultiple) {
      IsMultipleAttack = isMultiple;
  }

  /// <summary>
  /// プレイヤーのスキルの持続時間が減るフラグの値.
  /// </summary>
  public static bool IsSubSkillDuration { get; private set; }

  /// <summary>
  /// ResetSkillFlag sets this back to true rather than false, the only skill flag it sets to true.
  /// </summary>
  public static void SetSubSkillDuration(bool isSub) {
      IsSubSkillDuration = isSub;
  }
  
  /// <summary>
  /// プレイヤーのカウンターアタック、つまり発動後にしか攻撃を返せないスキル.
  /// </summary>
  /// <remarks>
  /// プレイヤーの攻撃ルーチンから離れたいが、ぱっと見できない条件格納.
  /// プレイヤーの攻撃ルーチンに発動したプレイヤーのスキルの効果を入れて、無理やりスキルのルーチンを実行。
  /// </remarks>
  public static bool IsPlayerCounterAttack{ get; private set; }

  public static void SetPlayerCounterAttackFlag(bool isFlag)
  {
      IsPlayerCounterAttack = isFlag;
  }
  
  /// <summary>
  /// ひめトークンのスキルが使用できないフラグ
  /// </summary>
  public static bool IsHimeSkillDisable{ get; private set; }

  /// <summary>
  /// The argument is stored as given, so passing true marks the skill as disabled.
  /// </summary>
  public static void SetHimeSkillDisable(bool isUse) {
      IsHimeSkillDisable = isUse;
  }
  #endregion
  
  /// <summary>
  /// コンティニューをさせないフラグ.
  /// </summary>
  public static bool IsContinueDisable{ get; private set; }

  public static void SetContinueDisable(bool isUse) {
      IsContinueDisable = isUse;
  }
  
  /// <summary>
  /// 投擲(おっとっと丸専用)の値.
  /// </summary>
  public static int LocalThrowCount{ get; private set; }

  /// <summary>
  /// Adds one on each call with no upper check. Only FlagInit sets the count back to 0.
  /// </summary>
  public static void SetLocalThrowCount() {
      LocalThrowCount++;
  }
  
  #region スキル内の攻撃効果
  public static bool IsComboContinue { get; set; }

  public static bool IsEnemyEscape { get; set; }
  
  /// <summary>
  /// 障害物をすり抜けて行くフラグです.
  /// </summary>
  /// <remarks>
  /// Player内でビーム、スラッシュを避けるフラグ
  /// </remarks>
  public static bool IsPenetration { get; set; }

  /// <summary>
  /// ビームの攻撃状態フラグ(メタトン専用)
  /// </summary>
  public static bool IsObstaclePenetration { get; set; }
  
  /// <summary>
  /// 攻撃障害物か障害物かのフラグ.
  /// </summary>
  public static bool IsAttackObstacle { get; set; }

  /// <summary>
  /// 攻撃時間のフラグ設定
  /// </summary>
  [System.ObsoleteAttribute("必要なさそうなフラグ")]
  public static bool IsAttackTime { get; set; }

  /// <summary>
  /// These flags, like the other effect flags in this region, go back to false whenever
  /// ResetSkillFlag runs.
  /// </summary>
  public static bool IsTurnRecoverHP { get; set; }

  public static bool IsFullSkillGauge { get; set; }

  public static bool IsCriticalMode { get; set; }

  public static bool IsSTRUpByObstacle { get; set; }

  /// <summary>
  /// 全員攻撃を行った時のコンボのレベル数値
  /// </summary>
  public static int AllAttackComboLv { get; private set; }

  public static void SetAllAttackComboLv(int lvNum) {
      AllAttackComboLv = lvNum;
  }
  #endregion

  #region スキル内の攻撃防御効果
  public static bool IsAttackGuard { get; set; }

  /// <summary>
  /// スリップ防止効果が設定されているかどうか.
  /// </summary>
  public static bool IsAntiSlip { get; set; }

  /// <summary>
  /// 針の回復効果があるかどうか.
  /// </summary>
  public static bool IsAntiNeedle { get; set; }

  /// <summary>
  /// Backing field for NeedleRecover. The property adds no checks, and ResetSkillFlag sets the
  /// value to 0.
  /// </summary>
  static float needleRecover;

  public static float NeedleRecover {
      get {
          return needleRecover;
      }
      set {
          needleRecover = value;
      }
  }

  #endregion

  #region 障害物関連のフラグ
  public static bool IsObstacleSkill { get; private set; }

  /// <summary>
  /// 障害物の行動を機能を一時的に止めなおかすようにするか.
  /// </summary>
  /// <param name="isFlag">フラグ</param>
  public static void SetObstacleSkill(bool isFlag) {
      IsObstacleSkill = isFlag;
  }

  /// <summary>
  /// 障害物の速度が変わっているかのフラグチェック
  /// </summary>
  public static bool IsObstacleSpeedChange { get; private set; }

  public static void SetObstacleSpeedChange(bool isFlag) {
      IsObstacleSpeedChange = isFlag;
  }

  /// <summary>
  /// 障害物が逆方向に動いているかのフラグチェック
  /// </summary>
  public static bool IsObstacleDirChange { get; private set; }

  public static void SetObstacleDirChange(bool isFlag) {
      IsObstacleDirChange = isFlag;
  }

  public static bool IsObstacleKinoko { get; private set; }

  public static void SetObstacleKinoko(bool isFlag) {
      IsObstacleKinoko = isFlag;
  }
  
  public static bool IsBranchEater { get; private set; }

  public static void SetBranchEater(bool isFlag) {
      IsBranchEater = isFlag;
  }
  #endregion
  

  #region コンティニューのステータス
  /// <summary>
  /// ゲーム中にコンティニュー状態にするかどうか.
  /// </summary>
  /// <remarks>
  /// ゲーム中にコンティニューした時のステータスを格納
  /// </remarks>
  public static bool IsContinue{ get; set; }
  #endregion

  #region シーケンス状態
  /// <summary>
  /// Instance-level access to the same field that the static methods reach through the singleton
  /// Instance.
  /// </summary>
  public GameSequenceBase Sequence{ 
      get { return sequence; }
      set { sequence = value; }
  }
  #endregion
  
  #region カットイン表示フラグ
  /// <summary>
  /// 誕生日カットインを表示するかクエリ発動時に格納しておくフラグ
  /// </summary>
  public static bool IsBirthdayCutIn{ get; set; }
  
  /// <summary>
  /// リーダースキル(姫スキル)のカットインを表示するかクエリ-発動時格納しておくフラグ
  /// </summary>
  public static bool IsLeaderSkillCutIn { get; set; }
  #endregion
  
  #region 敵が死んだので、ターンを戻して終わらせなければならないブール値
  /// <summary>
  /// 敵が倒されても、ターンを戻して同じ戦闘の状態に行く。
  /// </summary>
  /// <remarks>
  /// 現在は、敵が倒れるのと、プレイヤーの死亡のゲームステータスバインド前の場所で、潰している。
  /// </remarks>
  public static bool IsNextTurn{ get; set; }
  #endregion

  #region チュートリアルの状態
  /// <summary>
  /// 1ステップ目に今入ったのかどうか
  /// </summary>
  /// <remarks>
  /// 1ステップ目に入った状態のターン中に、障害物以外もエネミー攻撃と判定して、ゲームオーバーしていた為、滑り込ませる。
  /// </remarks>
  public static bool IsTutorialFirstStep{ get; set; }
  #endregion

  #region ゲームの現状に対して関係ないセット処理や、したに処理を飛ばすための格納なので、Getは使用しない.
  
  /// <summary>
  /// 現在のスラッシュのモードを格納する
  /// </summary>
  /// <param name="sMode">モードの種類</param>
  public static void SetSlashMode(GameSlashMode sMode) {
      SlashMode = sMode;
  }
  
  /// <summary>
  /// 現在の残り時間のモードを格納する
  /// </summary>
  public static void SetTimerMode(GameTimerMode tMode){
      TimerMode = tMode;
  }
  
  #endregion
  
  #region エディタ上の定数を呼び出して返還させるのに使う、シーンによって呼ばれるものも、採用しているパターンがあるので使わない
  
  /// <summary>
  /// Passes straight through to GameInGameDataManager.GetPlayerData. It is private, so it can only
  /// be called from inside this class.
  /// </summary>
  GamePlayerData GetPlayerData() {
      return GameInGameDataManager.GetPlayerData();
  }
  #endregion
  
  /// <summary>
  /// エリアイベントを使う時にしか、ゲーム内のメモリがなるわけでは無いので、使ってはならない.
  /// </summary>
  public static bool IsAppearRareBoss {
    get {
            // True only when the stage flags a boss encounter, has a guerrilla battle, and the
            // current battle object is a TempGuerrillaStatus. Each failed check returns false
            // before the cast is tried.
            var serverData = GameInGameDataManager.GetTempQuestStatus();
            if (!serverData.stage.encountBossFlg)
            {
                return false;
            }
            if (serverData.stage.guerrillaBattle == null)
            {
                return false;
            }
            var rareBoss = serverData.GetNowBattle() as TempGuerrillaStatus;
            return rareBoss != null;
        }
  }
  
  /// <summary>
  /// 乱入演出の判定フラグ
  /// </summary>
  public static bool IsBreakInto {
    get {
            // A chain of guards, each returning false on failure: boss encounter flag set,
            // guerrilla battle present, not the last field, current battle neither BOSS nor
            // RARE_BOSS, turn number above 0, and a next battle that is a TempGuerrillaStatus.
            // Only when all pass does the result depend on the next battle's timing being THIS.
            var serverData = GameInGameDataManager.GetTempQuestStatus();
            if (!serverData.stage.encountBossFlg)
            {
                return false;
            }
            if (serverData.stage.guerrillaBattle == null)
            {
               return false;
            }
            // 最後のフィールド以外で
            if (GameInGameDataManager.IsLastField())
            {
                return false;
            }
            // ボスの戦闘は乱入演出除外
            if (serverData.GetNowBattle().battleType == GameDefine.BattleType.BOSS ||
                serverData.GetNowBattle().battleType == GameDefine.BattleType.RARE_BOSS)
            {
                return false;
            }
            // ターン開始直前のみ
            int turnNo = GameInGameDataManager.GetTempQuestStatus().turnNo;
            if (turnNo <= 0)
            {
                 return false;
            }
            // 次の戦闘にアンたま出現しているとき
            var nextBattle = serverData.GetNextBattle() as TempGuerrillaStatus;
            if (nextBattle == null)
            {
                return false;
            }
            return nextBattle.encountTiming == GameDefine.EncountTiming.THIS;
        }
  }

  public static bool IsLeague() {
      // Returns false when no quest information exists for the current area id.
      var areaId = DataManager.GetQuestAreaId();
      var areaInfo = DataManager.GetQuestInformation(areaId);
      var isLeague = false;
      if (areaInfo != null) {
          isLeague = areaInfo.IsLeague;
      }
      return isLeague;
  }
  
  #region 処理の本体
  /// <summary>
  /// 初期状態をセットする.
  /// </summary>
  protected override void OnAwake() {
      // 最初の状態にセット
      SetStageClearState(GameStageClearState.NONE);
      // ゲーム中の称号をセットするのに使用
      if (GameInGameDataManager.GetTempQuestStatus() != null) {
          // Copies the award state stored on the quest status into BattleResultState. The null
          // check matters because SetBattleResultState writes the value back onto that same status
          // object.
          SetBattleResultState(GameInGameDataManager.GetTempQuestStatus().GetAwardState());
      }

      // One run state holding only SkillGroupType.NONE with false, the neutral entry every skill
      // group slot starts from.
      SkillGroupRunState runState;
      // 基本状態の数値のルーチン
      List<GameSkillCommonData.SkillGroupType> list = new List<GameSkillCommonData.SkillGroupType> ();
      list.Add (GameSkillCommonData.SkillGroupType.NONE);
      runState = new SkillGroupRunState (list, false);
      // なんの効果もないスキルが預けるdictionary
      var skillGroupRunDic = new Dictionary<int, SkillGroupRunState> ();
      // Keys 0 to 4 all refer to the single runState object created above. SetSkillGroupStateDic
      // later replaces whole entries per key, and adds any key outside 0 to 4 on first use.
      skillGroupRunDic.Add ((int)0, runState);
      skillGroupRunDic.Add ((int)1, runState);
      skillGroupRunDic.Add ((int)2, runState);
      skillGroupRunDic.Add ((int)3, runState);
      skillGroupRunDic.Add ((int)4, runState);
      SkillGroupRunDic = skillGroupRunDic;
      // Clears the sequence, so the first FilteringSequence call has to find or add a component.
      MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = null;
  }

  /// <summary>
  /// 破棄時にフラグを初期化する.
  /// </summary>
  void OnDestroy() {
      // Static properties outlive this component, so clearing them on destroy keeps one battle's
      // values from carrying into the next instance.
      FlagInit ();
  }

  #region Flag初期化メソッド
  /// <summary>
  /// Restores per-battle values to their defaults; IsNextTurn goes back to true, not false. It
  /// leaves SequenceState, TapState, StageClearState, BattleResultState, the HP bar, player action
  /// state, attack direction and SkillGroupRunDic as they are.
  /// </summary>
  public void FlagInit() {
      IsPlayerSlash = false;
      IsPlayerSlashAfter = false;
      IsPlayerTapDown = false;
      IsPlayerSlip = false;
      IsPlayerCounterAttack = false;
      IsPercentSkillHit = false;
      AttackPattern = GameAttackPattern.NONE;
      AttackSize = GameAttackSize.NORMAL;
      SlashMode = GameSlashMode.NORMAL;
      TimerMode = GameTimerMode.TIME_OUT;
      PlayerActionType = GamePlayerActionType.NORMAL;
      IsContinue = false;
      ContinueSequence = GameSequenceState.NONE;
      IsHimeSkillDisable = false;
      IsContinueDisable = false;
      LocalThrowCount = 0;
      IsBirthdayCutIn = false;
      IsLeaderSkillCutIn = false;
      IsNextTurn = true;
      ModeState = GameModeState.NONE;
      IsTutorialFirstStep = false;
      // ResetSkillFlag is public and static, so it can also run on its own without the rest of
      // this reset.
      ResetSkillFlag ();
      
  }

  /// <summary>
  /// Clears the skill attack, guard and obstacle effects. Obstacle flags are cleared through their
  /// Set methods, and the combo level and needle recovery go back to 0.
  /// </summary>
  public static void ResetSkillFlag() {
      IsComboContinue = false;
      IsEnemyEscape = false;
      IsPenetration = false;
      IsObstaclePenetration = false;
      IsAttackObstacle = false;
      IsAttackTime = false;
      IsTurnRecoverHP = false;
      IsFullSkillGauge = false;
      IsCriticalMode = false;
      IsSTRUpByObstacle = false;
      IsMultipleAttack = false;
      IsSubSkillDuration = true;
      IsAntiSlip = false;
      IsAntiNeedle = false;
      NeedleRecover = 0;
      SetObstacleSkill (false);
      SetObstacleDirChange (false);
      SetObstacleSpeedChange (false);
      SetObstacleKinoko (false);
      SetBranchEater (false);
      IsAttackGuard = false;
      AllAttackComboLv = 0;

  }
  #endregion

  #region 最初のターンかを判断する
  public static bool IsFirstTurn {
      get {
          bool first = false;
          // Counts as the first turn only when the battle was not resumed by a continue and the
          // normal battle serial number is 0. For example, after a continue on serial 0 it returns
          // false.
          if (!IsContinue && GameInGameDataManager.GetTempQuestStatus().GetNormalBattleSerialNo() == 0) {
              first = true;
          }
          return first;
      }
  }
  #endregion
 

  #region set系メソッド
  /// <summary>
  /// Recomputes the menu button right after storing the flag, because a slash in progress disables
  /// the button.
  /// </summary>
  public static void SetIsPlayerSlash(bool isPlayerSlash) {
      IsPlayerSlash = isPlayerSlash;
      IsMenuButtonEnable ();
  }

  /// <summary>
  /// 今のゲーム内での状態を格納するメソッド
  /// </summary>
  /// <param name="tState"></param>
  public static void SetTapState(GameTapState tState){
      // Tap state is one of the three conditions IsMenuButtonEnable checks, so the button is
      // re-evaluated after every change.
      TapState = tState;
      IsMenuButtonEnable ();
  }

  public static void SetStageClearState(GameStageClearState clearState) {
      Debug.Log(InGameLogUtility.UpdateValue(
          "GameStageClearState : " + clearState.ToString()));
      StageClearState = clearState;
  }

  public static void SetBattleResultState(GameBattleResultState resultState){
    BattleResultState = resultState;
    // Also writes the value onto the quest status, so that status must exist when this is called.
    GameInGameDataManager.GetTempQuestStatus().SetAwardState(BattleResultState);
  }

  public static void SetAttackPattern(GameAttackPattern pattern) {
      Debug.Log(InGameLogUtility.UpdateValue(
          "GameAttackPattern : " + pattern.ToString()));
      AttackPattern = pattern;
  }

  public static void SetAttackSize(GameAttackSize size) {
      AttackSize = size;
  }
  
  public static void SetSkillGroupStateDic(int index, SkillGroupRunState runState) {
      // Inserts a missing key or overwrites an existing one. This needs OnAwake to have run,
      // because that is where SkillGroupRunDic is created.
      if (!SkillGroupRunDic.ContainsKey(index)) {
          SkillGroupRunDic.Add(index, runState);
      } else {
          SkillGroupRunDic[index] = runState;
      }
  }

  public static void SetPlayerHPBarState(GamePlayerHPBarState hpState) {
      PlayerHPBarState = hpState;
  }
  
  public static void SetPlayerActionState(GamePlayerActionState actionState) {
      PlayerActionState = actionState;
  }

  public static void SetPlayerActionType(GamePlayerActionType actionType) {
      PlayerActionType = actionType;
  }

  public static void SetPlayerAttackDirection(GamePlayerAttackDirection attackDir) {
      PlayerAttackDirection = attackDir;
  }
  #endregion

  #region Attach系のメソッド
  /// <summary>
  /// ゲーム中の状態から、シーケンスを上書きできる計算を行う
  /// </summary>
  public static void FilteringSequence() {
      // Tutorial path: starts the scene BGM at once, adds the tutorial prefab as a child of this
      // object under a fixed name, and takes the GameSequenceTutorial component on this GameObject
      // as the sequence.
      var bgmname = GameScene.bgm_id;
    SoundManager.LoadBGMFile(bgmname);
    SoundManager.SetBGMFile (bgmname);
    SoundManager.PlayBGM (true);
    MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.tutorialManager = InGameUtility.InstantiateAddChild (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject, (GameObject)Resources.Load ("Game/Prefabs/Quest/TutorialObject"));
    MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.tutorialManager.name = "_TutorialObject";
      // GetComponent gives null when no GameSequenceTutorial is attached, which leaves sequence
      // null.
      MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.GetComponent<GameSequenceTutorial>();
  }

  public static void FilteringSequence(GameDefine.BattleType battleType) {
      // With no sequence yet, any GameSequenceBase component already on this object is adopted, so
      // the type checks below can keep it instead of adding another.
      if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null) {
          MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = 
              MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.GetComponent<GameSequenceBase>();
      }
      
      // Base fade value. The normal path uses 1.0 times it and the boss paths 1.5 times it, for
      // both the fade-out and the delay before restarting.
      var fadeSpeed = 1.0f;
    switch (battleType) {
    case GameDefine.BattleType.NORMAL:
    case GameDefine.BattleType.MID_BOSS:
    // default shares this branch, so a battle type not listed changes neither ModeState nor the
    // sequence but still runs the normal BGM handling.
    default:
        if (battleType == GameDefine.BattleType.NORMAL) {
            ModeState = GameModeState.NORMAL;
            // The component is replaced only when it is missing or of another type: the old one is
            // destroyed and a GameSequenceNormal is added. Consecutive normal battles therefore
            // reuse one component.
            if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null || MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.GetType() != typeof(GameSequenceNormal)) {
                Destroy (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence);
                MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.AddComponent<GameSequenceNormal> ();
            }
        } else if (battleType == GameDefine.BattleType.MID_BOSS) {
            ModeState = GameModeState.MID_BOSS;
            if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null || MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.GetType() != typeof(GameSequenceMidBoss)) {
                Destroy (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence);
                MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.AddComponent<GameSequenceMidBoss> ();
            }
            Debug.Log (InGameLogUtility.UpdateValue (
                "battleType : " + battleType));
        }
        // BGMが終わりそうな場合はファイルを取得
        SoundManager.LoadBGMFile (GameScene.bgm_id);
        // If some other track is playing, it fades out and the new one starts after the same
        // delay. If this track is already playing, nothing changes.
        if (SoundManager.IsPlayBGM ()) {
            if (!SoundManager.IsPlayBGM (GameScene.bgm_id)) { // 同じファイルを再生していない場合に
                SoundManager.StopBGMFadeOut (fadeSpeed * 1.0f);
                Delayed.Execute (() => {
                    SoundManager.SetBGMVolume (1.0f, 0.0f); // 一瞬で音量戻す
                    SoundManager.SetBGMFile (GameScene.bgm_id);
                    SoundManager.PlayBGM (true);
                }, fadeSpeed * 1.0f); // 終わる時間になったら、もう一度呼び直す
                // On the first battle (serial 0) with the default track, the volume drops to 0.65
                // after a delay of 2.5, with 2.0 passed as the time argument.
                if (GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() == 0 && InGameDefine.DEFAULT_BGM == GameScene.bgm_id) {
                    Delayed.Execute (() => {
                        SoundManager.SetBGMVolume (0.65f, 2.0f);
                    }, 2.5f);
                }
            }
        } else { // BGMが終わった場合はファイルを取得して再生
            // Nothing is playing, so the volume is restored at once and the track starts without
            // waiting.
            SoundManager.SetBGMVolume (1.0f, 0.0f);
            SoundManager.SetBGMFile (GameScene.bgm_id);
            SoundManager.PlayBGM (true);
            if (GameInGameDataManager.GetTempQuestStatus().GetBattleSerialNo() == 0 && InGameDefine.DEFAULT_BGM == GameScene.bgm_id) {
                Delayed.Execute (() => {
                    SoundManager.SetBGMVolume (0.65f, 2.0f);
                }, 2.5f);
            }
        }
        break;
    case GameDefine.BattleType.BOSS:
        // Same replace-if-different rule as the normal branch, using GameSequenceBoss.
        if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null || MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.GetType() != typeof(GameSequenceBoss)) {
            Destroy (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence);
            MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence = MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.AddComponent<GameSequenceBoss>();
        }
        ModeState = GameModeState.BOSS;
        // BGMが終わりそうな場合はファイルを取得
        SoundManager.LoadBGMFile(GameScene.bgm_boss_id);
        if (SoundManager.IsPlayBGM()) {
            if (!SoundManager.IsPlayBGM(GameScene.bgm_boss_id)){ // 同じファイルを再生していない場合に
                // Boss tracks fade over 1.5 times fadeSpeed. When the quest status is in RESULT,
                // the old track still fades but no boss track is started.
                SoundManager.StopBGMFadeOut(fadeSpeed * 1.5f);
                // リザルトの時は音量戻さない
                if (GameInGameDataManager.GetTempQuestStatus().sequenceState != GameSequenceState.RESULT) {
                    Delayed.Execute(() => {
                        SoundManager.SetBGMVolume(1.0f, 0.0f); // 一瞬で音量戻す
                        SoundManager.SetBGMFile(GameScene.bgm_boss_id);
                        SoundManager.PlayBGM(true);
                    }, fadeSpeed * 1.5f); // 終わる時間になったら、もう一度呼び直す
                }
            }
        } else { // BGMが終わった場合はファイルを取得して再生
            // リザルトの時は音量戻さない
            if (GameInGameDataManager.GetTempQuestStatus().sequenceState != GameSequenceState.RESULT) {
                SoundManager.SetBGMVolume(1.0f, 0.0f);
                SoundManager.SetBGMFile(GameScene.bgm_boss_id);
                SoundManager.PlayBGM(true);
            }
        }
        break;
    case GameDefine.BattleType.RARE_BOSS:
          // Mirrors the BOSS branch with the rare-boss sequence, mode and track.
          if ( MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null || 
              MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.GetType() != typeof(GameSequenceRareBoss)) {
	            Destroy ( MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence);
	             MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence =  MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.gameObject.AddComponent<GameSequenceRareBoss> ();
	        }
        ModeState = GameModeState.RARE_BOSS;
        // BGMが終わりそうな場合はファイルを取得
	        SoundManager.LoadBGMFile (GameScene.bgm_rare_boss_id);
	        if (SoundManager.IsPlayBGM()) {
	            if (!SoundManager.IsPlayBGM (GameScene.bgm_rare_boss_id)) { // 同じファイルを再生していない場合に
	                SoundManager.StopBGMFadeOut (fadeSpeed * 1.5f);
	                // リザルトの時は音量戻さない
	                if (GameInGameDataManager.GetTempQuestStatus().sequenceState != GameSequenceState.RESULT) {
	                    Delayed.Execute (() => {
	                        SoundManager.SetBGMVolume (1.0f, 0.0f); // 一瞬で音量戻す
	                        SoundManager.SetBGMFile (GameScene.bgm_rare_boss_id);
	                        SoundManager.PlayBGM (true);
	                    }, fadeSpeed * 1.5f); // 終わる時間になったら、もう一度呼び直す
	                }
	            }
	        } else { // BGMが終わった場合はファイルを取得して再生
	            // リザルトの時は音量戻さない
	            if (GameInGameDataManager.GetTempQuestStatus().sequenceState != GameSequenceState.RESULT) {
	                SoundManager.SetBGMVolume (1.0f, 0.0f);
	                SoundManager.SetBGMFile (GameScene.bgm_rare_boss_id);
	                SoundManager.PlayBGM (true);
	            }
	        }
          break;
      }
    Debug.Log(InGameLogUtility.GameSequence(MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence));
    // The tutorial object is removed after any battle-type selection, so a tutorial set up by the
    // parameterless overload ends here.
    if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.tutorialManager != null) {
        Destroy(MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.tutorialManager);
    }
  }
  #endregion

  #region 状態が変わったのが、タップが大丈夫かどうか
  /// <summary>
  /// 今のゲーム内の状態で、タッチできるかどうかの判定を行うブール値の格納
  /// </summary>
  /// <returns></returns>
  public static bool IsMenuButtonEnable() {
      // Returns true only in PLAYER_TURN with GAME taps and no slash in progress. It also pushes
      // the same value to GameNGUIManager.SetMenuButton, so calling it is how the button gets
      // updated.
      if (SequenceState == GameSequenceState.PLAYER_TURN && TapState == GameTapState.GAME && !IsPlayerSlash) {
          GameNGUIManager.SetMenuButton (true);
          return true;
      } else {
          GameNGUIManager.SetMenuButton (false);
          return false;
      }
  }
  #endregion
  
  #region シーケンスのステータスバインド
  /// <summary>
  /// 次のゲーム開始状態にする
  /// </summary>
  public static void SetSequenceState(GameSequenceState state, float delay = 0.0f) {
      if (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence == null) {
        Debug.LogError("sequence null");
      }
      // Each phase maps to the same-named method on the current sequence, run through
      // Delayed.Execute with the given delay.
      switch (state) {
      case GameSequenceState.INITIALIZE:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.Initialize, delay);
          break;
	  case GameSequenceState.CUT_IN:
	      Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.CutIn, delay);
	      break;
      case GameSequenceState.LAYOUT:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.Layout, delay);
          break;
      case GameSequenceState.PLAYER_TURN:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.PlayerTurn, delay);
          break;
      case GameSequenceState.PLAYER_SLASH:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.PlayerSlash, delay);
          break;
      case GameSequenceState.ENEMY_TURN:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.EnemyTurn, delay);
          break;
      case GameSequenceState.PARAMETER_CHECK:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.ParameterCheck, delay);
          break;
      case GameSequenceState.NEXT_BATTLE:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.NextBattle, delay);
          break;
      case GameSequenceState.RESULT:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.Result, delay);
          break;
      case GameSequenceState.GAME_OVER:
          Delayed.Execute (MonoBehaviourExtendSingleton<GameCommonStatus>.Instance.sequence.GameOver, delay);
          break;
      case GameSequenceState.NONE:
          Debug.Log (InGameLogUtility.GameSequence (
              "NONE"));
          break;
      }
      // SequenceState is assigned after the phase method is scheduled and does not wait for the
      // delay.
      SequenceState = state;
      // Saved to the quest data first. The menu button is recomputed last because
      // IsMenuButtonEnable reads the updated SequenceState.
      DataManager.QuestSetSequenceState(state);
      IsMenuButtonEnable ();
  }
#endregion
  #endregion
}
