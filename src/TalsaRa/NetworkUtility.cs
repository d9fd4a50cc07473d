/*
 * Hashes a string's UTF-8 bytes with MD5 when asked, and with SHA-256 for any other HashType
 * value, and Base64-encodes byte arrays.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace TalsaRa
{
	/// <summary>
	/// 通信まわりの変換
	/// </summary>
	public static class NetworkUtility
	{
		/// <summary>
		/// 文字列のハッシュ
		/// </summary>
		public static byte[] GetHash(string data, HashType type)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(data);
			if (type == HashType.MD5)
			{
				return MD5.Create().ComputeHash(bytes);
			}
			return SHA256.Create().ComputeHash(bytes);
		}

		public static string EncodeBase64(byte[] data)
		{
			return Convert.ToBase64String(data);
		}
	}
}
