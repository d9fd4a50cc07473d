/*
 * Builds AES crypt objects from string keys. Each key is hashed with MD5 to give the key bytes.
 * The registration crypt and the API crypt are cached in static fields, shared across all callers.
 */
using System.Security.Cryptography;
using Ionic.Zlib;
using ProtoBuf;
using ProtoBuf.Meta;
using UnityEngine;
using UH;

public class UhihimeCryptManager
{
	/// <summary>
	/// Paired with _apiCryptKey and _apiCryptKeyNo. It is rebuilt only when the key or the number
	/// changes.
	/// </summary>
	private static AESCrypt _apiCryhpt;

	private static string _apiCryptKey;

	private static ulong _apiCryptKeyNo;

	private static AESCrypt _authorizeCrypt = null;

	public UhihimeCryptManager()
	{
	}

	public static AESCrypt CreateAuthorizeCrypt()
	{
		if (_authorizeCrypt == null)
		{
			// Created on the first call. Later calls return the same instance.
			_authorizeCrypt = CreateCrypt(GameDefine.REGIST_CRYPT_KEY);
		}
		return _authorizeCrypt;
	}

	/// <summary>
	/// A null or empty key falls back to the authorize crypt. Otherwise the cached crypt is reused
	/// until a different key or number arrives. For example, calling with ("k", 1) and then ("k",
	/// 2) rebuilds the crypt on the second call.
	/// </summary>
	public static AESCrypt CreateAPICrypt(string cryptKey, ulong cryptNo)
	{
		if (string.IsNullOrEmpty(cryptKey))
		{
			return CreateAuthorizeCrypt();
		}
		if ((_apiCryptKey == null || _apiCryptKey != cryptKey || _apiCryptKeyNo != cryptNo))
		{
			_apiCryptKey = cryptKey;
			_apiCryptKeyNo = cryptNo;
			_apiCryhpt = CreateCrypt(GameDefine.GetUserApiCryptKey(_apiCryptKey, _apiCryptKeyNo.ToString()));
		}

		return _apiCryhpt;
	}

	public static AESCrypt CreateCrypt(string cryptKeyPrefix, string cryptkey)
	{
		return CreateCrypt(MakeCryptKey(cryptKeyPrefix, cryptkey));
	}

	public static AESCrypt CreateCrypt(string key)
	{
		// The MD5 digest is 16 bytes. A clone is passed as the second array, so the two arrays are
		// separate objects with the same content.
		byte[] array = MD5Crypt.MD5(key);
		byte[] array2 = (byte[])array.Clone();
		return new AESCrypt(128, CipherMode.CBC, PaddingMode.PKCS7, array, array2);
	}

	/// <summary>
	/// Swaps the two halves of the joined string. For example, "ab" + "cde" gives "abcde" with
	/// length 5 and num 2, which returns "cde" + "ab" = "cdeab". With an odd length, the front half
	/// of the result gets the extra character.
	/// </summary>
	public static string MakeCryptKey(string cryptKeyPrefix, string key)
	{
		string text = cryptKeyPrefix + key;
		int length = text.Length;
		int num = length / 2;
		return text.Substring(num) + text.Substring(0, num);
	}
}
