/*
 * Keeps inactive copies of prefabObject as children and hands them out for playback. The list is
 * created lazily on the first GetEffects or PlayEffect. PlayEffect reuses an idle copy or grows
 * the pool by one, then plays it and schedules OnFinished. The callback stored by
 * SetCallBackAction is passed to every effect played afterwards until it is replaced.
 * CoordinateImages trims idle copies beyond maxCount.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// インゲームのエフェクトのプール（子に prefabObject の複製を持つ）
/// </summary>
public class InGameEffectPool : MonoBehaviour
{
	/// <summary> プールする数 </summary>
	public int maxCount = 3;

	/// <summary> 複製するエフェクトのプレハブ </summary>
	public GameObject prefabObject;

	private List<GameEffectObjectBase> _effectContainer;

	private Action _callBackAction;

	/// <summary>
	/// プールを作り直す
	/// </summary>
	public void Generate()
	{
		// Rebuilding destroys every existing copy first, so calling Generate again also discards
		// effects that are still playing.
		if (_effectContainer != null)
		{
			foreach (GameEffectObjectBase effect in _effectContainer)
			{
				if (effect != null) { Destroy(effect.gameObject); }
			}
		}
		_effectContainer = new List<GameEffectObjectBase>();
		AddEffects();
	}

	/// <summary>
	/// maxCount 個のエフェクトを追加
	/// </summary>
	public void AddEffects()
	{
		for (int i = 0; i < maxCount; i++)
		{
			AddEffect();
		}
	}

	private GameEffectObjectBase AddEffect()
	{
		// AddEffects can run before Generate, so AddEffect creates the list itself if needed.
		if (_effectContainer == null)
		{
			_effectContainer = new List<GameEffectObjectBase>();
		}
		GameObject obj = InGameUtility.InstantiateAddChild(gameObject, prefabObject);
		obj.name = prefabObject.name;
		GameEffectObjectBase effect = obj.GetComponent<GameEffectObjectBase>();
		// If the prefab lacks the component, the copy is destroyed and null is returned.
		// PlayEffect then stops and returns the last effect it played, or null.
		if (effect == null)
		{
			Debug.LogError("InGameEffectPool: no GameEffectObjectBase on " + prefabObject.name);
			Destroy(obj);
			return null;
		}
		effect.OnInitialize();
		// A copy counts as idle only while it is both not playing and inactive, so each new copy
		// starts inactive.
		obj.SetActive(false);
		_effectContainer.Add(effect);
		return effect;
	}

	public InGameEffectPool GetEffects()
	{
		if (_effectContainer == null)
		{
			Generate();
		}
		return this;
	}

	/// <summary>
	/// 次に再生するエフェクトの終了時コールバック
	/// </summary>
	public void SetCallBackAction(Action action)
	{
		_callBackAction = action;
	}

	/// <summary>
	/// 空いているエフェクトを count 個再生し、finishTime 秒後に OnFinished を呼ぶ
	/// </summary>
	public GameEffectObjectBase PlayEffect(Vector3 pos = default(Vector3), float finishTime = 0f, float duration = 1f, float waitTime = 0f, int count = 1)
	{
		GetEffects();
		// Entries destroyed elsewhere are dropped so that Find never touches a dead object.
		_effectContainer.RemoveAll(effect => effect == null);

		GameEffectObjectBase played = null;
		// A count of zero or less still plays one effect.
		for (int i = 0; i < Mathf.Max(1, count); i++)
		{
			GameEffectObjectBase effect = _effectContainer.Find(e => !e.IsPlaying && !e.gameObject.activeSelf);
			if (effect == null)
			{
				effect = AddEffect();
			}
			if (effect == null)
			{
				return played;
			}
			effect.transform.localPosition = pos;
			effect.SetDuration(duration);
			effect.SetWaitTime(waitTime);
			effect.SetCallBackAction(_callBackAction);
			effect.OnPlay();
			// With a finishTime of 0 or less, the coroutine never yields, so OnFinished runs
			// during this call.
			StartCoroutine(Finish(effect, finishTime));
			played = effect;
		}
		return played;
	}

	private IEnumerator Finish(GameEffectObjectBase effect, float finishTime)
	{
		if (finishTime > 0f)
		{
			yield return new WaitForSeconds(finishTime);
		}
		if (effect != null)
		{
			effect.OnFinished();
		}
	}

	/// <summary>
	/// 増えたエフェクトを maxCount 個に戻す
	/// </summary>
	public void CoordinateImages()
	{
		if (_effectContainer == null)
		{
			return;
		}
		_effectContainer.RemoveAll(effect => effect == null);
		// Walking from the end keeps RemoveAt from shifting entries not yet visited. With maxCount
		// 3 and five copies where index 4 is playing, only index 3 is removed.
		for (int i = _effectContainer.Count - 1; i >= maxCount; i--)
		{
			if (_effectContainer[i].IsPlaying)
			{
				continue;
			}
			Destroy(_effectContainer[i].gameObject);
			_effectContainer.RemoveAt(i);
		}
	}
}
