/*
 * Downloads a batch of bundles through AssetDownloadManager, skipping names that are not in the
 * asset database or are already downloaded. TotalCount and Success are set before onReady runs,
 * and complete fires once for each finished asset. Done becomes true after every queued callback
 * has reported, and Success stays true only if all of them succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 複数のアセットバンドルのダウンロードをまとめて行う
/// </summary>
public class AssetDownloadObject
{
	private List<string> _names;

	/// <summary>1件終わるごとに呼ばれる (成否)</summary>
	public Action<bool> complete;

	/// <summary>ダウンロードが必要な件数</summary>
	public int TotalCount { get; private set; }

	public bool Done { get; private set; }

	public bool Success { get; private set; }

	public AssetDownloadObject(List<string> names)
	{
		_names = names;
	}

	/// <summary>
	/// ダウンロード開始 (件数が決まったら onReady を呼ぶ)
	/// </summary>
	public void StartDownloadAssetBundle(MonoBehaviour owner, Action onReady = null)
	{
		owner.StartCoroutine(Download(onReady));
	}

	private IEnumerator Download(Action onReady)
	{
		List<string> targets = _names.FindAll(name => AssetDataBaseManager.Instance.IsAssetExist(name) && !AssetDataBaseManager.Instance.IsDownloaded(name));
		TotalCount = targets.Count;
		Success = true;
		if (onReady != null)
		{
			onReady();
		}

		int rest = targets.Count;
		foreach (string name in targets)
		{
			AssetDownloadManager.Instance.RequestDownload(name, success =>
			{
				Success &= success;
				rest--;
				if (complete != null)
				{
					complete(success);
				}
			});
		}
		// The loop polls each frame until the callbacks count rest down to zero. An empty target
		// list sets Done without yielding.
		while (rest > 0)
		{
			yield return null;
		}
		Done = true;
	}
}
