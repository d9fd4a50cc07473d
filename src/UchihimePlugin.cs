/*
 * Bridges game code to a native Android class: getFrmID, getPackageList, launchIntentSend and
 * sendMessageSNS each open an AndroidJavaClass for JAVA_CLASS, make one static call and dispose it
 * in a using block, so no Java handle is kept between calls. The Facebook and Twitter entry points
 * make no native call at all: the Facebook one reports an error through its callback, and the
 * Twitter coroutines end at once. twitterAccount and tweetSccessed are the only shared state, and
 * only this class writes them.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// 端末ネイティブ機能 (流入ID・SNS連携・Twitter) のラッパー
/// 端末側は Android プラグインを呼ぶ
/// </summary>
public static class UchihimePlugin
{
	private const string JAVA_CLASS = "jp.co.welbelia.uchihime.UchihimePlugin";

	/// <summary>
	/// Twitter アカウント情報
	/// </summary>
	public class TwitterAccount
	{
		public string username;
		public string ScreenName;
		public Texture2D userIcon;
	}

	/// <summary>ログイン中の Twitter アカウント</summary>
	public static TwitterAccount twitterAccount { get; private set; }

	/// <summary>直前のツイートに成功したか</summary>
	public static bool tweetSccessed { get; private set; }

	/// <summary>
	/// 流入元ID (インストール時の frm_id)
	/// </summary>
	public static string getFrmID()
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			return java.CallStatic<string>("getFrmID");
		}
	}

	/// <summary>
	/// 送信に使えるアプリ一覧 (アプリ名, パッケージ名, Activity名 の並び)
	/// </summary>
	public static string[] getPackageList()
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			return java.CallStatic<string[]>("getPackageList");
		}
	}

	public static string getApplicationIcon_FilePath(string dirPath, string packageName)
	{
		// The icon path is the package name plus ".png" inside dirPath, e.g. dirPath "c" and
		// package "p" give "c/p.png" on a slash-separated file system.
		return Path.Combine(dirPath, packageName + ".png");
	}

	public static byte[] getApplicationIcon(string packageName)
	{
		// Reads from the temporary cache path; File.ReadAllBytes throws when no such icon file
		// exists there.
		return File.ReadAllBytes(getApplicationIcon_FilePath(Application.temporaryCachePath, packageName));
	}

	public static void launchIntentSend(string packageName, string activityName, string message)
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			java.CallStatic("launchIntentSend", packageName, activityName, message);
		}
	}

	public static void sendMessageSNS(string message)
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			java.CallStatic("sendMessageSNS", message);
		}
	}

	public static void sendMessageFacebookFull(string message, string name, string caption, string description, string link, string picture, string to, Action<string, object> onComplete)
	{
		// Every argument except onComplete is ignored, and with a null callback the call has no
		// effect.
		if (onComplete != null)
		{
			onComplete("Facebook is not available", null);
		}
	}

	public static bool TwitterIsLoggedIn()
	{
		return twitterAccount != null;
	}

	/// <summary>
	/// Twitter ログイン (連携アプリが無いのでログインできない)
	/// </summary>
	public static IEnumerator TwitterLogin()
	{
		Debug.Log("UchihimePlugin.TwitterLogin: not available");
		yield break;
	}

	public static IEnumerator TwitterGetScreenName()
	{
		yield break;
	}

	public static IEnumerator TwitterGetUserIcon()
	{
		yield break;
	}

	public static void TwitterLogout()
	{
		twitterAccount = null;
	}

	public static IEnumerator TwitterSendCoroutine(string message, byte[] image)
	{
		// Reset before the coroutine ends, so a caller that reads tweetSccessed afterwards sees
		// false.
		tweetSccessed = false;
		yield break;
	}
}
