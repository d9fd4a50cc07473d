/*
 * Keeps one unique key string in two stores, the platform keychain and an AES-encrypted file, and
 * serves it through a single component instance that survives scene loads. Awake makes the first
 * instance the singleton, builds keychain names and the cipher, sets _initFlg, then primes the
 * cache with GetUnique. Reads prefer the keychain and copy its value into the file; if the
 * keychain is empty, the file value is added back to the keychain. All public methods except
 * GetAppUnique need _initFlg, which stays false if either setup input is empty.
 */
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

	/// <summary>
	/// Cached result of GetUnique. It is only set once a key is found, so until then each GetUnique
	/// call queries both stores again.
	/// </summary>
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
		// The first instance keeps itself; any later copy destroys its own GameObject, so Instance
		// keeps pointing at the first.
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

		// Returning early leaves _initFlg false, so GetUnique and both save methods only log an
		// error.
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
		// Service name and account are the same string: a bundle value "a.b" gives
		// "a.b.device.uukey" for both.
		_appKeychainAccount = _appKeychainServiceName;

		byte[]	key = _GetCryptKey();
		byte[]	iv = (byte[])key.Clone();

		_crypt = new AESCrypt(128, CipherMode.CBC, PaddingMode.PKCS7, key, iv);

		_initFlg = true;

		// Primes _cacheUniqueInfo, which stays null if neither store holds a key.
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

		// Writes only when the cache, keychain and file all lack a key, so an existing key is
		// never replaced here.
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
			// Unlike SaveUnique, this writes the file and replaces the cache even when a key
			// already exists.
			_SaveAppUnique(uukey);
			_cacheUniqueInfo = new UniqueDataWorkInfo(uukey);
		}
	}

	public UniqueDataWorkInfo	GetAppUnique()
	{
		// Skips the cache and re-reads both stores, which also syncs them.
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
				// Restores the keychain from the file. A failure is only logged, and the file
				// value is still returned.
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
			
			// Every keychain hit rewrites the file, keeping the two stores in step.
			_SaveFile(_GetAppUniqueSavePath(), info);
		}

		// An empty string yields null, the same as a missing key.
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
		
		// The file is written even if the keychain add failed, so the key can still be recovered
		// from it later.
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
		
		// Errors while creating the directory are swallowed; the FileStream in _SaveFile then
		// fails, and its exception is logged.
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
			// FileMode.Create truncates any existing file, so the file holds only the latest
			// encrypted key.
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
				// An empty file, a missing file or a decryption exception all return null, which
				// callers treat as no key.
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
}
