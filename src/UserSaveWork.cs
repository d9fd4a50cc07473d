/*
 * Saves and loads the user's SaveDataDto at the user data path through the base class, using an
 * AES crypt built from the user data key and the current game token.
 */
using System;
using UnityEngine;

/// <summary>
/// ユーザーデータ保存クラス
/// </summary>
public class UserSaveWork : SaveWorkBase
{
	/// <summary>
	/// 暗号化に使ったゲームトークン
	/// </summary>
	private string	_token;

	public override void Setup()
	{
	}

	protected override string	GetFilePath()
	{
		return GameDefine.USER_DATA_PATH;
	}

	protected override AESCrypt GetCrypt()
	{
		string _tokenTmp = AccountManager.GetGameToken();

		// Dropping the cached crypt when the token changes makes the next call build a new crypt
		// for that token.
		if(_token == null || _token.CompareTo(_tokenTmp) != 0)
		{
			_token = _tokenTmp;

			_aesCrypt = null;
		}

		if(_aesCrypt != null)
		{
			return _aesCrypt;
		}

		_aesCrypt = UhihimeCryptManager.CreateCrypt(GameDefine.USER_DATA_CRYPT_KEY, _token);
		return _aesCrypt;
	}
	
	public void	Save(SaveDataDto saveData)
	{
		this._Save(saveData);
	}

	public SaveDataDto	Load()
	{
		return this._Load<SaveDataDto>();
	}
}
