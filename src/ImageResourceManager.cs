/*
 * Downloads master-data PNG images into DOWNLOAD_IMAGE_PATH and loads them as cached textures
 * through one static instance. PrepareDownloadImages fills requestImageURLDict with the files
 * missing on disk. The caller then runs DownloadImageCoroutine for each entry, and LoadImage later
 * reads a saved file and caches the texture by image id. Both sides build names as "<id>.png", so
 * the download name and the load path must stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// マスターの画像 (PNG) のダウンロードと読み込み
/// </summary>
public class ImageResourceManager
{
	private static ImageResourceManager _instance = new ImageResourceManager();

	private Dictionary<int, Texture2D> _textures = new Dictionary<int, Texture2D>();

	/// <summary>ダウンロードする画像 (ファイル名 → URL)</summary>
	public Dictionary<string, string> requestImageURLDict { get; private set; }

	public static ImageResourceManager Instance
	{
		get
		{
			return _instance;
		}
	}

	private ImageResourceManager()
	{
		requestImageURLDict = new Dictionary<string, string>();
	}

	private static string GetFileName(int imageId)
	{
		return imageId + ".png";
	}

	private static string GetFilePath(string fileName)
	{
		return Path.Combine(GameDefine.DOWNLOAD_IMAGE_PATH, fileName);
	}

	/// <summary>
	/// 端末に無い画像をダウンロード対象にする
	/// </summary>
	/// <returns>ダウンロードする件数</returns>
	public int PrepareDownloadImages(List<int> imageIds)
	{
		// Clearing first makes the count reflect only this call's ids; duplicate ids collapse into
		// one dictionary entry.
		requestImageURLDict.Clear();
		foreach (int imageId in imageIds)
		{
			string fileName = GetFileName(imageId);
			if (!File.Exists(GetFilePath(fileName)))
			{
				requestImageURLDict[fileName] = GameDefine.APP_SERVER_DOMAIN + "image/" + fileName;
			}
		}
		return requestImageURLDict.Count;
	}

	/// <summary>
	/// マスターの画像で端末に無いものがあるか
	/// </summary>
	public bool NeedImageDownload()
	{
		// A null master-data object or a null image list means no download is needed.
		List<DownloadImageDto> images = DataManager.GetMasterData() == null ? null : DataManager.GetMasterData().image;
		return images != null && images.Exists(image => !File.Exists(GetFilePath(GetFileName(image.imageId))));
	}

	/// <summary>
	/// 1枚ダウンロードして保存する
	/// </summary>
	public IEnumerator DownloadImageCoroutine(string url, string fileName, Action onSuccess, Action onFailed, Action onSaveFailed)
	{
		WWW www = new WWW(url);
		yield return www;

		// A network error calls only onFailed, and a write error calls only onSaveFailed, so one
		// callback runs per download.
		if (!string.IsNullOrEmpty(www.error))
		{
			onFailed();
			yield break;
		}
		try
		{
			Directory.CreateDirectory(GameDefine.DOWNLOAD_IMAGE_PATH);
			File.WriteAllBytes(GetFilePath(fileName), www.bytes);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			onSaveFailed();
			yield break;
		}
		onSuccess();
	}

	/// <summary>
	/// 保存済みの画像を読み込む (無ければ null)
	/// </summary>
	public Texture2D LoadImage(int imageId)
	{
		Texture2D tex;
		// A cached texture that Unity has destroyed compares equal to null, so it is reloaded from
		// disk instead of being returned.
		if (_textures.TryGetValue(imageId, out tex) && tex != null)
		{
			return tex;
		}
		string path = GetFilePath(GetFileName(imageId));
		if (!File.Exists(path))
		{
			return null;
		}
		// The 2×2 size is only a starting value, and LoadImage resizes the texture to the PNG's
		// own dimensions.
		tex = new Texture2D(2, 2);
		tex.LoadImage(File.ReadAllBytes(path));
		_textures[imageId] = tex;
		return tex;
	}
}
