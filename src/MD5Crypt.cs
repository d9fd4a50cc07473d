/*
 * Computes MD5 digests of bytes or of UTF-8 text, either as the raw 16 bytes or as a hex string.
 */
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5ハッシュ (UniqueDataWork から移動)
/// </summary>
public class MD5Crypt
{
	public static byte[]	MD5(byte[]	data)
	{
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		return md5.ComputeHash(data);
	}
	
	public static byte[] 	MD5(string	text)
	{
		byte[]	data = System.Text.Encoding.UTF8.GetBytes(text);
		return MD5(data);
	}
	
	public static string	MD5Hex(byte[]	data)
	{
		MD5CryptoServiceProvider	md5 = new MD5CryptoServiceProvider();
		byte[]	bytes = md5.ComputeHash(data);
		
		StringBuilder	builder = new StringBuilder();
		foreach(byte byteData in bytes)
		{
			// Each byte becomes two lowercase hex digits, so every digest is 32 characters long.
			builder.Append(byteData.ToString("x2"));
		}
		
		return builder.ToString();
	}
	
	public static string	MD5Hex(string text)
	{
		byte[]	data = System.Text.Encoding.UTF8.GetBytes(text);
		return MD5Hex(data);
	}
}
