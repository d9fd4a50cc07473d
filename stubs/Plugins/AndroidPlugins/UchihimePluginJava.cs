// Stands in for the Java class jp.co.welbelia.uchihime.UchihimePlugin: a plain device with two SNS apps installed (blank icons in the cache folder) that prints what it is asked to send; installed without a referrer, so the frm id is empty.
using System;
using System.IO;
using UnityEngine;

namespace AndroidPlugins
{
	public static class UchihimePluginJava
	{
		/// <summary>入っている SNS アプリ: アプリ名, パッケージ名, Activity 名の並び</summary>
		internal static readonly string[] Apps =
		{
			"LINE", "jp.naver.line.android", "jp.naver.line.android.activity.selectchat.SelectChatActivity",
			"Twitter", "com.twitter.android", "com.twitter.android.composer.ComposerActivity",
		};

		public static void Register()
		{
			EngineHost.RegisterJavaClass("jp.co.welbelia.uchihime.UchihimePlugin", (method, args) =>
			{
				switch (method)
				{
				case "getFrmID":
					return string.Empty;
				case "getPackageList":
					// 各アプリのアイコンをキャッシュフォルダに <パッケージ名>.png で置く (空の画像)
					byte[] icon = new Texture2D(96, 96).EncodeToPNG();
					for (int i = 1; i < Apps.Length; i += 3)
						File.WriteAllBytes(Path.Combine(Application.temporaryCachePath, Apps[i] + ".png"), icon);
					return Apps;
				case "launchIntentSend":
					// launchIntentSend(packageName, activityName, message)
					Debug.Log("UchihimePlugin.launchIntentSend " + args[0] + "/" + args[1] + ": " + args[2]);
					return null;
				case "sendMessageSNS":
					Debug.Log("UchihimePlugin.sendMessageSNS: " + args[0]);
					return null;
				default:
					throw new MissingMethodException("UchihimePlugin", method);
				}
			});
		}
	}
}
