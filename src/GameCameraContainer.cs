/*
 * Moves the quest camera rig between preset poses keyed by CameraMode, tweening local position and
 * rotation with HOTween. CameraMove records the mode and looks up the pose in the serialized list.
 * When a mode has no entry, it falls back to the current transform, so the tween holds still for
 * its duration. The ease set by SetEaseType applies to every later move until it is changed.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// インゲームのカメラ（モード毎の位置へ移動する）
/// </summary>
public class GameCameraContainer : MonoBehaviour
{
	public enum CameraMode
	{
		LAYOUT,
		PLAYER_TURN,
		PLAYER_SLASH,
		ENEMY_TURN,
		BOSS_INTRO,
		BOSS_DAMAGE,
		BOSS_DAMAGE_LAST,
		SKILL_ZOOM,
		STAGE_CLEAR,
		STAGE_REWARD_ZOOM,
	}

	[SerializeField]
	private Camera _questCamera;
	/// <summary>モード毎の位置（初期値: 布陣はフィールドの真上26の高さから見下ろす）</summary>
	[SerializeField]
	private List<GameCameraPositionData> _positionDataList = new List<GameCameraPositionData>
	{
		new GameCameraPositionData { mode = CameraMode.LAYOUT, position = new Vector3(0f, 26f, 3f), eulerAngles = new Vector3(90f, 0f, 0f) },
	};

	/// <summary>
	/// Default ease, used until SetEaseType replaces it.
	/// </summary>
	private EaseType _easeType = EaseType.EaseInOutQuart;
	/// <summary>
	/// Last requested mode, set when a move starts rather than when it finishes.
	/// </summary>
	private CameraMode _mode;

	public void Init()
	{
		// A zero duration makes the camera jump straight to the layout pose.
		CameraMove(CameraMode.LAYOUT, 0f);
	}

	public Camera GetQuestCamera()
	{
		return _questCamera;
	}

	/// <summary>次のCameraMoveのイージング</summary>
	public void SetEaseType(EaseType easeType)
	{
		_easeType = easeType;
	}

	/// <summary>プレイヤーを引っ張る時のカメラに戻す</summary>
	public void SetPlayerTapCamera()
	{
		// Skips the move when PLAYER_TURN was already requested, so the tween is not restarted.
		if (_mode != CameraMode.PLAYER_TURN)
		{
			CameraMove(CameraMode.PLAYER_TURN, 0.2f);
		}
	}

	/// <summary>modeの位置へdelay秒後からduration秒で移動し、終わったらonCompleteを呼ぶ</summary>
	public void CameraMove(CameraMode mode, float duration, float delay = 0f, Action onComplete = null)
	{
		_mode = mode;
		// Find returns the first entry for the mode, so a duplicate mode entry later in the list
		// is ignored.
		GameCameraPositionData data = _positionDataList.Find(d => d.mode == mode);
		Vector3 position = data != null ? data.position : transform.localPosition;
		Vector3 eulerAngles = data != null ? data.eulerAngles : transform.localEulerAngles;
		HOTween.To(transform, duration, new TweenParms()
			.Prop("localPosition", position)
			.Prop("localEulerAngles", eulerAngles)
			.Ease(_easeType)
			.Delay(delay)
			.OnComplete(() =>
			{
				// The wrapper lets callers omit onComplete without a null call.
				if (onComplete != null)
				{
					onComplete();
				}
			}));
	}
}
