/*
 * Runs an in-game debug panel built on NGUI popup lists and HOTween slides. Popup callbacks store
 * the chosen command and its settings in private fields. OnCommandChange picks which settings
 * window ActivateWindow slides into view. OnExecute later reads those fields to change player HP,
 * princess strength, skill gauges, enemies, action type or Time.timeScale through the game's
 * static managers. OnOpen and OnClose slide the whole panel and rewire a single button between
 * them, and healing commands report to GameUITestDataContainer when it exists.
 */
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The public On... popup handlers read UIPopupList.current, so they must be called from a popup's
/// change callback, where NGUI sets that static.
/// </summary>
public class GameUITestController : MonoBehaviour
{
    public UILabel _testLabel;
    public UILabel _logLabel;

    /// <summary>
    /// OnCommandChange selects each member by the popup string with the same spelling, and
    /// OnExecute switches on the stored member.
    /// </summary>
    private enum CommandMode
    {
        DestroyAllEnemys,
        SkillGaugeDown,
        HPRecover,
        SkillSelect,
        LeaderSkillSelect,
        PlayerSTR,
        PlayerAttackTime,
        KillPlayer,
        PlayerHPDown,
        PlayerActionType,
        TimeScale,
        TargetLine,
        TestDown,
    }
  
    //テストメニューで追加する場合は追加
	[Flags]
    public enum TestHimeSkillType
    {
        /// <summary>
        /// SetSkillList turns each index from 0 to the member count minus one into a name, so the
        /// values must stay contiguous from 0 with no gaps. Under [Flags], a gap would show in the
        /// popup as a number or as a comma-joined list of flag names.
        /// </summary>
        None                = 0 ,
        ManeMane            = 1 ,
        AllAttack               ,
        AttackSTR               ,
        AttackSTRBig            ,
        AllAttackObstacle       ,
        AttackDrillShot         ,
        Brionac                 ,
        Excalibur				,
        FuhmaShuriken ,
        Yggdrasil               ,
        GigaBrake               ,
        AllAttackThunder        ,
        DevilHomura             ,
        UlitimateMadoka         ,
        Madoka					,

        DebugEnd                ,
    }
    
    /// <summary>
    /// The panel that OnOpen and OnClose slide between local x 0 and x -400.
    /// </summary>
    [SerializeField]
    GameObject                 _debugMenu;
    
    /// <summary>
    /// Must carry a GameUITestSearcher, which is opened and closed together with the panel.
    /// </summary>
    [SerializeField]
    GameObject                 _searcher;
    
    //SkillSelectWindowのオブジェクト
    [SerializeField]
    GameObject                 _skillObject;
    
    //LeaderSkillSelectWindowのオブジェクト
    [SerializeField]
    GameObject                 _leaderSkillObject;
    
    [SerializeField]
    GameObject                 _actionObject;

    [SerializeField]
    GameObject                 _timeScaleObject;
    
    //プルダウン
    [SerializeField]
    UIPopupList                _skillList;
    
    //管轄スキルの内容をUI表示する
    public UILabel[] _skillLabel;

    //プルダウン
    [SerializeField]
    UIPopupList                _leaderSkillList;
    
    //リーダースキルの内容をUI表示する
    public UILabel[] _leaderSkillLabel;
    
    int _leaderOrFriendNum;
    
    [SerializeField]
    public GameCommonStatus.GamePlayerActionType _actionType;

    [SerializeField]
    GameObject                 _attackTimeObject;
    
    [SerializeField]
    GameObject                 _strObject;
    
    [SerializeField]
    GameObject                 _hpDownObject;
    
    [SerializeField]
    GameObject                 _targetLineObject;
    
    [SerializeField]
    UIPopupList                _commandList;
    
    [SerializeField]
    GameObject                 _openCloseObject;
    /// <summary>
    /// Its functionName is switched between "OnOpen" and "OnClose" after each slide finishes, so
    /// this one button toggles the panel.
    /// </summary>
    [SerializeField]
    UIButtonMessage            _openCloseBtn;
    [SerializeField]
    UILabel                    _openCloseLabel;

    GameObject 					   testBlankObject;
    
    /// <summary>
    /// The settings window that ActivateWindow shows. It is null for commands that take no
    /// settings, which slides every window out.
    /// </summary>
    GameObject                 _currentWindow;
    CommandMode                _commandMode;
    //姫のスキル選択用のEnum
    TestHimeSkillType          _skillType;

    //リーダースキルの選択用
    string                     _leaderSkillType;

    /// <summary>
    /// -1 means "current" and is resolved by SelectedHimeIdx. It starts at 0, the first princess.
    /// </summary>
    int                        _selectedHimeIdx;
    //使用する姫のスキルIndexを抽出します。
    int                        _selectedSkillIdx;
    //姫のSTRの設定
    int                        _selectedSTR;
    /// <summary>
    /// Fraction of max HP that PlayerHPDown leaves: 1, 1/2, 1/4 or 1/8. It is 0 until a value is
    /// picked.
    /// </summary>
    float                      _selectedHPDownRatio;
    /// <summary>
    /// Stays 0 until OnTimeScaleChange matches a value. Running TimeScale before that writes 0 into
    /// Time.timeScale, which halts scaled time.
    /// </summary>
    float                      _selectedTimeScale;
    float                      _selectedAttackTime;
    /// <summary>
    /// True while the panel is slid out. It starts false, so OnOpen returns early until OnClose has
    /// run once.
    /// </summary>
    bool                       _isHide;
    
    private Sequence _seq;

    private GamePlayerBase gamePlayer  = null;
    /// <summary>
    /// Set by the first OnOpen, so the skill labels are filled on the first open only.
    /// </summary>
    private bool isOnce = false;

    public int SelectedHimeIdx
    {		
		get
        {
			// A negative stored index stands for the princess given by
			// GameNGUIManager.GetPrincessSerialNumber; any other stored index is returned as is.
			return ( _selectedHimeIdx < 0 )? GameNGUIManager.GetPrincessSerialNumber() : _selectedHimeIdx;
		}
        set
        {
			// Caps values above 4 at 4 but leaves negatives, which keeps -1 usable as the
			// "current" marker. OnTgtHimeChange writes the field directly, so this cap only
			// applies through the property.
			if ( value > 4 ){
				value = 4;
			}
			_selectedHimeIdx = value;
        }
    }
    
    #region ログ表示
    public static void SetLog(string text, bool isError = false)
    {
    }

    public static void ClearLog(){
    }
    #endregion
    
    // Use this for initialization
    void Start ()
    {
        // Destroys this component's GameObject and its children as soon as it starts, so the menu
        // objects are gone before the first Update.
        DestroyImmediate(this.gameObject);
    }

    // Update is called once per frame
    void Update ()
    {
    }
    
    /// <summary>
    /// Writes "i : SkillType /Index: n /Amount: x" into leader label i. AmountIndex must be a valid
    /// index into SkillAmountList and i into _leaderSkillLabel, or the indexer throws.
    /// </summary>
    private void ChangeLeaderSkillLabel(int i, GameLeaderSkillBase lSkillBase)
    {
        _leaderSkillLabel[i].text = i.ToString() + " : " +
            lSkillBase.SkillType.ToString() +
            " /Index: " +
            lSkillBase.AmountIndex +
            " /Amount: " +
            lSkillBase.SkillAmountList[lSkillBase.AmountIndex].Amount;
    }
    
    private void RefreshLeaderSkillLabel()
    {
        // Content count minus one gives the last party slot, e.g. 5 members give index 4. Label 0
        // shows the first member's leader skill and label 1 shows the last member's.
        int partyMemberCount = GameNGUIManager.GetPrincessContainer().GetPrincessContentCount()-1;
        
        // A missing leader skill shows an empty name instead of dereferencing null for .name.
        var lskillText0 = 
            GameInGameDataManager.GetPrincessLeaderSkill(0) != null ? 
            GameInGameDataManager.GetPrincessLeaderSkill(0).name : 
            string.Empty;
            
        var lskillText4 =
            GameInGameDataManager.GetPrincessLeaderSkill(partyMemberCount) != null ? 
            GameInGameDataManager.GetPrincessLeaderSkill(partyMemberCount).name : 
            string.Empty;
        
        _leaderSkillLabel[0].text = 0.ToString() + " : " + lskillText0;
        _leaderSkillLabel[1].text = 1.ToString() + " : " + lskillText4;
    }

    /// <summary>
    /// Same label format as the leader version, but the caller supplies the type text.
    /// </summary>
    private void ChangeSkillLabel(int i, string type, GameSkillBase skillBase)
    {
        _skillLabel[i].text = i.ToString() + " : " +
            type +
            " /Index: " +
            skillBase.AmountIndex +
            " /Amount: " +
            skillBase.SkillAmountList[skillBase.AmountIndex].Amount;
    }

    private void RefreshSkillLabel()
    {
        // Writes one label per hime in the temp quest status, so _skillLabel needs at least that
        // many entries.
        int partyMemberCount = GameInGameDataManager.GetTempQuestStatus().hime.Count;

        for ( int i = 0; i < partyMemberCount; i++ )
        {
            var sn = GameInGameDataManager.GetPrincessSkillType(i).ToString();
            _skillLabel[i].text = i.ToString() + " / " + sn;
        }
    }

    /// <summary>
    /// Adds 100 HP unless the stage is already game over. CureCount runs first so that it sees the
    /// HP before healing.
    /// </summary>
    public void CureHP()
    {
        if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
        {
            return;
        }
        CureCount();
        GameInGameDataManager.PlayerHP(100);
    }

    /// <summary>
    /// Hp回復量をカウントする
    /// </summary>
    private void CureCount()
    {
        // The counter overlay is optional; without its singleton, heals are simply not counted.
        if (GameUITestDataContainer.Instance == null)
        {
            return;
        }

        // Only heals that start below max are counted, e.g. 80/100 counts but 100/100 does not.
        // After healing, HP may already equal max, which is why callers run this first.
        if (GetHP() < GetMaxHP())
        {
            GameUITestDataContainer.SetCureCount(1);
        }
    }

    private int GetHP()
    {
        return GameInGameDataManager.GetPlayerData().GetPlayerHp();
    }

    private int GetMaxHP()
    {
        return GameInGameDataManager.GetPlayerData().GetPlayerMaxHp();
    }

    public void SkillGaugeDown()
    {
        if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
        {
            return;
        }

        // Sends 99 to the gauge update for every princess, then stores the quest state through
        // DataManager.
        GameNGUIManager.PrincessGaugeUpdateAll(99);
        DataManager.QuestGenericSave();
    }

    public void HPRecover()
    {
        // The recover sound plays before the game-over check, so it is heard even when nothing is
        // healed.
        SoundManager.PlaySE("Game", "player_recover", false);

        if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
        {
            return;
        }
        CureCount();
        GameInGameDataManager.PlayerHP(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp());
    }
    
    void Jump(){
        Debug.Log("JumpTest");
    }
    
    #region オープンクローズ処理
    /// <summary>
    /// Slides the panel to x 0 over 0.25 s; when the tween completes, it relabels the button and
    /// points it at OnClose. _isHide flips at once, so a repeat call during the slide returns
    /// early.
    /// </summary>
    public void OnOpen()
    {
        if (!_isHide) return;

        if (!isOnce)
        {
            RefreshSkillLabel();
            RefreshLeaderSkillLabel();
            
            isOnce = true;
        }
        
        _isHide = false;
        
        HOTween.To(_debugMenu.transform, 0.25f, new TweenParms()
            .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            .OnComplete(()=>{
                _openCloseLabel.text = "Close";
                _openCloseBtn.functionName = "OnClose";
            })
        );
        // The searcher opens together with the panel; OnClose mirrors this with an ease-in slide
        // to x -400.
        GameUITestSearcher searcher = _searcher.GetComponent<GameUITestSearcher>();
        searcher.OnOpen();
    }

    public void OnClose()
    {
        if(_isHide) return;
        
        _isHide = true;
        
        HOTween.To(_debugMenu.transform, 0.25f, new TweenParms()
            .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            .OnComplete(()=>{
                _openCloseLabel.text = "Debug Menu";
                _openCloseBtn.functionName = "OnOpen";
            })
        );
        GameUITestSearcher searcher = _searcher.GetComponent<GameUITestSearcher>();
        searcher.OnClose();
    }
    #endregion
    #region コマンドChange処理
    public void OnCommandChange()
    {
        // Maps the popup text to a command and its settings window. Commands without settings use
        // null so that every window slides away.
        switch (UIPopupList.current.value)
        {
            case "SkillGaugeDown":
                _currentWindow = null;
                _commandMode = CommandMode.SkillGaugeDown;
                break;
            
            case "SkillSelect":
                _currentWindow = _skillObject;
                _commandMode = CommandMode.SkillSelect;
                // SkillSelect and LeaderSkillSelect rebuild their popup items from enum names each
                // time they are picked.
                SetSkillList();
                break;
            
            case "LeaderSkillSelect":
                _currentWindow = _leaderSkillObject;
                _commandMode = CommandMode.LeaderSkillSelect;
                SetLeaderSkillList();
                break;
            
            case "HPRecover":
                _currentWindow = null;
                _commandMode = CommandMode.HPRecover;
                break;
            
            case "PlayerSTR":
                _currentWindow = _strObject;
                _commandMode = CommandMode.PlayerSTR;
                break;
            
            case "PlayerAttackTime":
                _currentWindow = _attackTimeObject;
                _commandMode = CommandMode.PlayerAttackTime;
                break;

            case "DestroyAllEnemys":
                _currentWindow = null;
                _commandMode = CommandMode.DestroyAllEnemys;
                break;
            
            case "PlayerHPDown":
                _currentWindow = _hpDownObject;
                _commandMode = CommandMode.PlayerHPDown;
                break;
            
            case "PlayerActionType":
                _currentWindow = _actionObject;
                _commandMode = CommandMode.PlayerActionType;
                break;
            
            case "TimeScale":
                _currentWindow = _timeScaleObject;
                _commandMode = CommandMode.TimeScale;
                break;
            
            case "KillPlayer":
                _currentWindow = null;
                _commandMode = CommandMode.KillPlayer;
                break;
            
            case "TargetLine":
                _currentWindow = _targetLineObject;
                _commandMode = CommandMode.TargetLine;
                break;
            
            case "TestDown":
                _currentWindow = null;
                _commandMode = CommandMode.TestDown;
                break;
            
            // An unknown value keeps the previous command and window, and ActivateWindow then
            // shows that window again.
            default:
                Debug.LogWarning("UnExpected Command!!");
                break;
        }
        ActivateWindow();
    }
    #endregion
    #region ターゲット変更
    /// <summary>
    /// "current" stores -1, which SelectedHimeIdx resolves to the active princess. "hime 1" to
    /// "hime 5" store 0 to 4, and any other text leaves the selection unchanged.
    /// </summary>
    public void OnTgtHimeChange(){
        switch (UIPopupList.current.value)
        {
            case "current": 
                _selectedHimeIdx = -1;
                break;
            case "hime 1":
                _selectedHimeIdx = 0;
                break;
            case "hime 2": 
                _selectedHimeIdx = 1;
                break;
            case "hime 3":
                _selectedHimeIdx = 2;
                break;
            case "hime 4": 
                _selectedHimeIdx = 3;
                break;
            case "hime 5":
                _selectedHimeIdx = 4;
                break;
        }
    }
    #endregion
    #region SkillType変更
    public void OnSkillTypeChange()
    {
        // Enum.Parse also accepts numeric text and comma-separated names. Text it cannot parse
        // throws, the empty catch swallows it, and the previous _skillType stays.
        try
        {
            //誰のスキルを切り替えるか判断する。
            _skillType = (TestHimeSkillType)Enum.Parse(typeof(TestHimeSkillType), UIPopupList.current.value);
        }
        catch
        {}
    }
    #endregion
    #region LeaderSkillType変更
    public void OnLeaderSkillTypeChange()
    {
        Debug.LogWarning("OnLeaderSkillTypeChange val::: " + UIPopupList.current.value);
        // The raw popup text is stored as is, without being checked against LeaderSkillType.
        try
        {
            //誰のスキルを切り替えるか判断する。
            _leaderSkillType = UIPopupList.current.value;
        }
        catch
        {}
    }
    #endregion
    #region AmountIndex変更
    public void OnAmountIndexChange()
    {
        // "0" to "8" map to themselves and any other text falls back to 8, so the index always
        // ends up between 0 and 8.
        switch (UIPopupList.current.value)
        {
            case "0": 
                _selectedSkillIdx = 0;
                break;
            case "1":
                _selectedSkillIdx = 1;
                break;
            case "2": 
                _selectedSkillIdx = 2;
                break;
            case "3":
                _selectedSkillIdx = 3;
                break;
            case "4": 
                _selectedSkillIdx = 4;
                break;
            case "5":
                _selectedSkillIdx = 5;
                break;
            case "6":
                _selectedSkillIdx = 6;
                break;
            case "7":
                _selectedSkillIdx = 7;
                break;
            case "8":
                _selectedSkillIdx = 8;
                break;
                
            default:
                _selectedSkillIdx = 8;
                break;
        }
    }

    #endregion
    
    public void SetSkillList()
    {
        var names = new List<string>();
        // Casting each index back works because the values run from 0 to 16 without gaps, which
        // gives 17 items from None to DebugEnd.
        int size = Enum.GetNames(typeof(TestHimeSkillType)).Length;
        for ( int i = 0; i < size; i++ )
        {
            names.Add(((TestHimeSkillType)i).ToString());
        }
        _skillList.items = names;
    }

    public void SetLeaderSkillList()
    {
        _leaderSkillList.items = GetLeaderSkillList();
    }

    /// <summary>
    /// Static, so it builds the list without an instance. As in SetSkillList, each index becomes a
    /// member name only where LeaderSkillType defines that value.
    /// </summary>
    public static List<string> GetLeaderSkillList()
    {
        var names = new List<string>();
        int size = Enum.GetNames(typeof(GameSkillCommonData.LeaderSkillType)).Length;
        for (int i = 0; i < size; i++)
        {
            names.Add(((GameSkillCommonData.LeaderSkillType)i).ToString());
        }
        return names;
    }
    
    public void OnAttackTimeChange()
    {
        _selectedAttackTime = (float)Convert.ToDouble(UIPopupList.current.value);
    }
    
    public void OnSTRChange()
    {
        _selectedSTR = Convert.ToInt32(UIPopupList.current.value);
    }

    public void OnHPChange()
    {
        // The popup's divisor becomes the fraction of HP left, e.g. "4" gives 0.25. Other text
        // keeps the previous ratio.
        switch (UIPopupList.current.value)
        {
            case "1":
                _selectedHPDownRatio = 1f;
                break;
            case "2":
                _selectedHPDownRatio = 1f/2;
                break;
            case "4":
                _selectedHPDownRatio = 1f/4;
                break;
            case "8":
                _selectedHPDownRatio = 1f/8;
                break;
        }
    }
    
    public void OnPlayerActionChange()
    {
        // Unlisted text keeps the previous action type, which can also be set in the inspector.
        switch (UIPopupList.current.value)
        {
            case "Normal":
                _actionType = GameCommonStatus.GamePlayerActionType.NORMAL;
                break;
            case "BackWard":
                _actionType = GameCommonStatus.GamePlayerActionType.BACK_WARD;
                break;
            case "Jump":
                _actionType = GameCommonStatus.GamePlayerActionType.JUMP;
                break;
        }
    }
    
    public void OnTimeScaleChange()
    {
        // Only the seven listed speeds are accepted; any other text keeps the previous value.
        switch (UIPopupList.current.value)
        {
            case "2":
                _selectedTimeScale = 2f;
                break;
            case "4":
                _selectedTimeScale = 4f;
                break;
            case "8":
                _selectedTimeScale = 8f;
                break;
            case "1":
                _selectedTimeScale = 1f;
                break;
            case "0.5":
                _selectedTimeScale = 0.5f;
                break;
            case "0.1":
                _selectedTimeScale = 0.1f;
                break;
            case "0.05":
                _selectedTimeScale = 0.05f;
                break;
        }
    }
    #region コマンド実行
    /// <summary>
    /// Runs the stored command only during PLAYER_TURN. In any other state it plays the back sound
    /// and returns without changing anything.
    /// </summary>
    private void OnExecute()
    {
        if ( GameCommonStatus.SequenceState !=
             GameCommonStatus.GameSequenceState.PLAYER_TURN)
        {
            SoundManager.PlaySE("Common", "back", false);
            return;
        }

        SoundManager.PlaySE("Common", "decision", false);

        Debug.Log("DebugMenu --OnExecute Command :" + _commandMode);
        switch ( _commandMode )
        {
            case CommandMode.TestDown:
				Transform skill = null;
				
				skill.localPosition = Vector3.zero;
                break;
            
            case CommandMode.SkillGaugeDown:
                SkillGaugeDown();
                break;
            
            case CommandMode.HPRecover:
                HPRecover();
                break;
                
            case CommandMode.SkillSelect:
                // The choice is passed by name, and GameDefine.HimeSkillTypeWithString turns that
                // name into a GameDefine.HimeSkillType.
                var selectedSkill =
                    GameDefine.HimeSkillTypeWithString(_skillType.ToString());
                OnExecuteSkill( selectedSkill );
    
                break;

            case CommandMode.LeaderSkillSelect:
                break;
            
            case CommandMode.PlayerAttackTime:
                GameInGameDataManager.GetPlayerData().SetPlayerAttackTime(_selectedAttackTime);

                break;
                
            case CommandMode.PlayerSTR:
                // SelectedHimeIdx turns -1 into the current princess. The resulting index must be
                // below the hime list count, or the list indexer throws.
                GameInGameDataManager.GetTempQuestStatus().hime[SelectedHimeIdx].str = _selectedSTR;
                
                break;
            
            case CommandMode.DestroyAllEnemys:
                GameBattleObjectController bObjController = GameCommonReference.QuestUnitManager.BattleObjectContainer.BattleController;
                // The ALL_HIT attack pattern is set before any object is hit.
                GameCommonStatus.SetAttackPattern( GameCommonStatus.GameAttackPattern.ALL_HIT );
                foreach ( GameBattleObjectBase battleObject in bObjController.BattleObjects )
                {
                    // Only living monsters and treasures are hit, each with the damage cap and
                    // NORMAL attribute. The boss, when present, is hit separately with LIGHT
                    // attribute.
                    if ( battleObject.GetTempBattlePlaceStatus().hp > 0 )
                    {
                        if ( battleObject.BattleObjType == GameDefine.BattleObjType.MONSTER ||
                             battleObject.BattleObjType == GameDefine.BattleObjType.TREASURE )
                        {
                            battleObject.Hit( GameDefine.GAME_DAMAGE_LIMIT, GameDefine.AttributeType.NORMAL,
                                    GameDefine.RarelityType.SR3, false );
                        }
                    }
                }
                if ( bObjController.BossObject != null )
                {
                    bObjController.BossObject.Hit( GameDefine.GAME_DAMAGE_LIMIT, GameDefine.AttributeType.LIGHT,
                                                   GameDefine.RarelityType.SR3, false );
                }

                // Switches the sequence to PARAMETER_CHECK with a 0 delay right after the damage,
                // as KillPlayer does after removing HP.
                GameCommonStatus.SetSequenceState( GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0.0f );
                break;
            
            case CommandMode.KillPlayer:
                if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
                {
                    return;
                }
                // Passes minus max HP, which takes any current HP to zero or below.
                GameInGameDataManager.PlayerHP(-(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp()));
                GameCommonStatus.SetSequenceState( GameCommonStatus.GameSequenceState.PARAMETER_CHECK, 0.0f );
                break;
            
            case CommandMode.PlayerHPDown:
                if (GameCommonStatus.StageClearState == GameCommonStatus.GameStageClearState.GAME_OVER)
                {
                    return;
                }

                // First adds max HP, then removes floor(max - max * ratio + 1). For example, max
                // 1000 at ratio 1/4 removes 751, leaving 249 when the first call filled HP to
                // 1000; ratio 1 removes 1, leaving 999.
                GameInGameDataManager.PlayerHP(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp());
                GameInGameDataManager.PlayerHP(-(Mathf.FloorToInt(GameInGameDataManager.GetPlayerData().GetPlayerMaxHp() - 
                    GameInGameDataManager.GetPlayerData().GetPlayerMaxHp() * _selectedHPDownRatio + 1)));
                if ( _selectedHPDownRatio <= 4f )
                {
                    GameNGUIManager.GetFooterPanel().GetPlayerHP().ChangePlayerHPBarState( GameCommonStatus.GamePlayerHPBarState.ALERT );
                    GameCommonAnimation.PlayerIdleAnimation( "idle_play" );
                }

                break;
            
            case CommandMode.PlayerActionType:
                GameCommonStatus.SetPlayerActionType( _actionType );
                break;
            
            case CommandMode.TimeScale:
                // Applies the chosen speed globally through Time.timeScale; 0.05 to 8 are the
                // offered values.
                Time.timeScale = _selectedTimeScale;
                Debug.LogWarning(_selectedTimeScale);
                break;
        }
    }

    public void OnExecuteSkill(GameDefine.HimeSkillType type)
    {

    }
    #endregion
    /// <summary>
    /// Tweens all eight settings windows on every call. The current one slides to x 0 with ease-out
    /// and the rest slide to x -400 with ease-in, so at most one window is in view.
    /// </summary>
    void ActivateWindow()
    {
        if ( _currentWindow == _skillObject )
        {
            HOTween.To(_skillObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_skillObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _leaderSkillObject )
        {
            HOTween.To(_leaderSkillObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_leaderSkillObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _attackTimeObject )
        {
            HOTween.To(_attackTimeObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_attackTimeObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }

        if ( _currentWindow == _strObject )
        {
            HOTween.To(_strObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_strObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _hpDownObject )
        {
            HOTween.To(_hpDownObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_hpDownObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _actionObject )
        {
            HOTween.To(_actionObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_actionObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _timeScaleObject )
        {
            HOTween.To(_timeScaleObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_timeScaleObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
        
        if ( _currentWindow == _targetLineObject )
        {
            HOTween.To(_targetLineObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(0f , EaseType.EaseOutQuart))
            );
        }
        else
        {
            HOTween.To(_targetLineObject.transform, 0.25f, new TweenParms()
                .Prop("localPosition", new PlugVector3X(-400f , EaseType.EaseInQuart))
            );
        }
    }
    
    #region scene点線反応
    /// <summary>
    /// Forwards the toggle state to the player's catapult when one exists; without a catapult the
    /// toggle has no effect.
    /// </summary>
    public void OnActivatePreviousTargetLine( bool isChecked )
    {
        if (GameCommonReference.PlayerContainer.GetPlayerCatapult() != null)
        {
            GameCommonReference.PlayerContainer.GetPlayerCatapult().OnToggledPreviousTargetLine( isChecked );
        }
    }
	#endregion
}
