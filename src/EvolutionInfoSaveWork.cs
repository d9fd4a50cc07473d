/*
 * Stores evolution material data as EvolutionMaterialDataDto, giving the base class its file path
 * and a cipher built from the TIPS_CRYPT_KEY constant.
 */
using JsonFx.Json;
using UnityEngine;

public class EvolutionInfoSaveWork : SaveWorkBase {

	public override void Setup() {
	}

	/// <summary>
	/// ファイルバス.
	/// </summary>
	protected override string GetFilePath() {
		return GameDefine.EVO_INFO_DATA_PATH;
	}

	/// <summary>
	/// 暗号・復号クラス.
	/// </summary>
	protected override AESCrypt GetCrypt() {
		// The cipher is created on first use and cached in the inherited field.
		if ( this._aesCrypt != null )
		{
			return this._aesCrypt;
		}

		this._aesCrypt = UhihimeCryptManager.CreateCrypt ( GameDefine.TIPS_CRYPT_KEY );
		return this._aesCrypt;
	}

	public void Save( EvolutionMaterialDataDto saveData )
	{
		this._Save ( saveData );
	}

	public EvolutionMaterialDataDto Load()
	{
		return this._Load<EvolutionMaterialDataDto> ();
	}

}
