/*
 * Stores account data as AccountDataDto, giving the base class its file path and an AES cipher
 * built from a shared prefix key plus the account key.
 */
using JsonFx.Json;
using UnityEngine;

public class AccountSaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.ACCOUNT_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		// The cipher is built on the first call and reused by every later call on this instance.
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.DATA_PRE_CRYPT_KEY, GameDefine.ACCOUNT_DATA_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( AccountDataDto saveData )
	{
		this._Save ( saveData );
	}

	public AccountDataDto Load()
	{
		return this._Load<AccountDataDto> ();
	}

}
