/*
 * Saves and reads a support payload whose file path changes per call instead of being fixed.
 * CreateSave builds a DTO from DataManager, attaches the given error info, and writes it through
 * the base JSON save with the support key. CopyDecryptLoad decodes an encrypted file and writes it
 * back out as formatted plain UTF-8 JSON at a second path. Because GetFilePath returns _filePath,
 * one of those two methods must run before Load or Remove.
 */
using System;
using System.Text;
using Ionic.Zlib;
using UnityEngine;
using UH;

public class SupportSendSaveWork : SaveWorkBase
{
	/// <summary>
	/// Null until CreateSave or CopyDecryptLoad sets it. It keeps the last path used.
	/// </summary>
	private string _filePath;

	public SupportSendSaveWork()
	{
	}

	public override void Setup()
	{
	}

	protected override string GetFilePath()
	{
		return _filePath;
	}

	protected override AESCrypt GetCrypt()
	{
		if (_aesCrypt != null)
		{
			return _aesCrypt;
		}
		// Built once, on first use, from the support key, then reused for every later call.
		_aesCrypt = UhihimeCryptManager.CreateCrypt(GameDefine.SUPPORT_CRYPT_KEY);
		return _aesCrypt;
	}

	public void CreateSave(string filePath, SgApiErrorInfo errorInfo)
	{
		// Must be set before _Save(T), which reads the path back through GetFilePath.
		_filePath = filePath;
		SupportSendDataDto supportSendDataDto = DataManager.Instance.CreateSuppoortData();
		supportSendDataDto.errorInfo = errorInfo;
		_Save(supportSendDataDto);
	}

	public void CopyDecryptLoad(string basePath, string createPath)
	{
		_filePath = basePath;
		// LoadJson returns null on any failure. JsonSave then receives null, and its own catch
		// logs the result.
		string json = LoadJson();
		JsonSave(createPath, json);
	}

	private void JsonSave(string filePath, string json)
	{
		try
		{
			Debug.Log("** Support Data Json Save:" + json);
			// Formatting and writing failures are only written to the Unity console. No exception
			// reaches the caller.
			json = JsonFormatter.FormatJson(json);
			FileUtils.WriteText(filePath, json, System.Text.Encoding.UTF8);
			Debug.Log("** Support Data Json - Load Success");
		}
		catch (Exception ex)
		{
			Debug.Log("** Support Data#Save Error:" + ex.GetType().ToString());
			Debug.Log("   --- " + ex.ToString());
		}
	}

	public SupportSendDataDto Load()
	{
		return _Load<SupportSendDataDto>();
	}

	/// <summary>
	/// Does the same as _Load up to the decoded string, but stops before deserializing. Every
	/// exception is swallowed without logging, and the method returns null.
	/// </summary>
	private string LoadJson()
	{
		string filePath = GetFilePath();
		if (!FileUtils.FileExists(filePath))
		{
			return null;
		}
		string result = null;
		try
		{
			byte[] data = FileUtils.ReadBytes(filePath);
			if (data == null || data.Length == 0)
			{
				return null;
			}
			result = ResponseBodyToString(data);
		}
		catch (Exception)
		{
		}
		return result;
	}

	/// <summary>
	/// Repeats the base steps inline: UTF-8, then compress, then encrypt. Files written here can
	/// therefore still be read by the base ResponseBodyToBinary, and the other way round.
	/// </summary>
	protected override byte[] CreateRequestBody(string json)
	{
		DebugMsg("SupportSendSaveWork : CreateRequestBody => " + json);
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
		bytes = Compress(bytes);
		bytes = Encrypt(bytes);
		return bytes;
	}

	/// <summary>
	/// Unlike the base version, this decodes any result that is not null, including empty bytes, to
	/// a string. A null from decompression makes GetString throw, which is caught below, so the
	/// result is null.
	/// </summary>
	protected override string ResponseBodyToString(byte[] bytes)
	{
		if (bytes == null || bytes.Length == 0)
		{
			return null;
		}
		string result = null;
		try
		{
			byte[] bytes2 = Decrypt(bytes);
			bytes2 = Decompress(bytes2);
			result = System.Text.Encoding.UTF8.GetString(bytes2);
			DebugMsg("ResponseBodyToString => " + result);
		}
		catch (Exception ex)
		{
			DebugErrorMsg("ResponseBodyToString Exception " + ex.Message);
		}
		return result;
	}
}
