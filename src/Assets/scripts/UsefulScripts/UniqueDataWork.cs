using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// Unique data work.
/// UchiHime専用
/// Unique_Work Version 1.0.0
/// </summary>
public class UniqueDataWork : MonoBehaviour
{
	[SerializeField]
	private string		_appUniqueFilePath = "unique.dat";

	[SerializeField]
	private string		_cryptKeyString = "CRYPT_KEY_PLACEHOLDER";

	private string		_appKeychainGroup;

	private string		_appKeychainServiceName;

	private string		_appKeychainAccount;

	private AESCrypt	_crypt;

	private UniqueDataWorkInfo	_cacheUniqueInfo;

	protected bool	_initFlg = false;

	public static UniqueDataWork	Instance
	{
		get
		{
			return _instance;
		}
		private set
		{
			_instance = value;
		}
	}

	private static UniqueDataWork	_instance = null;

	private void Awake()
	{
		if(UniqueDataWork.Instance == null)
		{
			UniqueDataWork.Instance = this;
			_SingletonAwake();
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
			return;
		}
	}

	private void	_SingletonAwake()
	{
		String	bundleIdentifier = Keychain.GetCFBundleVersion();

		if(string.IsNullOrEmpty(bundleIdentifier))
		{
			Debug.LogError("UniqueDataWork BundleIdentifier is empty!");
			return;
		}
		if(string.IsNullOrEmpty(_cryptKeyString))
		{
			Debug.LogError("UniqueDataWork CryptKeyString is empty!");
			return;
		}

		Debug.Log("UniqueDataWork bundleIdentifier = " + bundleIdentifier);

		_appKeychainGroup = "TEAMID0000." + bundleIdentifier;
		_appKeychainServiceName = bundleIdentifier + ".device.uukey";
		_appKeychainAccount = _appKeychainServiceName;

		byte[]	key = _GetCryptKey();
		byte[]	iv = (byte[])key.Clone();

		_crypt = new AESCrypt(128, CipherMode.CBC, PaddingMode.PKCS7, key, iv);

		_initFlg = true;

		this.GetUnique();
	}

	public UniqueDataWorkInfo	GetUnique()
	{
		if(!_initFlg)
		{
			Debug.LogError("UniqueDataWork not Awake");
			return null;
		}
		if(_cacheUniqueInfo != null)
		{
			return _cacheUniqueInfo;
		}

		UniqueDataWorkInfo	info = _GetAppUnique();
		if(info == null)
		{
			Debug.Log("UniqueDataWork not fond Unique.");
			_cacheUniqueInfo = null;
			return null;
		}
		else
		{
			Debug.Log("UniqueDataWork use app Unique.");
		}
		
		_cacheUniqueInfo = info;
		return info;
	}

	public void	SaveUnique(string uukey)
	{
		if(!_initFlg)
		{
			Debug.LogError("UniqueDataWork not Awake");
			return;
		}

		if(this.GetUnique() == null)
		{
			_SaveAppUnique(uukey);
			_cacheUniqueInfo = new UniqueDataWorkInfo(uukey);
		}
	}

	public void	StrongSaveUnique(string uukey)
	{
		if(!_initFlg)
		{
			Debug.LogError("UniqueDataWork not Awake");
			return;
		}

		{
			_SaveAppUnique(uukey);
			_cacheUniqueInfo = new UniqueDataWorkInfo(uukey);
		}
	}

	public UniqueDataWorkInfo	GetAppUnique()
	{
		return _GetAppUnique();
	}

	private UniqueDataWorkInfo	_GetAppUnique()
	{
		string info = Keychain.GetItem(_GetAppKeychainAccessGroup(),
		                               _appKeychainServiceName,
		                               _appKeychainAccount,
		                               null);

		Debug.Log("_GetAppUnique: " + (string.IsNullOrEmpty(info) ? "empty" : "found"));
		if(string.IsNullOrEmpty(info))
		{
			Debug.LogWarning("_GetAppUnique not fond keychain uukey");
			
			info = _LoadFile(_GetAppUniqueSavePath());
			if(info == null)
			{
				Debug.LogWarning("_GetAppUnique not fond file uukey");
				return null;
			}
			else
			{
				long ret = Keychain.ItemAdd(_GetAppKeychainAccessGroup(), 
				                                _appKeychainServiceName, 
				                                _appKeychainAccount, 
				                                info, 
				                                null);
				if(ret != 0)
				{
					Debug.LogError("_GetAppUnique Keychain.ItemAdd error " + ret);
				}
			}
		}
		else
		{
			Debug.Log("_GetAppUnique use keychain data.");
			
			_SaveFile(_GetAppUniqueSavePath(), info);
		}

		return _CreateUniqueInfo(info);
	}

	private void	_SaveAppUnique(string uukey)
	{
		long ret = Keychain.ItemAdd(_GetAppKeychainAccessGroup(), 
		                            _appKeychainServiceName, 
		                            _appKeychainAccount, 
		                            uukey, 
		                            null);
		if(ret != 0)
		{
			Debug.LogError("_SaveAppUnique error. " + ret);
		}
		
		_SaveFile(_GetAppUniqueSavePath(), uukey);
	}

	private void	_RemoveAppUnique()
	{
		long ret = Keychain.ItemDelete(_GetAppKeychainAccessGroup(), 
		                          _appKeychainServiceName, 
		                          _appKeychainAccount);
		if(ret != 0)
		{
			Debug.LogError("_RemoveAppUnique error. " + ret);
		}

		try
		{
			File.Delete(_GetAppUniqueSavePath());
		}
		catch (Exception)
		{
		}
	}

	private string	_GetAppKeychainAccessGroup()
	{
		return _appKeychainGroup;
	}

	private string	_GetAppUniqueSavePath()
	{
		string path = Path.Combine(UchihimeFileUtil.ExternalUserDirectory + "/jp.co.welbelia.uchihime", _appUniqueFilePath);
		Debug.Log ("_GetAppUniqueSavePath: " + path);
		return path;
	}

	private static UniqueDataWorkInfo _CreateUniqueInfo(string uukey)
	{
		UniqueDataWorkInfo info = null;
		if(!string.IsNullOrEmpty(uukey))
		{
			info = new UniqueDataWorkInfo(uukey);
		}

		return info;
	}

	private byte[]	_GetCryptKey()
	{
		return MD5Crypt.MD5(_cryptKeyString);
	}

	private static void _CreateDirectory(string filePath)
	{
		string dir = Path.GetDirectoryName(filePath);
		
		if(!string.IsNullOrEmpty(dir) &&
		   !Directory.Exists(dir))
		{
			try
			{
				Directory.CreateDirectory(dir);
			}
			catch (Exception)
			{
			}
		}
	}

	private void _SaveFile(string fileName, string uukey)
	{
		Debug.Log("####################################################");
		Debug.Log("_SaveFile: " + fileName);
		Debug.Log("####################################################");
		_CreateDirectory(fileName);
		
		try
		{
			using(FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
				byte[] data = _crypt.Encrypt(uukey, System.Text.Encoding.UTF8);
				fs.Write(data, 0, data.Length);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.ToString());
		}
	}
	
	private string _LoadFile(string fileName)
	{
		try
		{
			using(FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				if(fs.Length > 0)
				{
					byte[] data = new byte[fs.Length];
					fs.Read(data, 0, (int)fs.Length);

					return _crypt.Decrypt(data, System.Text.Encoding.UTF8);
				}
				else
				{
					return null;
				}
			}
		}
		catch (Exception)
		{
			return null;
		}
	}

	private class AESCrypt
	{
		private RijndaelManaged aesAlgo;

		public AESCrypt(int keySize, CipherMode mode, PaddingMode padding, byte[] key, byte[] iv)
		{
			this.aesAlgo = new RijndaelManaged();
			
			this.aesAlgo.Mode		= mode;
			this.aesAlgo.KeySize	= keySize;
			this.aesAlgo.BlockSize	= 128;
			this.aesAlgo.Padding	= padding;
			
			if(this.aesAlgo.KeySize / 8 != key.Length)
			{
				throw new ArgumentException("Key must be exactly " + (this.aesAlgo.KeySize / 8) + " bytes long!");
			}
			
			if(this.aesAlgo.BlockSize / 8 != iv.Length)
			{
				throw new ArgumentException("IV must be exactly " + (this.aesAlgo.BlockSize / 8) + " bytes long!");
			}
			
			this.aesAlgo.Key = (byte[])key.Clone();
			this.aesAlgo.IV = (byte[])iv.Clone();
		}
		
		public byte[] Encrypt(byte[] plainTextBytes)
		{
			MemoryStream memoryStream = new MemoryStream();
			
			ICryptoTransform encryptor = this.aesAlgo.CreateEncryptor();
			
			using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
			{
				using(BinaryWriter binaryWriter = new BinaryWriter(cryptoStream))
				{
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
								decryptdByteCount = binaryReader.Read(plainTextBytes, 0, plainTextBytes.Length);
							}
						}
					}
				}
				catch(Exception)
				{
					return new byte[0];
				}
				
				Array.Resize(ref plainTextBytes, decryptdByteCount);
				
				return plainTextBytes;
			}
			catch(Exception)
			{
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
	
	private class MD5Crypt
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
}
