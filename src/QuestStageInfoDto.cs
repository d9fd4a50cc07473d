/*
 * Reads stage entries from JSON, as one object or an array, into a class holding area, order,
 * name, cost, map, battle count, floor type and an optional novel section. The single-object
 * reader gathers values into locals with defaults while walking the object. It then copies them
 * all onto the instance at once and turns the type text into a floor-type value. The array reader
 * calls it once per element.
 */
using System;
using System.Collections.Generic;

public class QuestStageInfoDto
{
    /// <summary>
    /// v is cleared first: null or empty JSON gives a null list with success, and a reader error
    /// after the array gives failure with v still null.
    /// </summary>
    public static Boolean Deselialize(ref List<QuestStageInfoDto> v, AndJsonDeserializer.JsonReader jsonReader)
    {
        v = null;
        if (jsonReader.IsNullOrEmpty() ||
                jsonReader.GetToken() == AndJsonDeserializer.JsonToken.Null)
        {
            return true;
        }
        List<QuestStageInfoDto> _v = new List<QuestStageInfoDto>();
        var jsonArray = new AndJsonDeserializer.JsonArray(jsonReader);
        while (jsonArray.Read())
        {
            QuestStageInfoDto _value = new QuestStageInfoDto();
            // The element's result is ignored, so a null element is added as an instance with
            // default values.
            QuestStageInfoDto.Deselialize(ref _value, jsonReader);
            _v.Add(_value);
        }
        if (jsonReader.IsError()) return false;
        v = _v;
        return true;
    }

    // [AndJson]デシリアライズ処理
    public static Boolean Deselialize(ref QuestStageInfoDto questAreaInfoDto, AndJsonDeserializer.JsonReader jsonReader)
    {
        if (jsonReader.IsNullOrEmpty() ||
                jsonReader.GetToken() == AndJsonDeserializer.JsonToken.Null)
        {
            // Null JSON counts as failure and leaves the instance untouched.
            return false;
        }

        int _areaId		= 0;
        int _id			= 0;
        int _order		= 0;
        string _name	= null;
        int _cost		= 0;
        int _mapId		= 0;
        int _battleCt	= 0;
        // A missing "type" key falls back to the NORMAL floor type's name, so the conversion on
        // assignment gets NORMAL's own text rather than null.
        string _type	= GameDefine.QuestFloorType.NORMAL.ToString();
        QuestStageNovelInfo _novel = null;

        var _jsonObject = new AndJsonDeserializer.JsonObject(jsonReader);

        while (_jsonObject.Read())
        {
            AndJsonDeserializer.JsonString _jsonKey = _jsonObject.GetKey();
            AndJsonDeserializer.JsonString _jsonValue = _jsonObject.GetValue();

            AndJsonDeserializer.ReadProperty(ref _areaId, "areaId", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _id, "id", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _order, "order", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _name, "name", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _cost, "cost", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _mapId, "mapId", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _battleCt, "battleCt", ref _jsonKey, ref _jsonValue);
            AndJsonDeserializer.ReadProperty(ref _type, "type", ref _jsonKey, ref _jsonValue);
            // When the current key is "novel", that section is read by a separate deserializer
            // from the same reader; without the key, novel stays null.
            if (AndJsonDeserializer.Validate(_jsonObject, "novel"))
            {
                AndJson.Deselialize(ref _novel, jsonReader);
            }
        }

        // Every property is overwritten, so keys missing from the JSON reset to the defaults above
        // instead of keeping old values.
        questAreaInfoDto.areaId		= _areaId;
        questAreaInfoDto.id			= _id;
        questAreaInfoDto.order		= _order;
        questAreaInfoDto.name		= _name;
        questAreaInfoDto.cost		= _cost;
        questAreaInfoDto.mapId		= _mapId;
        questAreaInfoDto.battleCt	= _battleCt;
        questAreaInfoDto.type		= GameDefine.QuestFloorTypeWithString(_type);
        questAreaInfoDto.novel      = _novel;
        return true;
    }

    public Int32 areaId { get; set; }
    public Int32 id { get; set; }
    public Int32 order { get; set; }
    public String name { get; set; }
    // SP消費
    public Int32 cost { get; set; }
    public Int32 mapId { get; set; }
    // バトルカウント
    public Int32 battleCt { get; set; }
    /// <summary>
    /// Holds the enum value converted from the JSON text by GameDefine.QuestFloorTypeWithString.
    /// </summary>
    public GameDefine.QuestFloorType type { get; set; }
    public QuestStageNovelInfo novel { get; set; }
}
