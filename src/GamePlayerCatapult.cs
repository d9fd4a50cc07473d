/*
 * While the player is held down during the player turn, Update redraws the aim line every frame
 * from the player position along the pull direction; the other methods forward to that line.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤーを撃ち出す台。引っ張り中は予測線を更新する
/// </summary>
public class GamePlayerCatapult : MonoBehaviour
{
	public GameTargetLine targetLine;

	/// <summary>引っ張れる距離を台の大きさにする</summary>
	private void Start()
	{
		GameCommonReference.PlayerController.SetMaxDistance(InGameDefine.pullMaxDistance);
	}

	private void Update()
	{
		if (!GameCommonStatus.IsPlayerTapDown || GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_TURN)
		{
			return;
		}
		Vector3 difference = GameCommonReference.PlayerController.GetPlayerDifference();
		// No pull offset means no direction to aim along, and normalising zero would give zero.
		if (difference == Vector3.zero)
		{
			return;
		}
		targetLine.UpdateLine(GameCommonReference.PlayerTransform.position, difference.normalized);
	}

	public Queue<GameTargetLine.ReflectTarget> GetReflection()
	{
		return targetLine.GetReflection();
	}

	public void ResetTargetLine()
	{
		targetLine.ResetLine();
	}

	/// <summary>前回の予測線を残すか（デバッグ画面）</summary>
	public void OnToggledPreviousTargetLine(bool isChecked)
	{
		targetLine.IsKeepPrevious = isChecked;
	}
}
