/*
 * Stores continue data with a cipher keyed by the current registration token, and rebuilds that
 * cipher whenever the token changes between calls.
 */
using JsonFx.Json;
using UnityEngine;

public class ContinueSaveWork : SaveWorkBase {

	string _registToken;

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.CONTINUE_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {

		string token = AccountManager.GetRegistToken();
		// If the cached token was A and AccountManager now returns B, the cached cipher is
		// dropped, so a new one is built from B.
		if ( this._registToken == null || this._registToken.CompareTo( token ) != 0 )
		{
			this._registToken = token;
			this._aesCrypt = null;
		}
		
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.USER_DATA_CRYPT_KEY, this._registToken );
		return this._aesCrypt;
	}

	public void Save( ContinueDataDto saveData )
	{
		this._Save ( saveData );
	}

	public ContinueDataDto Load()
	{
		return this._Load<ContinueDataDto>();
	}

}
