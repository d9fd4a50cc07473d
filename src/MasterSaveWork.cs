/*
 * Stores master data and chooses how to load it by MasterDataDto.protocolType: the AndJson format
 * is parsed here with AndJsonDeserializer, and any other type goes to the generic base loader.
 */
using JsonFx.Json;
using UnityEngine;

public class MasterSaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.MASTER_DATA_PATH;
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

	public void Save( MasterDataDto saveData )
	{
		this._Save ( saveData );
	}

	public MasterDataDto Load()
	{
		if ( MasterDataDto.protocolType == SgApiClient.ResponseProtocolType.AndJson )
		{
			// The AndJson path returns this new instance even when the file is missing, empty or
			// unreadable, so callers get an empty object rather than null.
			MasterDataDto masterDataDto = new MasterDataDto();
			this._Load( ref masterDataDto );
			return masterDataDto;
		}
		else
		{
			return this._Load<MasterDataDto>();
		}
	}

	protected void _Load( ref MasterDataDto masterDataDto )
	{
		// ファイルパスの作成
		string path = this.GetFilePath();
		
		// ファイルが無い場合は終了
		if ( !FileUtils.FileExists( path ) )
		{
			return;
		}
		
		// ファイルの読み込み
		try
		{
			string body;

			byte[] bytes = FileUtils.ReadBytes( path );

			if( bytes == null || bytes.Length == 0 )
			{
				return;
			}

			// The bytes pass through the base ResponseBodyToString before the JSON reader parses
			// them.
			body = this.ResponseBodyToString( bytes );
			
			// デシリアライズ
			AndJsonDeserializer.JsonReader jsonReader = new AndJsonDeserializer.JsonReader( body );
			if ( MasterDataDto.Deselialize( ref masterDataDto, jsonReader ) )
			{
			}
		}
		catch (System.Exception e)
		{
			// Failures are only logged, with the type name and the exception type, and only when
			// the logger singleton exists.
			if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveData#Load:{0} - Error:{1}", typeof( MasterDataDto ).FullName, e.GetType().ToString() );
			}
		}
	}
}
