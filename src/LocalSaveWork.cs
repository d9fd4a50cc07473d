/*
 * Persists LocalUserData to the local data path, with a lazily cached single-key cipher supplied
 * to the base class helpers.
 */
using JsonFx.Json;
using UnityEngine;

public class LocalSaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.LOCAL_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.LOCAL_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( LocalUserData saveData )
	{
		this._Save ( saveData );
	}

	/// <summary>
	/// Load forwards to the generic base loader with LocalUserData as the target type.
	/// </summary>
	public LocalUserData Load()
	{
		return this._Load<LocalUserData>();
	}

}
