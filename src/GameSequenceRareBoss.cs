/*
 * Runs the layout step of a rare boss fight. It marks the mode as RARE_BOSS and, on a continued
 * game, shows the battle info, places the boss and branches at once. Otherwise it saves the
 * in-game state and then chains nested callbacks: the camera moves to BOSS_INTRO, the rare boss
 * motion plays, the boss is placed, the camera moves to LAYOUT, and finally the objects are
 * displayed and the player turn starts. Each step starts only from the completion callback of the
 * step before it.
 */
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// レアボス戦専用。ボスを脅かす演出をする以外はボス戦と同様。
/// </summary>
public class GameSequenceRareBoss : GameSequenceBoss
{
    /// <summary>
    /// レイアウト。レアボス専用開始演出
    /// </summary>
    protected override void SeparateLayout()
    {
        Debug.Log("2. Boss SeparateLayout");
        // The mode is set before the continue check, so both paths run as RARE_BOSS.
        GameCommonStatus.ModeState = GameCommonStatus.GameModeState.RARE_BOSS;
        if (GameCommonStatus.IsContinue)
        {
            // The continue path shows the plain battle info and places the boss here, because the
            // intro callback that would place it is skipped.
            GameNGUIManager.GetHeaderPanel().GetBattleStateInfo().Show();
            GetBattleObjectController().BossOnStage();
            SequenceBranch();
            return;
        }

        // ボス戦に入る瞬間の状態を保持しておく
        GameInGameDataManager.InGameSave();

        // The whole intro starts 0.3 seconds after the state has been saved.
        Delayed.Execute(() => {
            //Camera_Start_LayoutMove
            GetCameraContainer().SetEaseType(EaseType.EaseOutQuart);
            GetCameraContainer().CameraMove(
                GameCameraContainer.CameraMode.BOSS_INTRO, 1.2f, 0.5f, () =>
                {
                    //LayoutMotion
                    GameNGUIManager.CallRareBossMotion(() =>
                    {
                        //キャラバトルオブジェクト配置
                        //（リザルトやコンティニュー時復活する場合、ここではしない。GameSequence側で対応）
                        GetBattleObjectController().BossOnStage();

                        GetBGContainer().StopBgScroll();

                        //初期モーション
                        Delayed.Execute(() =>
                        {
                            GameCommonAnimation.PlayerIdleAnimation(
                               "idle");
                            GameCommonAnimation.AnnaAnimation(
                                        "idle");
                        }, 0.5f);

                        //初期アニメ系
                        GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
                        // Arguments follow the layout call in the normal sequence: a 0.7-second
                        // move after a 2.5-second delay.
                        GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.LAYOUT,
                            0.7f, 2.5f, () =>
                            {
                                GetBattleObjectController().ObjectDisplay();

                                GameCommonStatus.SetSequenceState(
                                    GameCommonStatus.GameSequenceState.PLAYER_TURN);

                                // The rare boss header info appears default_move_delay seconds
                                // after the player turn has been set.
                                Delayed.Execute(
                                    GameNGUIManager.GetHeaderPanel()
                                        .GetBattleStateInfo().ShowRareBoss,
                                    default_move_delay);
                            });
                    });
                }
            );
        }, 0.3f);
    }
}
