/*
 * Reports whether any path in a fixed list of su binary and Superuser locations exists on the
 * device's file system, returning at the first one found.
 */
using System.IO;

/// <summary>
/// 端末の情報
/// </summary>
public static class HardwareInfo
{
	private static readonly string[] SU_PATHS =
	{
		"/system/bin/su", "/system/xbin/su", "/sbin/su", "/system/app/Superuser.apk", "/data/local/xbin/su", "/data/local/bin/su",
	};

	/// <summary>
	/// root化された端末か (su がある)
	/// </summary>
	public static bool IsRootSystem()
	{
		foreach (string path in SU_PATHS)
		{
			if (File.Exists(path))
			{
				return true;
			}
		}
		return false;
	}
}
