using System.IO;
using UnityEngine;

/// <summary>
/// ダウンロードしたアセットバンドルの保存場所
/// </summary>
public static class AssetBundleUtil
{
	/// <summary>アセットバンドルファイルの拡張子</summary>
	public const string EXTENSION = ".unity3d";

	/// <summary>
	/// 保存先フォルダを用意する
	/// </summary>
	public static void Initialize()
	{
		Directory.CreateDirectory(GetCachePath() + "/Assets/");
	}

	/// <summary>
	/// キャッシュの置き場所
	/// </summary>
	public static string GetCachePath()
	{
		return Application.temporaryCachePath;
	}

	/// <summary>
	/// アセットバンドルのファイルパス
	/// </summary>
	public static string GetFilePath(string assetName)
	{
		// For example, "abc" becomes <cache>/Assets/abc.unity3d.
		return GetCachePath() + "/Assets/" + assetName + EXTENSION;
	}

	/// <summary>
	/// WWW で読むための file:// 付きのパス
	/// </summary>
	public static string GetFileProtocolName(string assetName)
	{
		return "file://" + GetFilePath(assetName);
	}

	public static void SaveAssetBundle(string assetName, byte[] data)
	{
		Initialize();
		// WriteAllBytes replaces any existing file of the same name.
		File.WriteAllBytes(GetFilePath(assetName), data);
	}

	public static void DeleteAssetBundle(string assetName)
	{
		// Deleting an asset whose file is missing does nothing.
		if (File.Exists(GetFilePath(assetName)))
		{
			File.Delete(GetFilePath(assetName));
		}
	}
}
