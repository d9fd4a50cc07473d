/*
 * Stores and reads string values keyed by account through static methods of a Java class, reached
 * with Unity's AndroidJavaClass bridge. The short overloads fill in the class's constant group and
 * service names and call the full overloads. The full overloads hand the account, value and
 * optional key to private wrappers, and each wrapper makes one static Java call. Two directory
 * paths are built from Application.persistentDataPath and cached. Private helpers read and write
 * text files, creating the parent directory before a write.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public class Keychain
{
	const string _simpleAccessGroupName = "";
	const string _simpleServiceName = "LanrorioNativeCore";

    /// <summary>
    /// Fully qualified Java class name used by each wrapper below, which constructs a new
    /// AndroidJavaClass for it on every call.
    /// </summary>
    private const string KEYCHAIN_PACKAGE_NAME = "jp.co.welbelia.gn.plugin.util.Keychain";

    /// <summary>
    /// Both base paths are computed on first request and then cached in these statics for the rest
    /// of the process; null means not yet computed.
    /// </summary>
    private static string TERMINAL_BASE_PATH = null;
    private static string EXTERNAL_BASE_PATH;

    /// <summary>
    /// キーチェーンにアイテムを追加する (シンプル)
    /// </summary>
    /// <param name="account">アカウント(キー)</param>
    /// <param name="valueData">何かのデータ</param>
    /// <param name="cryptKey">なにかの文字列keyを入れる</param>
    /// <returns>キーチェーンの値</returns>
	public static long ItemAdd(string account, string valueData, string cryptKey = null)
	{
		string accessGroupName = _simpleAccessGroupName;
		string serviceName = _simpleServiceName;

		return ItemAdd(accessGroupName, serviceName, account, valueData, cryptKey);
	}

	
    /// <summary>
    /// キーチェーンからアイテムを削除する (シンプル)
    /// </summary>
    /// <param name="account"></param>
    /// <returns>キーチェーンの値</returns>
	public static long ItemDelete(string account)
	{
		return ItemDelete(_simpleAccessGroupName, _simpleServiceName, account);
	}
	
    /// <summary>
    /// キーチェーンからアイテムを取得する (シンプル)
    /// </summary>
    /// <param name="account"></param>
    /// <returns>データ</returns>
	public static string GetItem(string account, string cryptKey = null)
	{
		string accessGroupName = _simpleAccessGroupName;
		string serviceName = _simpleServiceName;
		
		return GetItem(accessGroupName, serviceName, account, cryptKey);
	}
	
    /// <summary>
    /// キーチェーンにアイテムを追加する
    /// </summary>
    /// <param name="accessGroupName">アクセスグループネーム</param>
    /// <param name="serviceName">サービス名</param>
    /// <param name="account">アカウント(キー)</param>
    /// <param name="valueData">何かのデータ</param>
    /// <param name="cryptKey">なにかの文字列keyを入れる</param>
    /// <returns>キーチェーンの値</returns>
	public static long ItemAdd(string accessGroupName, string serviceName, string account, string valueData, string cryptKey = null)
	{
        // The result is the wrapper's fixed 0, not a status reported by the Java call.
        return Keychain_ItemAdd(account, valueData, cryptKey);

    }
	
    /// <summary>
    /// キーチェーンからアイテムを削除する
    /// </summary>
    /// <param name="accessGroupName">アクセスグループネーム</param>
    /// <param name="serviceName">サービス名</param>
    /// <param name="account">アカウント(キー)</param>
    /// <returns>キーチェーンの値</returns>
	public static long ItemDelete(string accessGroupName, string serviceName, string account)
	{
        return Keychain_ItemDelete(account);
    }
	
    /// <summary>
    /// キーチェーンからアイテムを取得する
    /// </summary>
    /// <param name="accessGroupName">アクセスグループネーム</param>
    /// <param name="serviceName">サービス名</param>
    /// <param name="account">アカウント(キー)</param>
    /// <returns>データ</returns>
	public static string GetItem(string accessGroupName, string serviceName, string account, string cryptKey = null)
	{
         return Keychain_GetItem(account, cryptKey);
    }

	public static string GetCFBundleVersion()
	{
        // Returns the fixed string from the private wrapper; nothing is read from the device or
        // the Java side.
        return Keychain_GetCFBundleVersion();
    }

	public static string GetTerminalBasePath()
	{
		if(TERMINAL_BASE_PATH == null){
			// Splits on '/' and takes the second-to-last segment:
			// "/storage/emulated/0/Android/data/pkg/files" splits into "", "storage", ..., "pkg",
			// "files", so paths[Length-2] is "pkg" and the result is
			// "/data/data/pkg/files/app_root/keychain/".
			string[] paths = Application.persistentDataPath.Split(new char[]{'/'});
			TERMINAL_BASE_PATH = "/data/data/" + paths[paths.Length-2] + "/files/app_root/keychain/";
		}
		
		return TERMINAL_BASE_PATH;
	}
	
	public static string GetExternalBasePath()
	{
		if(EXTERNAL_BASE_PATH == null){
			string[] paths = Application.persistentDataPath.Split(new char[]{'/'});
			
			EXTERNAL_BASE_PATH = "/";
			// Keeps every segment except the last two and skips empty ones, such as the one before
			// the leading '/'. For "/storage/emulated/0/Android/data/pkg/files", iMax is 6 and
			// segments 0 to 5 give "/storage/emulated/0/Android/data/", to which the suffix below
			// is appended.
			for(int i=0, iMax=paths.Length-2;i<iMax;i++){
				if(paths[i].Length > 0){
					EXTERNAL_BASE_PATH += paths[i] + "/";
				}
			}
			
			EXTERNAL_BASE_PATH += "LanrorioNativeCore/keychain/";
		}

		return EXTERNAL_BASE_PATH;
	}

    private static long Keychain_ItemAdd(string key, string item, string cryptKey)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(KEYCHAIN_PACKAGE_NAME);

        if(javaClass != null)
        {
            // Any Java return value is not read, so this wrapper returns 0 whatever happens on the
            // Java side.
            javaClass.CallStatic(
                "addItem",
                key,
                item,
                cryptKey
            );
        }

        return 0;
    }

    private static long Keychain_ItemDelete(string key)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(KEYCHAIN_PACKAGE_NAME);

        if(javaClass != null)
        {
            javaClass.CallStatic(
                "deleteItem",
                key
            );
        }

        return 0;
    }

    private static string Keychain_GetItem(string key, string cryptKey)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass(KEYCHAIN_PACKAGE_NAME);

        string result = null;

        if(javaClass != null)
        {
            // cryptKey may be null, since the public overloads default it to null, and it is
            // passed to Java as given.
            result = javaClass.CallStatic<string>(
                "getItem",
                key,
                cryptKey
            );
        }

        return result;
    }

    private static string Keychain_GetCFBundleVersion()
    {
        return "jp.co.bundle.identifer";
    }

	/// <summary>
	/// テキストを書き込む
	/// </summary>
	/// <param name="path">フルパス</param>
	/// <param name="txt">文字列</param>
	/// <param name="encoding">文字コード</param>
	private static void WriteText(string  path, string txt, Encoding encoding)
	{
		// The parent directory is created before writing, so a first write into a new folder does
		// not fail for a missing directory. Any write exception is then swallowed, and the caller
		// gets no sign of failure.
		CreateDirectory(path);

		try
		{
			File.WriteAllText(path, txt, encoding);
		}
		catch(Exception)
		{
		}
	}

	private static string ReadText(string filePath, Encoding encoding)
	{
		// Returns null for a null or empty path, a missing file, or any read exception, so callers
		// cannot tell these cases apart.
		if (string.IsNullOrEmpty(filePath))
		{
			return null;
		}

		// 存在しない場合はnull
		if(!File.Exists(filePath))
		{
			return null;
		}

		try
		{
			return File.ReadAllText(filePath, encoding);
		}
		catch(Exception)
		{
		}

		return null;
	}

	private static void CreateDirectory(string filePath)
	{
		string dir = Path.GetDirectoryName(filePath);

		// A bare file name such as "a.txt" has an empty directory part and is left alone;
		// Directory.CreateDirectory also creates any missing intermediate folders.
		if (!string.IsNullOrEmpty(dir)) 
		{
			if (!Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}
		}
	}
	
}
