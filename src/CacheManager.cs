/*
 * Keeps results in one shared in-memory table keyed by CacheKey, each entry stamped with an expiry
 * time. Add replaces any earlier entry for the same key. Get returns null for both a missing and
 * an expired entry, and it removes the expired one. Remove and RemoveAll discard entries early.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 通信結果などを一定時間保持するキャッシュ
/// </summary>
public class CacheManager
{
	/// <summary>
	/// キャッシュの種類
	/// </summary>
	public enum CacheKey
	{
		APPROOT,
		FRIENDS,
		GUEST,
		POST,
		OVERGUESTLV,
	}

	private class CacheData
	{
		public object value;
		public float limitTime;
	}

	private static CacheManager _instance = new CacheManager();

	private Dictionary<CacheKey, CacheData> _cache = new Dictionary<CacheKey, CacheData>();

	public static CacheManager Instance
	{
		get
		{
			return _instance;
		}
	}

	/// <summary>
	/// 保持秒数を指定して追加
	/// </summary>
	public void Add(CacheKey key, object value, int seconds)
	{
		// Expiry is measured on realtimeSinceStartup, so pausing or time scale does not stretch
		// it; e.g. 60 seconds added at 100.0 stays valid through 160.0.
		_cache[key] = new CacheData() { value = value, limitTime = Time.realtimeSinceStartup + seconds };
	}

	/// <summary>
	/// 取得 (期限切れなら null)
	/// </summary>
	public object Get(CacheKey key)
	{
		CacheData data;
		if (!_cache.TryGetValue(key, out data))
		{
			return null;
		}
		// The test is strictly greater, so the value is still returned at exactly limitTime.
		if (Time.realtimeSinceStartup > data.limitTime)
		{
			_cache.Remove(key);
			return null;
		}
		return data.value;
	}

	public void Remove(CacheKey key)
	{
		_cache.Remove(key);
	}

	public void RemoveAll()
	{
		_cache.Clear();
	}
}
