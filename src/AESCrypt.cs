/*
 * Wraps RijndaelManaged with a fixed 128-bit block (AES) and the caller's key size, mode, padding,
 * key and IV, and encrypts or decrypts whole byte arrays through a CryptoStream over a
 * MemoryStream. Every call reuses the same key and IV, and Decrypt reports any failure as an empty
 * array, which the string overload turns into an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// AES暗号化 (UniqueDataWork から移動)
/// </summary>
public class AESCrypt
{
	private RijndaelManaged aesAlgo;

	public AESCrypt(int keySize, CipherMode mode, PaddingMode padding, byte[] key, byte[] iv)
	{
		this.aesAlgo = new RijndaelManaged();
		
		this.aesAlgo.Mode		= mode;
		this.aesAlgo.KeySize	= keySize;
		// The 128-bit block makes this AES and fixes the IV at 16 bytes.
		this.aesAlgo.BlockSize	= 128;
		this.aesAlgo.Padding	= padding;
		
		// The lengths are checked after KeySize is set, so keySize 256 needs a 32-byte key.
		if(this.aesAlgo.KeySize / 8 != key.Length)
		{
			throw new ArgumentException("Key must be exactly " + (this.aesAlgo.KeySize / 8) + " bytes long!");
		}
		
		if(this.aesAlgo.BlockSize / 8 != iv.Length)
		{
			throw new ArgumentException("IV must be exactly " + (this.aesAlgo.BlockSize / 8) + " bytes long!");
		}
		
		// Copies are stored, so later changes to the caller's arrays leave the cipher unchanged.
		this.aesAlgo.Key = (byte[])key.Clone();
		this.aesAlgo.IV = (byte[])iv.Clone();
	}
	
	public byte[] Encrypt(byte[] plainTextBytes)
	{
		MemoryStream memoryStream = new MemoryStream();
		
		ICryptoTransform encryptor = this.aesAlgo.CreateEncryptor();
		
		// ToArray comes after the using blocks because disposing the CryptoStream writes the final
		// padded block; with PKCS7, 20 plaintext bytes come out as 32.
		using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
		{
			using(BinaryWriter binaryWriter = new BinaryWriter(cryptoStream))
			{
				// BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix.
				binaryWriter.Write(plainTextBytes);
			}
		}
		
		return memoryStream.ToArray();
	}
	
	public byte[] Encrypt(string text, System.Text.Encoding encoding)
	{
		return this.Encrypt(encoding.GetBytes(text));
	}
	
	public byte[] Decrypt(byte[] cipherTextBytes)
	{
		try
		{
			// The plaintext is never longer than the ciphertext, so this size bounds it; 32 cipher
			// bytes holding 20 plain bytes read 20 and are trimmed to 20 below.
			byte[] plainTextBytes = new byte[cipherTextBytes.Length];
			int decryptdByteCount;
			
			try
			{
				ICryptoTransform decryptor = this.aesAlgo.CreateDecryptor();
				
				using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
				{
					using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
					{
						using(BinaryReader binaryReader = new BinaryReader(cryptoStream))
						{
							// .NET の CryptoStream は一度に全部を返さないので読み切るまで繰り返す
							decryptdByteCount = 0;
							int readCount;
							while((readCount = binaryReader.Read(plainTextBytes, decryptdByteCount, plainTextBytes.Length - decryptdByteCount)) > 0)
							{
								decryptdByteCount += readCount;
							}
						}
					}
				}
			}
			catch(Exception)
			{
				// A wrong key, IV or padding throws here and returns an empty array, the same
				// result as an empty plaintext.
				return new byte[0];
			}
			
			Array.Resize(ref plainTextBytes, decryptdByteCount);
			
			return plainTextBytes;
		}
		catch(Exception)
		{
			// This also catches a null input, which fails at Length.
			return new byte[0];
		}
	}
	
	public string Decrypt(byte[] cipherTextBytes, System.Text.Encoding encoding)
	{
		byte[] bytes = this.Decrypt(cipherTextBytes);
		
		if(bytes == null || bytes.LongLength == 0L)
		{
			return String.Empty;
		}
		
		return encoding.GetString(bytes);
	}
}
