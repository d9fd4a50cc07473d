/*
 * Opens the league ranking window as a CommonWindowBase from a prefab and stores the ranking and
 * rival lists set by the factory method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeagueRankingWindow : CommonWindowBase
{
	public Action onEnd;

	public bool IsMoveRank { get; set; }
	public int MoveRankData { get; set; }

	public List<LeagueRivalDto> RankingList{ get; private set; }
	public List<GuestHimeStatus> RivalList{ get; private set; }

	protected override Vector4 WindowSize
	{
		get
		{
			return new Vector4(0, 0, 640, 800);
		}
	}

	protected override void OnStart()
	{
		windowSprite.enabled = false;

		var resource = (GameObject)Instantiate(Resources.Load("Shared/Prefabs/League/LeagueRankingWindow"));
		GameUtility.InitializeLocalTransform(_mainObject, resource);

		// The collider on the window sprite, offset one unit on z, lets UIButtonMessage catch taps
		// on the window; each tap sends OnWindowTouch to the prefab instance.
		var collider = windowSprite.gameObject.AddComponent<BoxCollider>();
		collider.center = new Vector3(0, 0, -1);

		var button = windowSprite.gameObject.AddComponent<UIButtonMessage>();
		button.target = resource;
		button.functionName = "OnWindowTouch";

		// When the close sequence ends, onEnd runs before the object is destroyed, so callers can
		// react while the window still exists.
		closeEnd = () =>
			{
				if (onEnd != null)
				{
					onEnd();
				}
				Destroy(gameObject);
			};
	}

	private void Update()
	{
	}

	public static LeagueRankingWindow CreateLeaguerankingWindow(GameObject parent, List<LeagueRivalDto> rankingList, List<GuestHimeStatus> rivalList)
	{
		var window = CommonWindowBase.Create<LeagueRankingWindow>(parent);
		// Both lists are assigned right after Create and are not read in OnStart.
		window.RankingList = rankingList;
		window.RivalList = rivalList;

		return window;
	}
}
