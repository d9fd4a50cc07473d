/*
 * Holds an area's opening window as two unsigned 64-bit times and reads them from a JSON reader,
 * either as one object or as an array. The array reader builds each element through the
 * single-object reader. It hands the list to the caller only when the reader reports no error
 * afterwards.
 */
using System;
using System.Collections.Generic;

public class QuestAreaTimes
{
	// エリア解放開始時間
	public UInt64 startDate;
	// エリア解放終了時間
	public UInt64 endDate;

	#region デシリアライズ処理
	// [AndJson]デシリアライズ処理
	public static Boolean Deselialize( ref List<QuestAreaTimes> v ,  AndJsonDeserializer.JsonReader jsonReader )
	{
		// The output is cleared first, so a null or empty value gives a null list with success,
		// and a failed read leaves null rather than a partial list.
		v = null;
		if( jsonReader.IsNullOrEmpty() ||
				jsonReader.GetToken() == AndJsonDeserializer.JsonToken.Null )
		{
			return true;
		}
		List<QuestAreaTimes> _v =  new List<QuestAreaTimes>();
		var jsonArray = new AndJsonDeserializer.JsonArray( jsonReader );
		while( jsonArray.Read() )
		{
			QuestAreaTimes _value = new QuestAreaTimes();
			// The element's result is ignored, so an element that is null in JSON is still added
			// with both times at zero.
			QuestAreaTimes.Deselialize( ref _value , jsonReader );
			_v.Add( _value );
		}
		if( jsonReader.IsError() ) return false;
		v = _v;
		return true;
	}

	// [AndJson]デシリアライズ処理
	public static Boolean Deselialize( ref QuestAreaTimes questAreaTimes , AndJsonDeserializer.JsonReader jsonReader )
	{
		if( jsonReader.IsNullOrEmpty() ||
				jsonReader.GetToken() == AndJsonDeserializer.JsonToken.Null )
		{
			// Unlike the list reader, a null value counts as failure here, and the instance is
			// left unchanged.
			return false;
		}

		var _jsonObject  = new AndJsonDeserializer.JsonObject( jsonReader );
		while( _jsonObject.Read() )
		{
			AndJsonDeserializer.JsonString _jsonKey   = _jsonObject.GetKey();
			AndJsonDeserializer.JsonString _jsonValue = _jsonObject.GetValue();

			// Both reads get every key together with the field name they answer to; the instance
			// passed in must not be null, since its fields are written directly.
			AndJsonDeserializer.ReadProperty( ref questAreaTimes.startDate, "startDate", ref _jsonKey, ref _jsonValue );
			AndJsonDeserializer.ReadProperty( ref questAreaTimes.endDate, "endDate", ref _jsonKey, ref _jsonValue );
		}

		return true;
	}
	#endregion
}
