/*
 * Passes room setup and teardown to its hime image and wallpaper: SetRoom shows both, and
 * RoomDisableStart and RoomDisableComplete remove them in two stages.
 */
using UnityEngine;

public class RoomHimeGroup : MonoBehaviour
{
	[SerializeField]
	private RoomHime _roomHime;

	[SerializeField]
	private RoomWallpaper _roomWallpaper;

	// Use this for initialization
	private void Start ()
	{
	}

	public void SetRoom(HimeWork w)
	{
		_roomHime.SetHimeImage(w);
		_roomWallpaper.ShowWallpaper();
	}

	public void RoomDisableStart()
	{
		_roomHime.RemoveHimeImageStart();
	}

	public void RoomDisableComplete()
	{
		_roomHime.RemoveHimeImage();
		_roomWallpaper.HideWallpaper();
	}
}
