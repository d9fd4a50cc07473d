/*
 * Stores daily data in one file, and lazily builds and caches a single-key AES cipher for the base
 * class's save and load helpers.
 */
using JsonFx.Json;
using UnityEngine;

public class DailyGetSaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.DAILY_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		// Later calls reuse the cipher created on the first call.
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.DAILY_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( DailyDataDto saveData )
	{
		this._Save ( saveData );
	}

	public DailyDataDto Load()
	{
		return this._Load<DailyDataDto> ();
	}
	
}
