/*
 * Runs asset bundle downloads one at a time from a FIFO queue, in one coroutine on a lazily
 * created GameObject that persists across scenes. An asset already downloaded reports success
 * without a request. Any other asset is fetched from the app server, cut to its byte range when
 * needed, MD5-checked, saved to the cache and flagged in AssetDataBaseManager, and then the
 * request's callback receives the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルのダウンロードを順番に行う
/// </summary>
public class AssetDownloadManager : MonoBehaviour
{
	private static AssetDownloadManager _instance;

	private Queue<KeyValuePair<string, Action<bool>>> _requests = new Queue<KeyValuePair<string, Action<bool>>>();
	private bool _running;
	private WWW _www;

	public static AssetDownloadManager Instance
	{
		get
		{
			// The host object is created on first access and kept across scene loads.
			if (_instance == null)
			{
				GameObject obj = new GameObject("AssetDownloadManager");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<AssetDownloadManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// ダウンロード中のアセットの進捗 (0～1)
	/// </summary>
	public float Progress
	{
		get
		{
			return _www == null ? 0f : _www.progress;
		}
	}

	/// <summary>
	/// ダウンロードを予約する
	/// </summary>
	public void RequestDownload(string assetName, Action<bool> onEnd)
	{
		_requests.Enqueue(new KeyValuePair<string, Action<bool>>(assetName, onEnd));
		// StartCoroutine runs DownloadLoop up to its first yield at once, setting _running, so
		// requests added meanwhile join the loop that is already running.
		if (!_running)
		{
			StartCoroutine(DownloadLoop());
		}
	}

	public void RequestDownloadList(List<string> assetNames)
	{
		foreach (string assetName in assetNames)
		{
			RequestDownload(assetName, null);
		}
	}

	private IEnumerator DownloadLoop()
	{
		_running = true;
		while (_requests.Count > 0)
		{
			var request = _requests.Dequeue();
			bool success = AssetDataBaseManager.Instance.IsDownloaded(request.Key);
			if (!success)
			{
				// The lambda writes Download's result back into success before the callback below
				// runs.
				yield return StartCoroutine(Download(request.Key, result => success = result));
			}
			if (request.Value != null)
			{
				request.Value(success);
			}
		}
		_running = false;
	}

	/// <summary>
	/// サーバーから取得し、チェックサムを確かめて保存する
	/// </summary>
	private IEnumerator Download(string assetName, Action<bool> onEnd)
	{
		AssetObjectInfo info = AssetDataBaseManager.Instance.GetAssetInfo(assetName);
		if (info == null)
		{
			Debug.LogError("AssetDownloadManager: unknown asset " + assetName);
			onEnd(false);
			yield break;
		}

		_www = new WWW(GameDefine.APP_SERVER_DOMAIN + "asset/" + info.path);
		yield return _www;

		byte[] data = _www.bytes;
		bool success = string.IsNullOrEmpty(_www.error);
		// When the response holds more than this asset, the range is cut out; start 100 and length
		// 50 in a 400-byte response copy bytes 100 to 149.
		if (success && info.length > 0 && info.start + info.length <= data.Length && info.length != data.Length)
		{
			data = new byte[info.length];
			Array.Copy(_www.bytes, info.start, data, 0, info.length);
		}
		// An empty checksum skips the check; otherwise the MD5Hex text of the final bytes must
		// match it.
		if (success && !string.IsNullOrEmpty(info.checksum) && MD5Crypt.MD5Hex(data) != info.checksum)
		{
			Debug.LogError("AssetDownloadManager: checksum error " + assetName);
			success = false;
		}
		if (success)
		{
			AssetBundleUtil.SaveAssetBundle(assetName, data);
			AssetDataBaseManager.Instance.SetDownloaded(assetName);
		}
		else
		{
			Debug.LogError("AssetDownloadManager: download failed " + assetName + " " + _www.error);
		}
		// _www is cleared before the callback, so Progress reads 0 between downloads.
		_www = null;
		onEnd(success);
	}
}
