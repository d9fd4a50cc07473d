/*
 * Serializable list entry pairing a CameraMode with the local position and Euler angles the camera
 * tweens to.
 */
using System;
using UnityEngine;

/// <summary>
/// カメラモード毎のカメラの位置と向き
/// </summary>
[Serializable]
public class GameCameraPositionData
{
	public GameCameraContainer.CameraMode mode;
	public Vector3 position;
	public Vector3 eulerAngles;
}
