/*
 * Base class that saves objects to files and loads them back. Saving turns an object into bytes,
 * either as UTF-8 JSON through JsonFx or as protobuf through UHProtoSerializer. The bytes are then
 * gzip-compressed, encrypted with the crypt the subclass supplies, and written to the path the
 * subclass supplies. Loading runs the steps in reverse: read the file, decrypt, decompress, then
 * deserialize. Subclasses set the path and key through GetFilePath and GetCrypt. Exceptions at
 * each stage are caught and logged to UchihimeLogger when an instance exists, so callers see null
 * results instead of thrown errors.
 */
using System;
using System.IO;
using Ionic.Zlib;
using JsonFx.Json;
using ProtoBuf.Meta;
using UnityEngine;
using UH;

public abstract class SaveWorkBase
{
	/// <summary>
	/// Cache for the crypt object. The subclasses' GetCrypt fills it on the first call and returns
	/// the same instance after that.
	/// </summary>
	protected AESCrypt _aesCrypt;

	public abstract void Setup();

	/// <summary>
	/// The path used by _Save(T), _SaveProtocolBuffer, _Load, _LoadProtocolBuffer and Remove. Only
	/// _Save(T, path) bypasses it.
	/// </summary>
	protected abstract string GetFilePath();

	protected abstract AESCrypt GetCrypt();

	protected SaveWorkBase()
	{
	}

	protected void _Save<T>(T saveData) where T : class
	{
		string filePath = GetFilePath();
		_Save(saveData, filePath);
	}

	/// <summary>
	/// Serializing, encoding and writing each sit in their own try block. An exception in one stage
	/// is logged with its type and stack trace, and the method goes on to the next stage with
	/// whatever value the variable still holds.
	/// </summary>
	protected void _Save<T>(T saveData, string path) where T : class
	{
		string text = null;
		try
		{
			text = JsonWriter.Serialize(saveData);
		}
		catch (Exception ex)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_Serialize Error:{0}", ex.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_Serialize StackTrace:{0}", ex.StackTrace);
			}
		}
		byte[] data = null;
		try
		{
			// This is a virtual call, so a subclass override changes the on-disk layout.
			// ResponseBodyToString must then be able to read that layout back, or _Load fails.
			data = CreateRequestBody(text);
		}
		catch (Exception ex2)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_CreateRequest Error:{0}", ex2.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_CreateRequest StackTrace:{0}", ex2.StackTrace);
			}
		}
		try
		{
			FileUtils.WriteBytes(path, data);
		}
		catch (Exception ex3)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_FileUtils Error:{0}", ex3.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_FileUtils StackTrace:{0}", ex3.StackTrace);
			}
		}
	}

	/// <summary>
	/// Does the same work as _Save but with protobuf bytes. It calls the byte[] overload of
	/// CreateRequestBody, so there is no UTF-8 step, and it always writes to GetFilePath.
	/// </summary>
	protected void _SaveProtocolBuffer<T>(T saveData) where T : class
	{
		string filePath = GetFilePath();
		byte[] src = null;
		byte[] data = null;
		try
		{
			UHProtoSerializer uHProtoSerializer = new UHProtoSerializer();
			using (MemoryStream memoryStream = new MemoryStream())
			{
				uHProtoSerializer.Serialize(memoryStream, saveData);
				// ToArray is read inside the using block, before the stream is disposed.
				src = memoryStream.ToArray();
			}
		}
		catch (Exception ex)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_UHProtoSerializer Error:{0}", ex.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_UHProtoSerializer StackTrace:{0}", ex.StackTrace);
			}
		}
		try
		{
			data = CreateRequestBody(src);
		}
		catch (Exception ex2)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_CreateRequest Error:{0}", ex2.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_CreateRequest StackTrace:{0}", ex2.StackTrace);
			}
		}
		try
		{
			FileUtils.WriteBytes(filePath, data);
		}
		catch (Exception ex3)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_FileUtils Error:{0}", ex3.GetType().ToString());
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataManager#Save_FileUtils StackTrace:{0}", ex3.StackTrace);
			}
		}
	}

	/// <summary>
	/// Returns null when the file is missing, when it is empty, when decoding yields no text, or
	/// when any step throws. In every one of those cases the caller cannot tell the reasons apart.
	/// </summary>
	protected T _Load<T>() where T : class
	{
		string filePath = GetFilePath();
		if (!FileUtils.FileExists(filePath))
		{
			return null;
		}
		T result = null;
		try
		{
			byte[] data = FileUtils.ReadBytes(filePath);
			if (data == null || data.Length == 0)
			{
				return null;
			}
			string arg = ResponseBodyToString(data);
			result = JsonToObject<T>(arg);
			Debug.Log(LogUtility.Json(typeof(T).ToString() + " Load : ", arg));
		}
		catch (Exception ex)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveData#Load:{0} - Error:{1}", typeof(T).FullName, ex.GetType().ToString());
			}
		}
		return result;
	}

	/// <summary>
	/// Protobuf counterpart of _Load. It skips the string step and goes straight from
	/// ResponseBodyToBinary to the deserializer.
	/// </summary>
	protected T _LoadProtocolBuffer<T>() where T : class
	{
		T result = null;
		string filePath = GetFilePath();
		if (!FileUtils.FileExists(filePath))
		{
			return result;
		}
		try
		{
			byte[] data = FileUtils.ReadBytes(filePath);
			if (data == null || data.Length == 0)
			{
				return result;
			}
			byte[] buffer = ResponseBodyToBinary(data);
			UHProtoSerializer uHProtoSerializer = new UHProtoSerializer();
			// If decoding returned null, this constructor throws ArgumentNullException. That is
			// caught below, and null is returned.
			using (MemoryStream source = new MemoryStream(buffer, false))
			{
				// The `as T` cast gives null, not an exception, when the deserialized object is
				// not a T.
				result = (uHProtoSerializer.Deserialize(source, null, typeof(T)) as T);
			}
		}
		catch (Exception ex)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveData#Load:{0} - Error:{1}", typeof(T).FullName, ex.GetType().ToString());
			}
		}
		return result;
	}

	public void Remove()
	{
		// Deletes the file at the subclass path. Nothing happens if it is absent.
		RemoveFile(GetFilePath());
	}

	/// <summary>
	/// Encodes the JSON as UTF-8 and hands it to the byte[] overload. An override of that overload
	/// therefore also changes JSON saves that reach this method.
	/// </summary>
	protected virtual byte[] CreateRequestBody(string json)
	{
		DebugMsg("SaveWorkBase : CreateRequestBody => " + json);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
		return CreateRequestBody(bytes);
	}

	/// <summary>
	/// Compresses first and encrypts second. ResponseBodyToBinary undoes this in the opposite
	/// order, decrypt then decompress.
	/// </summary>
	protected virtual byte[] CreateRequestBody(byte[] data)
	{
		data = Compress(data);
		data = Encrypt(data);
		return data;
	}

	/// <summary>
	/// Maps a null or zero-length decoded result to null rather than to an empty string.
	/// </summary>
	protected virtual string ResponseBodyToString(byte[] bytes)
	{
		byte[] array = ResponseBodyToBinary(bytes);
		if (array == null || array.Length == 0)
		{
			return null;
		}
		string @string = System.Text.Encoding.UTF8.GetString(array);
		DebugMsg("ResponseBodyToString => " + @string);
		return @string;
	}

	/// <summary>
	/// Null or empty input gives null. On an exception the error is logged, and the array as it
	/// stood at that point is returned: null if Decrypt threw, the decrypted bytes if Decompress
	/// threw.
	/// </summary>
	protected virtual byte[] ResponseBodyToBinary(byte[] bytes)
	{
		if (bytes == null || bytes.Length == 0)
		{
			return null;
		}
		byte[] array = null;
		try
		{
			array = Decrypt(bytes);
			array = Decompress(array);
		}
		catch (Exception ex)
		{
			if (MonoBehaviourSingleton<UchihimeLogger>.Instance != null)
			{
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog("SaveDataBase#ResponseBodyToString:Error:{0}", ex.GetType().ToString());
			}
			DebugErrorMsg("ResponseBodyToString Exception " + ex.Message);
		}
		return array;
	}

	/// <summary>
	/// Returns null for a null object, and also when the serializer throws.
	/// </summary>
	protected string ObjectToJson(object obj)
	{
		string result = null;
		try
		{
			result = _ObjectToJson(obj);
		}
		catch (Exception ex)
		{
			DebugErrorMsg("ObjectToJson Exception " + ex.Message);
		}
		return result;
	}

	/// <summary>
	/// Returns null for null or empty JSON and when deserializing throws. Both debug calls go to
	/// DebugMsg/DebugErrorMsg, whose bodies are empty.
	/// </summary>
	protected T JsonToObject<T>(string json) where T : class
	{
		T result = null;
		try
		{
			if (string.IsNullOrEmpty(json))
			{
				DebugMsg("JsonToObject arg json is null.");
			}
			else
			{
				DebugMsg(json);
			}
			result = _JsonToObject<T>(json);
		}
		catch (Exception ex)
		{
			DebugErrorMsg("JsonToObject Exception " + ex);
			DebugErrorMsg("JsonToObject Exception " + ex.Message);
		}
		return result;
	}

	/// <summary>
	/// Null or zero-length data is returned unchanged, so an empty payload is never gzipped.
	/// Decompress, Decrypt and Encrypt follow the same rule.
	/// </summary>
	protected byte[] Compress(byte[] data)
	{
		if (data == null || data.LongLength == 0)
		{
			return data;
		}
		return GZipUtil.Compress(data);
	}

	protected byte[] Decompress(byte[] data)
	{
		if (data == null || data.LongLength == 0)
		{
			return data;
		}
		return GZipUtil.Decompress(data);
	}

	protected byte[] Decrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0L)
		{
			return bytes;
		}
		// GetCrypt is called here, so a subclass's lazy crypt is first built by the first
		// non-empty encrypt or decrypt.
		return GetCrypt().Decrypt(bytes);
	}

	protected byte[] Encrypt(byte[] bytes)
	{
		if (bytes == null || bytes.LongLength == 0L)
		{
			return bytes;
		}
		return GetCrypt().Encrypt(bytes);
	}

	protected T _JsonToObject<T>(string json) where T : class
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		return JsonReader.Deserialize<T>(json);
	}

	protected string _ObjectToJson(object obj)
	{
		if (obj == null)
		{
			return null;
		}
		return JsonWriter.Serialize(obj);
	}

	/// <summary>
	/// Static, so it can delete any path without an instance. It does nothing when the file does
	/// not exist.
	/// </summary>
	public static void RemoveFile(string path)
	{
		if (FileUtils.FileExists(path))
		{
			System.IO.File.Delete(path);
		}
	}

	/// <summary>
	/// Both debug helpers have empty bodies. Callers still build the message strings, but those
	/// strings are then discarded.
	/// </summary>
	protected void DebugMsg(string msg)
	{
	}

	protected void DebugErrorMsg(string msg)
	{
	}
}
