/*
 * Makes a background wall react during the player's slash phase, playing a hit sound and showing
 * an obstacle effect where the player touches it. Its move handlers push the wall from its
 * starting position along z and snap "WallNear" walls back.
 */
using UnityEngine;
using Holoville.HOTween;

public class GameBGWall : MonoBehaviour
{
	private const float NEAR_WALL_MOVE_Z = -9.0f;

	private Vector3 defaultPosition;
	private Tweener tw;

	private void Start()
	{
		defaultPosition = transform.position;
	}

	/// <summary>
	/// OnCollisionEnter
	/// </summary>
	/// <param name="collision"></param>
	private void OnCollisionEnter(Collision collision)
	{
		if (GameCommonStatus.SequenceState != GameCommonStatus.GameSequenceState.PLAYER_SLASH)
		{
			return;
		}

		// The sound plays for any collision during the slash, before the slip and tag checks.
		SoundManager.PlaySE("Game", "obstacle_wall", 8, 1f, false);

		if (GameCommonStatus.IsPlayerSlip)
		{
			return;
		}

		if (collision.gameObject.tag != "Player")
		{
			return;
		}

		Vector3 pos = collision.transform.position;
		GameCommonAnimation.GetEffectPool("FxHit_Obstacle", GameCommonReference.FxObstaclePath).PlayEffect(pos);
	}

	private void OnMove(float duration)
	{
		Vector3 pos = defaultPosition;

		// Subtracting -9 moves +9 on z; e.g. a default z of 3 becomes 12.
		pos.z -= NEAR_WALL_MOVE_Z;
		float delay = 0.2f;
		tw = HOTween.To(transform, duration, new TweenParms()
		.Prop("position", pos)
		.Delay(delay)
		.Ease(EaseType.EaseOutSine));
	}

	private void OnMoveDefault()
	{
		if (!CompareTag("WallNear"))
		{
			return;
		}

		if (tw != null)
		{
			// Killing the tween stops it from overwriting the restored position.
			tw.Kill();
		}

		transform.position = defaultPosition;
	}
}
