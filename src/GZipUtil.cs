/*
 * Compresses and expands byte arrays in GZip format through Ionic.Zlib's GZipStream. The byte
 * overloads let exceptions pass through. The file overload reads the whole source, writes the
 * compressed result over dstPath, and turns any exception into a logged error and false.
 */
using System;
using System.IO;
using Ionic.Zlib;

/// <summary>
/// GZip圧縮・展開
/// </summary>
public class GZipUtil
{
	/// <summary>
	/// 圧縮
	/// </summary>
	public static byte[] Compress(byte[] data)
	{
		return GZipStream.CompressBuffer(data);
	}

	/// <summary>
	/// 展開
	/// </summary>
	public static byte[] Decompress(byte[] data)
	{
		return GZipStream.UncompressBuffer(data);
	}

	/// <summary>
	/// ファイルを圧縮して保存
	/// </summary>
	public static bool Compress(string srcPath, string dstPath)
	{
		try
		{
			File.WriteAllBytes(dstPath, Compress(File.ReadAllBytes(srcPath)));
			return true;
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("GZipUtil.Compress " + e.Message);
			return false;
		}
	}
}
