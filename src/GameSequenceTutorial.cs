/*
 * Runs the tutorial battles for stages 1 to 3 on top of the normal battle sequence, moving through
 * LAYOUT, PLAYER_TURN, ENEMY_TURN, PARAMETER_CHECK, NEXT_BATTLE and RESULT with
 * GameCommonStatus.SetSequenceState, and slots in explanation sequences from
 * GameSequenceTutorialManager. CutIn sets GameCommonStatus.IsTutorialFirstStep to true, and it is
 * cleared once the first explanation is past, so only the opening battle gets the narrated, slower
 * layout. Three private flags let the damage, skill and guest-skill explanations each play at most
 * once. In stage 1 the enemies never attack, so the enemy turn and an unfinished parameter check
 * return straight to the player turn. The result step reports the quest as cleared and moves the
 * tutorial state on to the matching hime-get step before changing scene.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System;

public class GameSequenceTutorial : GameSequenceNormal
{
    /// <summary>
    /// Found in Initialize as the child named _TutorialObject. Every explanation sequence is played
    /// through it, so Initialize must run before any turn method.
    /// </summary>
    private GameSequenceTutorialManager sequenceTutorialManager;
    /// <summary>
    /// Starts as NORMAL and is refreshed in Next from GameInGameDataManager. In this class it is
    /// read only by the Layout log line.
    /// </summary>
    private GameDefine.BattleType battleType = GameDefine.BattleType.NORMAL;
    private GameFooterPanel footer;

    /// <summary>
    /// Set by the first stage 3 player turn after the first step, or by the first damage
    /// explanation in EnemyTurn. Once it is true, PlayBattle2D no longer plays.
    /// </summary>
    private bool isSkillExplanation = false;
    /// <summary>
    /// Guards PlayBattle2C so the damage explanation plays at most once per instance.
    /// </summary>
    private bool isDamagedExplanation = false;
    /// <summary>
    /// Set after PlayBattle2F plays, so the guest skill explanation also plays only once.
    /// </summary>
    private bool isGuestSkillUsed = false;
    /// <summary>
    /// Holds the talk window opened in SpeakTutorialStage1a2 so its end callback can hand it to
    /// PlayTapCursorCheck.
    /// </summary>
    private CommonTextSpeak tutoSpeak;

    public override void Initialize()
    {
        base.Initialize();
        sequenceTutorialManager = transform.FindChild("_TutorialObject").GetComponent<GameSequenceTutorialManager>();
    }

    public override void CutIn()
    {
        Debug.Log("1. CutIn_Tutorial");
        // Marks the start of the tutorial, which makes Layout play the narrated intro and use
        // slower camera timing.
        GameCommonStatus.IsTutorialFirstStep = true;
        footer = GameNGUIManager.GetFooterPanel();
        // Only stage 1 hides the footer. The header buttons are disabled in every stage.
        if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_1)
        {
            footer.Hide(false);
        }
        GameNGUIManager.GetHeaderPanel().EnabledBtn(false);

        //通常同様の処理
        GetBGContainer().InitBgScrollAnim();
        GetBGContainer().StartBgScroll();

        GameCommonAnimation.PlayerAnimation(
            "run", false);

        GameCommonStatus.SetSequenceState(
            GameCommonStatus.GameSequenceState.LAYOUT);
    }

    /// <summary>
    /// レイアウト。逆に戦闘開始演出
    /// </summary>
    public override void Layout()
    {
        Debug.Log("2. Layout_Tutorial " + battleType);
        // Each battle resets the escape-turn counter and starts rated PERFECT. PlayerSlash and
        // EnemyTurn can lower this rating later, and the rating scales the reward in
        // SeparateParameterCheck.
        GameInGameDataManager.GetInGameDataRatio().AddEscapeTurn = 0;
        GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.PERFECT);

        // On the first step, the tutorial manager plays its intro and is given TutorialLayout as
        // the end action. On later battles TutorialLayout runs at once. Stage 3 uses the same
        // PlayBattle2A intro as stage 2.
        Action endLayout = TutorialLayout;

        switch (TutorialManager.GetTutorialState())
        {
            case GameDefine.TutorialState.TUTORIAL_STAGE_1:
                GameInGameDataManager.GetInGameDataRatio().SubTurnCount = 0;
                if (GameCommonStatus.IsTutorialFirstStep)
                {
                    sequenceTutorialManager.PlayBattle1A(endLayout);
                }
                else
                {
                    TutorialLayout();
                }
                break;
            case GameDefine.TutorialState.TUTORIAL_STAGE_2:
                if (GameCommonStatus.IsTutorialFirstStep)
                {
                    sequenceTutorialManager.PlayBattle2A(endLayout);
                }
                else
                {
                    TutorialLayout();
                }
                break;
            case GameDefine.TutorialState.TUTORIAL_STAGE_3:
                if (GameCommonStatus.IsTutorialFirstStep)
                {
                    sequenceTutorialManager.PlayBattle2A(endLayout);
                }
                else
                {
                    TutorialLayout();
                }
                break;
        }
        // Battle objects are generated whichever branch ran above, including for states the switch
        // does not list.
        GetBattleObjectContainer().GenerateBattleObjects(GameCommonReference.PrefabRootPath + GameCommonReference.BattleObjectPath);
    }

    /// <summary>
    /// レイアウトで行いたい処理のメインを実行する
    /// </summary>
    private void TutorialLayout()
    {
        // The count shows the serial number plus one, so serial 0 is displayed as battle 1 of the
        // maximum. Anna returns to idle when the motion ends.
        Delayed.Execute(() => {
            //バトルカウント演出
            GameNGUIManager.CallBattleCountMotion(
                    GameInGameDataManager.GetTempQuestStatus().GetNormalBattleSerialNo() + 1,
                    GameInGameDataManager.GetTempQuestStatus().GetNormalBattleMax(),
                    () =>
                    {
                        GameCommonAnimation.AnnaAnimation(
                                    "idle");
                    });
        }, default_move_delay);


        float d = default_duration;
        float m = move_layout_delay;
        // On the first step, the camera duration and delay are both multiplied by 1.5. For
        // example, a duration of 1.0 becomes 1.5.
        if (GameCommonStatus.IsTutorialFirstStep)
        {
            d = default_duration * 1.5f;
            m = move_layout_delay * 1.5f;
        }
        //初期アニメ系
        GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
        GetCameraContainer().CameraMove(
            GameCameraContainer.CameraMode.LAYOUT, d, m, () =>
            {
                GetBGContainer().StopBgScroll();

                //敵
                GetBattleObjectController().ObjectDisplay();

                GameCommonAnimation.PlayerIdleAnimation(
                    "idle");

                // On the first step of stage 1, the player turn is not set here.
                // SpeakTutorialStage1a2 sets it instead, once the talk reaches its second step.
                if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_1
                    && GameCommonStatus.IsTutorialFirstStep == true)
                {
                    StartCoroutine(SpeakTutorialStage1a2());
                }
                else
                {
                    //プレイヤーターンへ
                    GameCommonStatus.SetSequenceState(
                        GameCommonStatus.GameSequenceState.PLAYER_TURN);

                    GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
                }
            });
    }

    /// <summary>
    /// Coroutine that waits 0.8 seconds, opens the stage 1 talk on the footer panel, and then polls
    /// every frame until endAction clears speaking. stepEndAction increments step and re-arms
    /// isOnce.
    /// </summary>
    private IEnumerator SpeakTutorialStage1a2()
    {
        yield return new WaitForSeconds(0.8f);
        bool speaking = true;
        bool isOnce = true;
        int step = 0;
        tutoSpeak = CommonTextSpeak.OpenTalk(
                        GameNGUIManager.GetFooterPanel().gameObject,
                        Localize.Get("tutorial_stage_1a_2"),
                        CommonTextSpeak.SkipBtnLocation.Default,
                        GameDefine.HimeVoiceType.NONE,
                        "main");

        tutoSpeak.transform.localPosition = new Vector3(0, 300, -75);

        tutoSpeak.endAction = () =>
        {
            speaking = false;

            sequenceTutorialManager.PlayTapCursorCheck(tutoSpeak);
        };

        tutoSpeak.stepEndAction = () =>
        {
            step++;
            isOnce = true;
        };

        while(speaking)
        {
            yield return 0;
            // isOnce stops the state change from repeating every frame while step stays at 1, so
            // the player turn and the GAME tap state are set exactly once. Steps of 2 and above do
            // nothing.
            if(step == 1 && isOnce)
            {
                isOnce = false;
                //プレイヤーターンへ
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.PLAYER_TURN);

                GameCommonStatus.SetTapState(GameCommonStatus.GameTapState.GAME);
            }
        }
    }
    /// <summary>
    /// プレイヤーターン
    /// </summary>
    public override void PlayerTurn()
    {
        Debug.Log("3A. PlayerTurn_Tutorial  " + GetBattleObjectController().IsEnemyDecrease() + "  /IsTutorialFirstStep " + GameCommonStatus.IsTutorialFirstStep);

        GetPlayerContainer().GetPlayerController().SkillOnDamaged();

        GetCameraContainer().SetEaseType(EaseType.EaseOutQuart);
        // Enemy clicks are enabled (collider on, circle shown) only after the camera move to the
        // player view completes.
        GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.PLAYER_TURN, 0.3f, 0f, () => {
            GetBattleObjectController().EnemyAdjustMeter();

            //click the enemy
            GameInGameDataManager.PlayerColliderOn();
            GameCommonReference.QuestUnitManager.BgContainer.ShowCircle();
            GameCommonAnimation.PlayerIdleAnimation(
                "idle");
        });

        GameNGUIManager.LimitTimeInit();
        GetBattleObjectController().ResetHitFlag();
        GameCommonStatus.SetIsPlayerSlash(false);

        GetPlayerContainer().GetPlayerController().SetPlayer();
        GetBGContainer().ChangeRangeColor();

        switch (TutorialManager.GetTutorialState())
        {
            // In stage 1, PlayBattle1B plays only on the first step and only once IsEnemyDecrease
            // reports true. Clearing the flag right after keeps it from playing again. Stage 1
            // never shows the attack info.
            case GameDefine.TutorialState.TUTORIAL_STAGE_1:
                if (GetBattleObjectController().IsEnemyDecrease())
                {
                    if(GameCommonStatus.IsTutorialFirstStep)
                    {
                        sequenceTutorialManager.PlayBattle1B(() =>
                        {
                            //Idle
                            GameCommonAnimation.PlayerIdleAnimation("idle_play");
                        });
                        GameCommonStatus.IsTutorialFirstStep = false;
                    }
                }
                break;

            default:

                Debug.LogWarning("GameCommonStatus.IsTutorialFirstStep: "
                    + GameCommonStatus.IsTutorialFirstStep + "    /isSkillExplanation: "
                    + isSkillExplanation);

                // Stage 3 only. On the first turn after the first step, the skill explanation 2D
                // plays, and onceOnly stops 2F from also playing in that same turn, so 2F comes on
                // a later turn. If EnemyTurn has already set isSkillExplanation, 2D is skipped and
                // 2F can play straight away.
                if(TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_3)
                {
                    bool onceOnly = false;
                    if (GameCommonStatus.IsTutorialFirstStep == false && isSkillExplanation == false)
                    {
                        sequenceTutorialManager.PlayBattle2D();
                        isSkillExplanation = true;
                        onceOnly = true;
                    }

                    if (GameCommonStatus.IsTutorialFirstStep == false && isSkillExplanation == true
                        && isGuestSkillUsed == false && onceOnly == false)
                    {
                        sequenceTutorialManager.PlayBattle2F();
                        isGuestSkillUsed = true;
                    }
                }

                GameNGUIManager.PrincessContainerMoveActiveFrame();
                GameNGUIManager.CallAttackInfo();
                break;
        }
    }

    /// <summary>
    /// プレイヤー斬る
    /// </summary>
    public override void PlayerSlash()
    {
        Debug.Log("4. PlayerSlash");
        //タップカーソルOFF
        sequenceTutorialManager.StopTapCursorCheck();

        // PlayerTurnCount runs before the check, so turnNo already counts this slash. When it
        // equals uchiDo (2) while the rating is still PERFECT, the rating drops to GREAT. No other
        // turn number changes the rating, and a GOOD rating is left as it is.
        GameInGameDataManager.GetTempQuestStatus().PlayerTurnCount();
        int uchiDo = 2;
        if (GameInGameDataManager.GetTempQuestStatus().turnNo == uchiDo
            && GameCommonStatus.BattleResultState == GameCommonStatus.GameBattleResultState.PERFECT)
        {
            GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GREAT);
        }
        Debug.Log("PlayerSlash | TrunNo: " + GameInGameDataManager.GetTempQuestStatus().turnNo);
    }

    /// <summary>
    /// 敵ターン
    /// </summary>
    public override void EnemyTurn()
    {
        Debug.Log("4. EnemyTurn ");

        switch (TutorialManager.GetTutorialState())
        {
            // Stage 1 enemies never act, so the turn passes straight back to the player.
            case GameDefine.TutorialState.TUTORIAL_STAGE_1:
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.PLAYER_TURN);
                break;

            default:
                // EnemyTurnExecute returns the attack's delay. A value of zero means no attack; in
                // that case the first step is also ended before control returns to the player
                // turn.
                float attackDelay = GetBattleObjectController().EnemyTurnExecute();
                // finishDelay pads the HP update. For example, with an attack delay of 0.8 the HP
                // display is delayed by 0.8 + 1.2 = 2.0.
                float finishDelay = 1.2f;

                //攻撃してこない場合強制でプレイヤーターンへ
                if (attackDelay == 0f)
                {
                    GameCommonStatus.IsTutorialFirstStep = false;

                    GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
                }
                else
                {
                    //先にダメージSE再生
                    GameCommonStatus.SetPlayerActionState(GameCommonStatus.GamePlayerActionState.DAMAGE);

                    //カットイン分だけ遅延させる
                    GameNGUIManager.SetPlayerHPDelay(attackDelay + finishDelay);

                    //カットイン用に少し移動しておく

                    GetCameraContainer().SetEaseType(EaseType.EaseOutQuart);
                    GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.ENEMY_TURN, 0.3f, 0f, () => {
                        //ダメージ受ける
                        GameCommonStatus.SetBattleResultState(GameCommonStatus.GameBattleResultState.GOOD);


                        // Being hit has just lowered the rating to GOOD, which zeroes the reward
                        // at the next parameter check. The follow-up waits for default_move_delay
                        // plus the attack delay.
                        float delayNext = default_move_delay + attackDelay;
                        Delayed.Execute(() => {
                            //敵が残っている場合
                            if (GetBattleObjectController().EnemyZeroCheck() == false)
                            {
                                // Stages 2 and 3 are handled the same way. The first hit plays the
                                // damage explanation and also marks the skill explanation as done,
                                // so in stage 3 PlayerTurn goes to 2F rather than 2D. Other states
                                // set no next state here.
                                switch (TutorialManager.GetTutorialState())
                                {
                                    case GameDefine.TutorialState.TUTORIAL_STAGE_2:
                                        if (isDamagedExplanation == false)
                                        {
                                            sequenceTutorialManager.PlayBattle2C();
                                            isDamagedExplanation = true;
                                            isSkillExplanation = true;
                                        }
                                        GameCommonStatus.SetSequenceState(
                                            GameCommonStatus.GameSequenceState.PLAYER_TURN);
                                        break;

                                    case GameDefine.TutorialState.TUTORIAL_STAGE_3:
                                        if (isDamagedExplanation == false)
                                        {
                                            sequenceTutorialManager.PlayBattle2C();
                                            isDamagedExplanation = true;
                                            isSkillExplanation = true;
                                        }
                                        GameCommonStatus.SetSequenceState(
                                            GameCommonStatus.GameSequenceState.PLAYER_TURN);
                                        break;
                                }
                            }
                            else
                            {
                                // If the attack left no enemies, control goes to PARAMETER_CHECK
                                // so the battle can be settled.
                                GameCommonStatus.SetSequenceState(
                                    GameCommonStatus.GameSequenceState.PARAMETER_CHECK);
                            }
                        }, delayNext);
                    });
                }
                break;
        }
    }

    /// <summary>
    /// 終了確認。敵が全滅だったらリザルトへ。まだだったら別れて敵ターンへ。
    /// </summary>
    protected override void SeparateParameterCheck()
    {
        Debug.Log("5. Normal SeparateParameterCheck");

        //敵が全滅した場合
        if (GetBattleObjectController().EnemyZeroCheck())
        {
            //フィールド全滅
            GameCommonReference.QuestUnitManager.AllDestroy();

            //ステージクリアした場合
            if (GameInGameDataManager.IsLastField())
            {
                //リザルトへ
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.RESULT);
            }
            else
            {
                //次へ
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.NEXT_BATTLE);
            }

            // The reward is scaled by the rating. PERFECT keeps rewardParfectMoney. GREAT halves
            // it with Mathf.RoundToInt, so 101 gives 50.5, which rounds to the even 50. GOOD, NONE
            // or any other value gives zero. The scaled amount is passed together with the rating
            // to QuestSetRewardNextBattle.
            switch (GameCommonStatus.BattleResultState)
            {
                case GameCommonStatus.GameBattleResultState.PERFECT:
                    break;
                case GameCommonStatus.GameBattleResultState.GREAT:
                    rewardParfectMoney = UnityEngine.Mathf.RoundToInt(rewardParfectMoney * 0.5f);
                    break;
                case GameCommonStatus.GameBattleResultState.NONE:
                case GameCommonStatus.GameBattleResultState.GOOD:
                default:
                    rewardParfectMoney = 0;
                    break;
            }
            DataManager.QuestSetRewardNextBattle(rewardParfectMoney,
                GameCommonStatus.BattleResultState);
        }
        else
        {
            // When enemies remain, stage 1 returns to the player turn, while stages 2 and 3 run
            // EnemyTurnCheck and go to ENEMY_TURN. In either case the idle animations are restored
            // after a 0.2 delay.
            switch (TutorialManager.GetTutorialState())
            {
                case GameDefine.TutorialState.TUTORIAL_STAGE_1:
                    GameCommonStatus.SetSequenceState(
                        GameCommonStatus.GameSequenceState.PLAYER_TURN);
                    break;

                case GameDefine.TutorialState.TUTORIAL_STAGE_2:
                case GameDefine.TutorialState.TUTORIAL_STAGE_3:

                    //敵ターン残量確認
                    //（敵が残っている場合は敵ターンへ）
                    GetBattleObjectController().EnemyTurnCheck();

                    //敵ターンへ
                    GameCommonStatus.SetSequenceState(
                        GameCommonStatus.GameSequenceState.ENEMY_TURN);
                    break;
            }

            //ダメージモーション→Idle
            Delayed.Execute(() =>
            {
                GameCommonAnimation.PlayerIdleAnimation(
                   "idle_play");
                GameCommonAnimation.AnnaAnimation(
                    "idle");
            }, 0.2f);
        }
    }

    /// <summary>
    /// //敵殲滅→次の戦闘へ
    /// </summary>
    protected override void NextBattleContents()
    {
        // On the first step of stage 1, Next runs as the end action of PlayBattle1B. Otherwise it
        // runs after a 0.5 delay. The flag is cleared immediately afterwards in both cases, so the
        // narrated path happens at most once.
        if (TutorialManager.GetTutorialState() == GameDefine.TutorialState.TUTORIAL_STAGE_1
            && GameCommonStatus.IsTutorialFirstStep == true)
        {
            sequenceTutorialManager.PlayBattle1B(Next);
        }
        else
        {
            Delayed.Execute(Next, 0.5f);
        }
        GameCommonStatus.IsTutorialFirstStep = false;
    }

    /// <summary>
    /// Starts the running animations and the background scroll, hides the range, refreshes
    /// battleType and sets LAYOUT for the next battle. The first-step intro no longer plays at that
    /// point.
    /// </summary>
    private void Next()
    {
        GameNGUIManager.PrincessContainerSmallActiveFrame();

        //移動アニメ
        GameCommonAnimation.PlayerAnimation(
            "run", false);

        //Anna走る
        GameCommonAnimation.AnnaAnimation(
            "run");

        GetBGContainer().StartBgScroll();
        GetBGContainer().HideRange();

        //戦闘タイプ取得
        battleType = GameInGameDataManager.GetBattleType();

        GameCommonStatus.SetSequenceState(
            GameCommonStatus.GameSequenceState.LAYOUT);
    }

    public override void ResultContents(
        GameDefine.QuestResult resultState, GameCommonStatus.GameStageClearState clearState)
    {
        Debug.LogWarning("Tutorial ResultContents");
        // The resultState and clearState passed in are not used. The tutorial always ends as a
        // clear.
        TutorialResult();
    }

    private void TutorialResult()
    {
        // _isResultRequest blocks repeat calls while the end request is pending. The failure
        // callback resets it, along with _isRequesting, so the result can be requested again.
        if (_isResultRequest)
            return;
        _isResultRequest = true;

        ScreenManager.ShowLoading();

        // 演出を挟まないので前の状態のまま終わってしまう
        SoundManager.StopBGMFadeOut(3f);

        GameCommonStatus.SetStageClearState(
            GameCommonStatus.GameStageClearState.CLEAR);

        // On success, each stage advances to its hime-get state. Stage 1 loads the Tutorial scene,
        // while stages 2 and 3 load MainMenu, and TutorialResultLast runs after the scene change.
        UchihimeGameService.Instance.QuestEnd(GameDefine.QuestResult.GAME_CLEAR
                , () =>
                {
                    Debug.LogWarning("Tutorial GameClear onSuccess!! - DataManager.EndQuest");

                    switch (TutorialManager.GetTutorialState())
                    {
                        case GameDefine.TutorialState.TUTORIAL_STAGE_1:
                            TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_1);
                            GameManager.ChangeScene(GameManager.Scenes.Tutorial, () =>
                            {
                                TutorialResultLast();
                            });
                            break;
                        case GameDefine.TutorialState.TUTORIAL_STAGE_2:
                            TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_2);
                            GameManager.ChangeScene(GameManager.Scenes.MainMenu, () =>
                            {
                                TutorialResultLast();
                            });
                            break;
                        case GameDefine.TutorialState.TUTORIAL_STAGE_3:
                            TutorialManager.SetTutorialState(GameDefine.TutorialState.TUTORIAL_HIME_GET_3);
                            GameManager.ChangeScene(GameManager.Scenes.MainMenu, () =>
                            {
                                TutorialResultLast();
                            });
                            break;
                    }
                }, (SgApiErrorInfo errorInfo) =>
                {
                    Debug.LogWarning("Tutorial GameClear onFail!! - DataManager.EndQuest");

                    ScreenManager.HideLoading();
                    _isRequesting = false;
                    _isResultRequest = false;
                });
    }

    /// <summary>
    /// Hides the loading screen shown in TutorialResult, then unloads all BGM files and calls
    /// UnLoadSEGroup with Game, GameClear and GameOver once the next scene has loaded.
    /// </summary>
    private void TutorialResultLast()
    {
        ScreenManager.HideLoading();
        SoundManager.UnLoadAllBGMFile();
        SoundManager.UnLoadSEGroup("Game", "GameClear", "GameOver");
    }
}
