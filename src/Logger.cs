/*
 * Appends timestamped, tab-separated lines to a per-day file under the app's persistent data
 * folder and lists those files. While disabled, Log discards messages. GetLogFiles returns paths
 * newest first, or an empty array when nothing has been logged yet.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 日ごとのファイルに書くログ(問い合わせメールに添付する)
/// </summary>
public class Logger : MonoBehaviourSingleton<Logger>
{
	public enum LogLevel
	{
		INFO,
		ERROR,
	}

	private bool _isEnable = true;

	private static string LogDirectory
	{
		get { return Path.Combine(Application.persistentDataPath, "log"); }
	}

	public void Log(LogLevel level, string msg)
	{
		if (!_isEnable)
		{
			return;
		}
		// CreateDirectory does nothing if the folder already exists, so it is safe to call on
		// every write.
		Directory.CreateDirectory(LogDirectory);
		// Files are named from the local date in yyyyMMdd form, so one file collects each day's
		// entries.
		string path = Path.Combine(LogDirectory, DateTime.Now.ToString("yyyyMMdd") + ".log");
		File.AppendAllText(path, string.Format("{0}\t{1}\t{2}\n", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), level, msg));
	}

	/// <summary>
	/// ログファイル(新しい順)
	/// </summary>
	public string[] GetLogFiles()
	{
		if (!Directory.Exists(LogDirectory))
		{
			return new string[0];
		}
		string[] files = Directory.GetFiles(LogDirectory, "*.log");
		// yyyyMMdd names sort in date order, so reversing the sorted list puts the newest day
		// first.
		Array.Sort(files);
		Array.Reverse(files);
		return files;
	}

	public void EnableLog()
	{
		_isEnable = true;
	}

	public void DisableLog()
	{
		_isEnable = false;
	}
}
