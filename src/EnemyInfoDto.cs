/*
 * Reads enemy entries from JSON through AndJsonDeserializer, either one object or an array of
 * them. The list overload walks the array, fills a fresh EnemyInfoDto for each element through the
 * single-object overload, and hands back the list only when the reader reports no error. The
 * single-object overload collects objType, id and name into locals and copies them to the
 * inherited fields once the object has been read.
 */
using System.Collections.Generic;
using static AndJsonDeserializer;

/// <summary>
/// 展開敵情報DTO.
/// </summary>
public class EnemyInfoDto : BattleObjectInfo
{

	public EnemyInfoDto ()
	{
	}

	#region Json Deserialize
	/// <summary>
	/// 敵情報の配列をデシリアライズする.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref List<EnemyInfoDto> v, JsonReader jsonReader)
	{
		// v stays null when the array is missing or JSON null, and that case still counts as
		// success.
		v = null;
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return true;
		}

		List<EnemyInfoDto> result = new List<EnemyInfoDto> ();
		JsonArray jsonArray = new JsonArray (jsonReader);
		while (jsonArray.Read ()) {
			EnemyInfoDto info = new EnemyInfoDto ();
			Deselialize (ref info, jsonReader);
			result.Add (info);
		}
		if (!jsonReader.IsError ()) {
			v = result;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 敵情報をデシリアライズする.
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref EnemyInfoDto enemyInfoDto, JsonReader jsonReader)
	{	
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return false;
		}
		// objType starts as the name of NONE, so an object without an objType key converts to NONE
		// below.
		string tarceType_objType = GameDefine.BattleObjType.NONE.ToString ();
		int tarceType_id = 0;
		string tarceType_name = null;

		JsonObject jsonObject = new JsonObject (jsonReader);
		while (jsonObject.Read ()) {
			JsonString key = jsonObject.GetKey ();
			JsonString val = jsonObject.GetValue ();
			AndJsonDeserializer.ReadProperty (ref tarceType_objType, "objType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref tarceType_id, "id", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref tarceType_name, "name", ref key, ref val);
		}
		enemyInfoDto.battleObjType = GameDefine.battleObjTypeWithString (tarceType_objType);
		enemyInfoDto.id = tarceType_id;
		enemyInfoDto.name = tarceType_name;
		return true;
	}
	#endregion
}
