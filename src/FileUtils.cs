/*
 * Thin wrappers over System.IO. The write methods first create the target's directory, which
 * CreateDirectory leaves alone if it already exists, then overwrite the whole file. Read and write
 * errors are not caught here.
 */
using System.IO;
using System.Text;

/// <summary>
/// ファイルの読み書き(書き込み時はフォルダも作る)
/// </summary>
public static class FileUtils
{
	public static bool FileExists(string path)
	{
		return File.Exists(path);
	}

	public static byte[] ReadBytes(string path)
	{
		return File.ReadAllBytes(path);
	}

	public static void WriteBytes(string path, byte[] data)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllBytes(path, data);
	}

	public static void WriteText(string path, string text, Encoding encoding)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text, encoding);
	}
}
