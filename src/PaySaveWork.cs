/*
 * Persists payment data as PayDataDto, supplying the PAY_DATA_PATH file and a lazily cached cipher
 * from PAY_CRYPT_KEY to the base helpers.
 */
using JsonFx.Json;
using UnityEngine;

public class PaySaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.PAY_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.PAY_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( PayDataDto saveData )
	{
		this._Save ( saveData );
	}

	/// <summary>
	/// Returns whatever the generic base loader yields for PayDataDto.
	/// </summary>
	public PayDataDto Load()
	{
		return this._Load<PayDataDto>();
	}

}
