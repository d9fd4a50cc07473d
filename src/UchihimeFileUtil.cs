using UnityEngine;

/// <summary>
/// アプリの外に置くファイルの場所
/// </summary>
public static class UchihimeFileUtil
{
	/// <summary>
	/// 端末のユーザー領域
	/// </summary>
	public static string ExternalUserDirectory
	{
		get { return Application.persistentDataPath; }
	}
}
