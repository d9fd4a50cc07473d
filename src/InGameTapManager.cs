/*
 * Routes tap events to registered objects. Only the object that took the last accepted tap-down
 * receives OnTap and OnTapUp. An object counts as tappable only while its registered owner exists
 * and is enabled, so unregistered objects are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// インゲームのタップを登録されたオブジェクトへ振り分ける
/// (押した対象だけが離すまでタップを受け取る)
/// </summary>
public static class InGameTapManager
{
	private static readonly Dictionary<ITapableObject, MonoBehaviour> _tapables = new Dictionary<ITapableObject, MonoBehaviour>();
	private static ITapableObject _holder;

	public static void Register(ITapableObject tapable, MonoBehaviour owner)
	{
		_tapables[tapable] = owner;
	}

	public static void OnTapDown(ITapableObject tapable)
	{
		if (!IsTapable(tapable))
		{
			return;
		}
		_holder = tapable;
		tapable.OnTapDown();
	}

	public static void OnTap(ITapableObject tapable)
	{
		if (_holder == tapable && IsTapable(tapable))
		{
			tapable.OnTap();
		}
	}

	public static void OnTapUp(ITapableObject tapable)
	{
		if (_holder != tapable)
		{
			return;
		}
		// The holder is released even when its owner has since been disabled, so a later tap-down
		// can claim input.
		_holder = null;
		if (IsTapable(tapable))
		{
			tapable.OnTapUp();
		}
	}

	private static bool IsTapable(ITapableObject tapable)
	{
		MonoBehaviour owner;
		return _tapables.TryGetValue(tapable, out owner) && owner != null && owner.enabled;
	}
}
