/*
 * Runs the opening of a mid-boss battle. Unless the game is a continue, it waits, plays the
 * mid-boss motion, moves the camera to the layout view and shows the battle objects, and only
 * after that hands control to the player turn. The enemy-turn override and the parameter-check
 * override both defer to GameSequenceNormal, and the parameter check logs a line first.
 * LeagueMessage is a plain value holder that pairs a line number, a message and a hime id.
 */
using UnityEngine;
using Holoville.HOTween;

public struct LeagueMessage
{
    public int line;
    public string message;
    public int himeId;

    public LeagueMessage(int l, string m, int h)
    {
        line = l;
        message = m;
        himeId = h;
    }
}

/// <summary>
/// 中ボス戦専用。通常戦闘とイベント戦の遷移を管理する。
/// </summary>
public class GameSequenceMidBoss : GameSequenceNormal
{
    /// <summary>
    /// レイアウト。中ボス戦専用開始演出
    /// </summary>
    protected override void SeparateLayout()
    {
        Debug.Log("2. MidBoss SeparateLayout");
        // A continued game skips all of the opening staging and goes straight to SequenceBranch.
        // The return keeps the delayed staging below from also running.
        if (GameCommonStatus.IsContinue)
        {
            SequenceBranch();
            return;
        }
        //Camera_Start_LayoutMove
        Delayed.Execute(() => {
            GameNGUIManager.CallMidBossMotion(() => {
                // Zeroing the delay makes the camera start moving as soon as the mid-boss motion
                // ends.
                move_layout_delay = 0f;
                GetCameraContainer().SetEaseType(EaseType.EaseInOutQuart);
                GetCameraContainer().CameraMove(GameCameraContainer.CameraMode.LAYOUT, default_duration, move_layout_delay, () => {

                    float d = GetBattleObjectController().ObjectDisplay();
                    // ObjectDisplay returns a duration. When it is positive, the switch to
                    // PLAYER_TURN waits that long so the objects can finish appearing. When it is
                    // zero or less, the switch happens at once.
                    if (d > 0f)
                    {
                        Delayed.Execute(() => {
                            GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
                        } , d);
                    }
                    else
                    {
                        GameCommonStatus.SetSequenceState(GameCommonStatus.GameSequenceState.PLAYER_TURN);
                    }

                    GetBGContainer().StopBgScroll();
                    Delayed.Execute(() => {
                        GameCommonAnimation.PlayerIdleAnimation("idle");
                        GameCommonAnimation.AnnaAnimation("idle");
                    } , 0.1f);
                } );
            } );
        } , 0.5f);
    }

    /// <summary>
    /// 敵ターンイベントの再生チェック。敵のスキルを待っていたらそれを開始し、無ければ処理をスキップして次へ
    /// </summary>
    protected override void SeparateEnemyTurn()
    {
        base.SeparateEnemyTurn();
    }

    /// <summary>
    /// 終了確認。敵が全滅だったらリザルトへ。まだだったら別れて敵ターンへ。
    /// </summary>
    protected override void SeparateParameterCheck()
    {
        Debug.Log("5. MidBoss SeparateParameterCheck");
        base.SeparateParameterCheck();
    }
}
