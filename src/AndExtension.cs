/*
 * Calls static methods of one Android Java class to open a mail composer with attachments, to
 * check whether LINE is installed, and to send text through LINE. Each call creates and disposes
 * its own AndroidJavaClass, so these only work on an Android runtime.
 */
using UnityEngine;

/// <summary>
/// Android側のメール・LINE送信
/// </summary>
public static class AndExtension
{
	private const string JAVA_CLASS = "jp.co.welbelia.uchihime.AndExtension";

	/// <summary>
	/// メーラーを開く
	/// </summary>
	public static void SendMail(string to, string subject, string body, string[] attachFiles)
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			java.CallStatic("sendMail", to, subject, body, attachFiles);
		}
	}

	/// <summary>
	/// LINEが入っているか
	/// </summary>
	public static bool IsLINE()
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			return java.CallStatic<bool>("isLINE");
		}
	}

	/// <summary>
	/// LINEでtextを送る
	/// </summary>
	public static void Line(string text)
	{
		using (AndroidJavaClass java = new AndroidJavaClass(JAVA_CLASS))
		{
			java.CallStatic("sendLine", text);
		}
	}
}
