/*
 * Holds one mission's fields as read from JSON and maps its condition type to the name of a
 * mission icon sprite. The list overload of Deselialize creates one MissionInfoDto per array
 * element, fills it through the single-object overload, and hands back the list only if the reader
 * ends without error. The single-object overload writes each recognised key straight into the
 * instance's fields and passes the nested itemData array to AndJson.Deselialize on the same
 * reader.
 */
using System;
using System.Collections.Generic;
using static AndJsonDeserializer;

/// <summary>
/// ミッション情報用DTO.
/// </summary>
[Serializable]
public class MissionInfoDto
{
	/// <summary>ミッションID.
	public int id;
	/// <summary>表示順.
	public int displayOrder;
	/// <summary>エリアID.
	public int areaId;
	/// <summary>ステージID.
	public int stageId;
	/// <summary>先行ミッションID.
	public int preId;
	/// <summary>ミッション表示形態.
	public string missionVisualType;
	/// <summary>ミッション表示状態.
	public string missionDisplayState;
	/// <summary>ミッション条件.
	public string missionConditionType;
	/// <summary>タイトル.
	public string title;
	/// <summary>メッセージ.
	public string message;
	/// <summary>ItemID.
	public List<ItemData> itemData;
	/// <summary>数値.
	public int value;
	/// <summary>開始時間.
	public ulong startDate;
	/// <summary>終了時間.
	public ulong endDate;

	/// <summary>
	/// Initializes a new instance of the <see cref="MissionInfoDto"/> class.
	/// </summary>
	public MissionInfoDto()
	{
	}
	
	/// <summary>
	/// ミッションタイプアイコンの貼り付けている画像名をもらう.
	/// </summary>
	/// <value>The quest mark sprite.</value>
	public string ConditionTypeMarkSpriteName {
		get {
			// The stored string is parsed into the enum on every read and nothing is cached, so a
			// change to missionConditionType shows up at once.
			GameDefine.MissionConditionType type = GameDefine.MissionConditionTypeWithString (missionConditionType);
			switch (type) {
			case GameDefine.MissionConditionType.PERFECT:
			case GameDefine.MissionConditionType.COMBO:
			case GameDefine.MissionConditionType.RARE_BOSS:
			case GameDefine.MissionConditionType.QUEST_CLEAR:
				return "mission_condition_type_mark_quest";
			case GameDefine.MissionConditionType.PRINCESS_LEVELUP:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_N2:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_N3:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_R2:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_R3:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_HR2:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_HR3:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_SR2:
			case GameDefine.MissionConditionType.PRINCESS_EVOLUTION_SR3:
			case GameDefine.MissionConditionType.PICTORIAL_BOOK:
				return "mission_condition_type_mark_princess";
			case GameDefine.MissionConditionType.TOTAL_LOGIN:
			case GameDefine.MissionConditionType.CONTINUE_LOGIN:
			case GameDefine.MissionConditionType.VERSION_UP:
			// Login, version-up and prince-level types share the default branch, so any enum value
			// not named in another case also gets the prince mark.
			case GameDefine.MissionConditionType.PRINCE_LV:
			default:
				return "mission_condition_type_mark_prince";
			// Cases placed after default still match normally; for example, "SCORE" parses to
			// SCORE and yields the score mark, not the prince mark.
			case GameDefine.MissionConditionType.SCORE:
				return "mission_condition_type_mark_score";
			case GameDefine.MissionConditionType.CROWN:
				return "mission_condition_type_mark_crown";
			}
		}
	}

#region Json Deserialize
	/// <summary>
	/// Deselialize the specified v and jsonReader.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool 	Deselialize (ref List<MissionInfoDto> v, JsonReader jsonReader)
	{
		// v is cleared first, and a missing or JSON-null array returns true with v left null.
		v = null;
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return true;
		}
		List<MissionInfoDto> result = new List<MissionInfoDto> ();
		JsonArray jsonArray = new JsonArray (jsonReader);
		while (jsonArray.Read ()) {
			MissionInfoDto info = new MissionInfoDto ();
			// The element's own return value is not consulted, so the entry is added to the list
			// either way.
			Deselialize (ref info, jsonReader);
			result.Add (info);
		}
		// Only the reader's error state decides success, and on failure v stays null even though
		// elements were parsed.
		if (!jsonReader.IsError ()) {
			v = result;
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Deselialize the specified info and jsonReader.
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref MissionInfoDto missionInfoDto, JsonReader jsonReader)
	{	
		// Unlike the list overload, a null or empty input here returns false and leaves the
		// instance untouched.
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return false;
		}
		JsonObject jsonObject = new JsonObject (jsonReader);
		while (jsonObject.Read ()) {
			JsonString key = jsonObject.GetKey ();
			JsonString val = jsonObject.GetValue ();
			// Each key/value pair is offered to every ReadProperty call, and each call is bound to
			// one JSON key name and its matching field.
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.id, "id", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.displayOrder, "displayOrder", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.areaId, "areaId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.stageId, "stageId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.preId, "preId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.missionVisualType, "missionVisualType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.missionDisplayState, "missionDisplayState", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.missionConditionType, "missionConditionType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.title, "title", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.message, "message", ref key, ref val);
			// itemData holds an array rather than a scalar, so it is parsed from the same
			// jsonReader that the object loop reads, which fills the itemData list in place.
			if (AndJsonDeserializer.Validate (jsonObject, "itemData")) {
				AndJson.Deselialize (ref missionInfoDto.itemData, jsonReader);
			}
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.value, "value", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.startDate, "startDate", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref missionInfoDto.endDate, "endDate", ref key, ref val);
		}
		return true;
	}
#endregion
}
