/*
 * Runs the step handlers of a normal, non-boss battle: layout, the enemy-turn check and the
 * end-of-attack check. Each handler ends by choosing the next state through
 * GameCommonStatus.SetSequenceState. Layout starts two timelines that are not ordered against each
 * other: a delayed battle-count motion that then shows the enemies, and a camera move whose
 * callback starts the player turn. When no enemies remain, the parameter check clears the units
 * and goes to RESULT or NEXT_BATTLE. It then scales rewardParfectMoney by the battle grade and
 * passes it on. The IsEnemyEscape flag, set in the enemy-turn check, lengthens the clear-up delay.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameSequenceNormal : GameSequenceCommon
{
    /// <summary>
    /// レイアウト。各ハンドラを初期化後、プレイヤーターンに移行。
    /// </summary>
    protected override void SeparateLayout()
    {
        Debug.Log(InGameLogUtility.GameSequence("2. Normal SeparateLayout"));

        // A continued game skips every intro animation and branches straight to the restored
        // state.
        if (GameCommonStatus.IsContinue)
        {
            SequenceBranch();
            return;
        }

        // When isPrincessFukidashi is set, the count motion starts after 2 × default_move_delay
        // instead of 1 ×.
        delay_ratio = 1f;
        if (isPrincessFukidashi)
        {
            delay_ratio = 2f;
        }


        Delayed.Execute(() => {
            //バトルカウント演出
            GameNGUIManager.CallBattleCountMotion(
                    GameInGameDataManager.GetTempQuestStatus().GetNormalBattleSerialNo() + 1,
                    GameInGameDataManager.GetTempQuestStatus().GetNormalBattleMax(), () =>
                    {
                        GetBGContainer().StopBgScroll();

                        //初期モーション
                        Delayed.Execute(() =>
                        {
                            GameCommonAnimation.PlayerIdleAnimation(
                               "idle");
                            GameCommonAnimation.AnnaAnimation(
                                        "idle");
                        }, 0.1f);


                        //敵出現処理
                        GetBattleObjectController().ObjectDisplay();
                    });
        } , default_move_delay * delay_ratio);

        //初期アニメ系
        GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
        // PLAYER_TURN is set only when this camera move finishes, so the timing depends on
        // default_duration and move_layout_delay, not on the count motion above.
        GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.LAYOUT,
            default_duration, move_layout_delay, () =>{
            GameCommonStatus.SetSequenceState(
                GameCommonStatus.GameSequenceState.PLAYER_TURN);
        });
    }

    /// <summary>
    /// 敵ターンイベントの再生チェック。敵のスキルを待っていたらそれを開始し、無ければ処理をスキップして次へ
    /// </summary>
    protected override void SeparateEnemyTurn()
    {
        //まだ生きている敵が居る場合
        if (GetBattleObjectController().EnemyZeroCheck() == false)
        {
            // Enemies are still alive, so control goes back to the player without any enemy
            // action.
            GameCommonStatus.SetSequenceState(
                GameCommonStatus.GameSequenceState.PLAYER_TURN);
        }
        else
        {
            // No enemies are left during the enemy turn, so they are marked as escaped and the end
            // check runs.
            GameCommonStatus.IsEnemyEscape = true;
            GameCommonStatus.SetSequenceState(
                GameCommonStatus.GameSequenceState.PARAMETER_CHECK);
        }
    }

    /// <summary>
    /// 終了確認。敵が全滅だったらリザルトへ。まだだったら別れて敵ターンへ。
    /// </summary>
    protected override void SeparateParameterCheck()
    {
        Debug.Log(InGameLogUtility.GameSequence("5. Normal SeparateParameterCheck"));

        //敵が全滅した場合
        if (GetBattleObjectController().EnemyZeroCheck())
        {
            //プレイヤーコライダーの制御
            GameInGameDataManager.PlayerColliderOff();

            //フィールド全滅
            float delay = 0;
            // An escape waits 1 second before the units are destroyed, and NEXT_BATTLE is then
            // delayed by 1 × 1.1 = 1.1 seconds. Without an escape, both delays are 0.
            if (GameCommonStatus.IsEnemyEscape)
                delay = 1f;

            Delayed.Execute(() => {
                GameCommonReference.QuestUnitManager.AllDestroy();
            } , delay);

            //ステージクリアした場合
            if (GameInGameDataManager.IsLastField())
            {
                //リザルトへ
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.RESULT);

                // The weather effect is reset 2 seconds after the RESULT state is set.
                Delayed.Execute(() =>
                {
                    GetBGContainer().PlayWeatherEffect(
                        GameDefine.EncountEffectLevel.NONE
                        , 3);
                }, 2);
            }
            else
            {
                //次へ
                GameCommonStatus.SetSequenceState(
                    GameCommonStatus.GameSequenceState.NEXT_BATTLE
                    , delay * 1.1f);
            }

            // This overwrites the field itself. PERFECT keeps the full amount and GREAT halves it
            // with rounding (150 becomes 75). NONE, GOOD and any other grade set it to 0.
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
            // The scaled reward and the grade are stored on both clear paths, the final field as
            // well as the non-final ones.
            DataManager.QuestSetRewardNextBattle(rewardParfectMoney ,
                GameCommonStatus.BattleResultState);
        }
        else
        {
            //敵ターンへ
            GameCommonStatus.SetSequenceState(
                GameCommonStatus.GameSequenceState.ENEMY_TURN);

            //ダメージモーション→Idle
            Delayed.Execute(() =>
            {
                // When enemies survive, the player is set to idle_play 0.2 seconds after
                // ENEMY_TURN is set.
                GameCommonAnimation.PlayerIdleAnimation(
                   "idle_play");
                GameCommonAnimation.AnnaAnimation(
                            "idle");
            }, 0.2f);
        }
    }
}
