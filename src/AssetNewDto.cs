/*
 * The asset/new response, read with the AndJson protocol. Deselialize walks the top-level object,
 * takes ver, and for the assets key reads a nested object whose keys are paths and whose values
 * the reflection reader fills into AssetObjectDto. The caller passes an existing instance, since
 * the fields are written into it.
 */
using System.Collections.Generic;

/// <summary>
/// 最新のアセット一覧（asset/new の応答）
/// </summary>
public class AssetNewDto
{
	/// <summary>応答の読み込み方式</summary>
	public static SgApiClient.ResponseProtocolType protocolType = SgApiClient.ResponseProtocolType.AndJson;

	/// <summary>アセットのバージョン</summary>
	public ulong ver;
	/// <summary>アセット（パス → アセット情報）</summary>
	public Dictionary<string, AssetObjectDto> assets;

	#region Json Deserialize
	/// <summary>
	/// [AndJson]デシリアライズ処理
	/// </summary>
	public static bool Deselialize(ref AssetNewDto assetNewDto, AndJsonDeserializer.JsonReader jsonReader)
	{
		if (jsonReader.IsNullOrEmpty())
		{
			return false;
		}
		AndJsonDeserializer.JsonObject jsonObject = new AndJsonDeserializer.JsonObject(jsonReader);
		while (jsonObject.Read())
		{
			AndJsonDeserializer.JsonString key = jsonObject.GetKey();
			AndJsonDeserializer.JsonString val = jsonObject.GetValue();
			AndJsonDeserializer.ReadProperty(ref assetNewDto.ver, "ver", ref key, ref val);
			if (AndJsonDeserializer.Validate(jsonObject, "assets"))
			{
				// The dictionary is recreated each time an assets key is met, so only the last one
				// read remains.
				assetNewDto.assets = new Dictionary<string, AssetObjectDto>();
				AndJsonDeserializer.JsonObject assetsObject = new AndJsonDeserializer.JsonObject(jsonReader);
				while (assetsObject.Read())
				{
					AssetObjectDto asset = null;
					// Entries that fail to read or are JSON null are left out rather than stored.
					if (AndJson.Deselialize(ref asset, jsonReader))
					{
						assetNewDto.assets[assetsObject.GetKey().ToString()] = asset;
					}
				}
			}
		}
		// Success depends only on the reader's error state, so missing keys still return true and
		// keep their defaults.
		return !jsonReader.IsError();
	}
	#endregion
}
