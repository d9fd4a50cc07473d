/*
 * Stores the UH.HimeInfoList master table through the base Protocol Buffers helpers rather than
 * the JSON ones, encrypted with the same key pair that MasterSaveWork uses.
 */
using JsonFx.Json;
using UnityEngine;
using ProtoBuf;

public class MasterHimeInfoSaveWork : SaveWorkBase
{

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.MASTER_HIMEINFO_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.DATA_PRE_CRYPT_KEY, GameDefine.MASTER_DATA_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( UH.HimeInfoList saveData )
	{
		// The protocol buffer save and load helpers take the type explicitly as a generic
		// argument.
		this._SaveProtocolBuffer<UH.HimeInfoList> ( saveData );
	}

	public UH.HimeInfoList Load()
	{
		return this._LoadProtocolBuffer<UH.HimeInfoList>();
	}
}
