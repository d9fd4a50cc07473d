/*
 * Base ScriptableObject for platform connection settings. Subclasses supply the app id, secret,
 * host, auth, headers, version and per-connection hooks. The base gives overridable defaults:
 * JsonFx for JSON, GZipUtil for compression, and UhihimeCryptManager for encryption.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NativePlatform
{
	/// <summary>
	/// プラットフォーム通信の設定の基底
	/// </summary>
	public abstract class NativePlatformSettingsBase : ScriptableObject, INativePlatformSettings
	{
		public virtual NativePlatformBuildType buildType { get { return NativePlatformBuildType.NONE; } }

		public abstract string application_id { get; }
		public abstract string application_secret { get; }

		public abstract string GetAuthUser();
		public abstract string GetAutoPassword();
		public abstract string GetHostName();
		public abstract Dictionary<string, string> GetCommonHeader();
		public abstract void PreProcessConnection();
		public abstract void PostProcessConnection();
		public abstract string GetVersion();

		/// <summary>
		/// Default request timeout, which subclasses can override.
		/// </summary>
		public virtual float RequestTimeout { get { return 60.0f; } }

		public virtual string JsonSerialize(Dictionary<string, object> obj)
		{
			return JsonFx.Json.JsonWriter.Serialize(obj);
		}

		public virtual T JsonDeserialize<T>(string json)
		{
			return JsonFx.Json.JsonReader.Deserialize<T>(json);
		}

		public virtual byte[] CompressBinary(byte[] src)
		{
			return GZipUtil.Compress(src);
		}

		public virtual byte[] DecompressBinary(byte[] src)
		{
			return GZipUtil.Decompress(src);
		}

		/// <summary>
		/// gzip 形式か
		/// </summary>
		public virtual bool IsCompress(byte[] src)
		{
			// Checks for the two-byte gzip header 0x1f 0x8b; the array must be longer than two
			// bytes to pass.
			return src != null && src.Length > 2 && src[0] == 0x1f && src[1] == 0x8b;
		}

		/// <summary>
		/// 暗号キー (アプリケーションシークレット)
		/// </summary>
		public virtual string GetEncryptCode()
		{
			return application_secret;
		}

		public virtual string GenerateEncryptParameter()
		{
			return application_id;
		}

		public virtual byte[] EncryptBinary(byte[] src)
		{
			// The key and parameter come from GetEncryptCode and GenerateEncryptParameter, so
			// overriding either one changes encryption, which by default uses application_secret
			// and application_id.
			return UhihimeCryptManager.CreateCrypt(GetEncryptCode(), GenerateEncryptParameter()).Encrypt(src);
		}

		public virtual byte[] DecryptBinary(byte[] src, string decryptCode, string decryptParameter)
		{
			// Decryption uses the code and parameter given by the caller, not the two getters
			// above.
			return UhihimeCryptManager.CreateCrypt(decryptCode, decryptParameter).Decrypt(src);
		}
	}
}
