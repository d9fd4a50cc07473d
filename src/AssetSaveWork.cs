/*
 * Persists the asset database record (an AssetDataBaseDto) to a single file and reads it back.
 * Save uses BinaryWriter to fill a memory buffer with a format tag, the database version, an entry
 * count and one fixed-order record per entry. It then passes the bytes through the inherited
 * CreateRequestBody and writes them to the path from GetFilePath. Load reverses this: it reads the
 * file, passes it through ResponseBodyToBinary, checks the tag and rebuilds the dictionary keyed
 * by entry name. Writer and reader must agree field for field on order and type.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using JsonFx.Json;
using UnityEngine;

public class AssetSaveWork : SaveWorkBase {

	/// <summary>
	/// Format tag written first in every saved file; Load deletes any file whose tag differs, so
	/// changing this value or the record layout discards existing files on their next load.
	/// </summary>
	public static readonly string DB_VER = "udb001";

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.ASSET_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		// The crypt object is created on the first request and cached in _aesCrypt, so later calls
		// reuse the same instance.
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}
		
		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.DATA_PRE_CRYPT_KEY, GameDefine.ASSET_DATA_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( AssetDataBaseDto saveData ) {
		this.__Save ( saveData );
	}

	private void __Save(AssetDataBaseDto saveData) {
		// ファイルパスの作成
		string path = this.GetFilePath();
		byte[] requestBody = null;
		using (MemoryStream mem = new MemoryStream()) {
			using(BinaryWriter w = new BinaryWriter(mem, new UTF8Encoding())) {
				try {
					// BinaryWriter stores each string with a length prefix, which is what lets
					// ReadString in Load split consecutive string fields apart.
					w.Write ( AssetSaveWork.DB_VER );
					w.Write ( saveData.dbInfo.ver );
					Dictionary<string, AssetObjectInfo> infos = saveData.dbInfo.obj;
					// The count comes before the records so Load knows how many to read;
					// dictionary keys are not written, only each entry's name, which becomes the
					// key again on load.
					w.Write ( infos.Count );
					foreach ( var pair in infos ) {
						AssetObjectInfo info = pair.Value;
						w.Write ( info.name );
						w.Write ( info.path );
						w.Write ( info.ver );
						w.Write ( info.start );
						w.Write ( info.length );
						w.Write ( info.checksum );
						w.Write ( info.need );
						w.Write ( info.activeAfter);
						w.Write ( info.load );
					}
				} catch(System.Exception e) {
					if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
						MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_Serialize Error:{0}", e.GetType().ToString() );
						MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_Serialize StackTrace:{0}", e.StackTrace );
					}
					// A serialization failure returns before anything is written, so the existing
					// file is left as it was.
					return;
				}
			}
			requestBody = mem.ToArray();
		}
		try {
			requestBody = this.CreateRequestBody( requestBody );
		} catch(System.Exception e) {
			if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_CreateRequest Error:{0}", e.GetType().ToString() );
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_CreateRequest StackTrace:{0}", e.StackTrace );
			}
		}
		try {
			FileUtils.WriteBytes(path, requestBody);
		} catch(System.Exception e) {
			if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_FileUtils Error:{0}", e.GetType().ToString() );
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_FileUtils StackTrace:{0}", e.StackTrace );
			}
		}
	}

	public AssetDataBaseDto Load() {
		return this.__Load ();
	}

	protected AssetDataBaseDto __Load()
	{
		// ファイルパスの作成
		string path = this.GetFilePath();

		// ファイルが無い場合は終了
		if ( !FileUtils.FileExists( path ) )
		{
			// A missing file yields null rather than an empty database.
			return null;
		}

		// ファイルの読み込み
		byte[] body = null;

		try
		{
			body = FileUtils.ReadBytes( path );
			body = this.ResponseBodyToBinary( body );
		}
		catch (System.Exception e)
		{
			if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
				MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveData#Load:AssetSaveWork - Error:{0}", e.GetType().ToString() );
			}
		}

		// body stays null when reading or decoding threw, so a failed read also returns null.
		if ( body == null )
		{
			return null;
		}

		AssetDataBaseDto saveData = new AssetDataBaseDto();
		saveData.dbInfo = new AssetDataBaseInfo();
		saveData.dbInfo.obj = new Dictionary<string, AssetObjectInfo>();
		// デシリアライズ
		using(MemoryStream mem = new MemoryStream(body, false)) {
			using(BinaryReader r = new BinaryReader(mem, new UTF8Encoding())) {
				// バージョンの比較
				try {
					string dbVer = r.ReadString();
					if (string.IsNullOrEmpty(dbVer))
					{
						throw new System.Exception("Empty");
					}

					// An empty or unmatched tag throws into the catch below, which deletes the
					// file and returns null.
					if ( dbVer != AssetSaveWork.DB_VER )
					{
						throw new System.Exception("Invalid Version:"+dbVer);
					}
				}
				catch (System.Exception ex)
				{
					Debug.LogError(ex.ToString());
					System.IO.File.Delete(path);
					return null;
				}
				try {
					// Fields are read in exactly the order and width they were written: ver as
					// UInt64, then the count, then per entry name, path, ver, start, length,
					// checksum, need, activeAfter and load.
					saveData.dbInfo.ver = r.ReadUInt64();

					int count = r.ReadInt32();
					for (int i=0;i<count;++i) {
						AssetObjectInfo info = new AssetObjectInfo();
						info.name = r.ReadString();
						info.path = r.ReadString();
						info.ver = r.ReadInt32();
						info.start = r.ReadInt32();
						info.length = r.ReadInt32();
						info.checksum = r.ReadString();
						info.need = r.ReadInt32();
						info.activeAfter = r.ReadUInt64();
						info.load = r.ReadBoolean();
						// Dictionary.Add throws on a repeated name; that exception, like one from
						// a truncated stream, is caught below and logged, and the dictionary keeps
						// the entries read before it.
						saveData.dbInfo.obj.Add(info.name, info);
					}
				} catch(System.Exception e) {
					if ( MonoBehaviourSingleton<UchihimeLogger>.Instance != null ) {
						MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_Serialize Error:{0}", e.GetType().ToString() );
						MonoBehaviourSingleton<UchihimeLogger>.Instance.ErrorLog( "SaveDataManager#Save_Serialize StackTrace:{0}", e.StackTrace );
					}
				}
			}
		}
		return saveData;
	}
}
