using System.Collections.Generic;
using static AndJsonDeserializer;

/// <summary>
/// クエストエリア情報.
/// </summary>
public class QuestAreaInfoDto
{
	public QuestAreaInfoDto ()
	{
	}

	/// <summary>
	/// Gets or sets the identifier.
	/// </summary>
	/// <value>The identifier.</value>
	public int id {get;set;}
	
	/// <summary>
	/// Gets or sets the order.
	/// </summary>
	/// <value>The order.</value>
	public int order {get;set;}
	
	/// <summary>
	/// Gets or sets the name.
	/// </summary>
	/// <value>The name.</value>
	public string name {get;set;}
	
	/// <summary>
	/// Gets or sets the type of the quest.
	/// </summary>
	/// <value>The type of the quest.</value>
	public GameDefine.QuestType questType {get;set;}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="QuestAreaInfoDto"/> is once.
	/// </summary>
	/// <value><c>true</c> if once; otherwise, <c>false</c>.</value>
	public bool once {get;set;}

	/// <summary>
	/// Gets or sets the start time.
	/// </summary>
	/// <value>The start time.</value>
	public ulong startTime {get;set;}

	/// <summary>
	/// Gets or sets the end time.
	/// </summary>
	/// <value>The end time.</value>
	public ulong endTime {get; set;}

	/// <summary>
	/// Gets or sets the time.
	/// </summary>
	/// <value>The time.</value>
	public List<QuestAreaTimes> time {get;set;}

	/// <summary>
	/// Gets or sets the week.</summary>
	/// <value>The week.</value>
	public string week {get; set;}
	
	/// <summary>
	/// Gets or sets the state of the quest base.<br/>
	/// NONE, ERROR, SALE, NEW
	/// </summary>
	/// <value>The state of the quest base.</value>
	public GameDefine.QuestBaseState	questBaseState {get; set;}

	/// <summary>
	/// Gets or sets the type of the area.
	/// </summary>
	/// <value>The type of the area.</value>
	public GameDefine.QuestAreaType areaType {get;set;}
	
	/// <summary>
	/// Gets or sets the conditions.
	/// </summary>
	/// <value>The conditions.</value>
	public int conditions {get;set;}
	
	/// <summary>
	/// Gets or sets the start lv.
	/// </summary>
	/// <value>The start lv.</value>
	public int startLv {get;set;}

	/// <summary>
	/// Gets or sets the end lv.
	/// </summary>
	/// <value>The end lv.</value>
	public int endLv {get;set;}

	
#region Json Deserialize
	/// <summary>
	/// Deselialize the specified v and jsonReader.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool	Deselialize (ref List<QuestAreaInfoDto> v, JsonReader jsonReader)
	{
		v = null;
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return true;
		}
		List<QuestAreaInfoDto> result = new List<QuestAreaInfoDto> ();
		JsonArray jsonArray = new JsonArray (jsonReader);
		while (jsonArray.Read ()) {
			QuestAreaInfoDto info = new QuestAreaInfoDto ();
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
	/// Deselialize the specified info and jsonReader.
	/// </summary>
	/// <param name="info">Info.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref QuestAreaInfoDto questAreaInfoDto, JsonReader jsonReader)
	{	
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return false;
		}

		int i_id;
		int i_order;
		string s_name;
		string s_questType;
		bool b_once;
		ulong i_startTime;
		ulong i_endTime;
		List<QuestAreaTimes> qat_info;
		string s_week;
		string s_questBaseState;
		string s_areaType;
		int i_conditions;
		int i_startLv;
		int i_endLv;
		//ローカル変数初期化
		i_id = 0;
		i_order = 0;
		s_name = null;
		s_questType = GameDefine.QuestType.NORMAL.ToString();
		b_once = false;
		i_startTime = 0;
		i_endTime = 0;
		qat_info = null;
		s_week = null;
		s_questBaseState = GameDefine.QuestBaseState.NONE.ToString();
		s_areaType = GameDefine.QuestAreaType.NONE.ToString();
		i_conditions = 0;
		i_startLv = 0;
		i_endLv = 0;

		JsonObject jsonObject = new JsonObject (jsonReader);
		while (jsonObject.Read ()) {
			JsonString key = jsonObject.GetKey ();
			JsonString val = jsonObject.GetValue ();
			AndJsonDeserializer.ReadProperty (ref i_id, "id", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_order, "order", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref s_name, "name", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref s_questType, "questType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref b_once, "once", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_startTime, "startTime", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_endTime, "endTime", ref key, ref val);
			if (AndJsonDeserializer.Validate (jsonObject, "time")) {
				QuestAreaTimes.Deselialize (ref qat_info, jsonReader);
			}
			AndJsonDeserializer.ReadProperty (ref s_week, "week", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref s_questBaseState, "questBaseState", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref s_areaType, "areaType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_conditions, "conditions", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_startLv, "startLv", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref i_endLv, "endLv", ref key, ref val);
		}
		questAreaInfoDto.id = i_id;
		questAreaInfoDto.order = i_order;
		questAreaInfoDto.name = s_name;
		questAreaInfoDto.questType = GameDefine.QuestTypeWithString (s_questType);
		questAreaInfoDto.once = b_once;
		questAreaInfoDto.startTime = i_startTime;
		questAreaInfoDto.endTime = i_endTime;
		questAreaInfoDto.time = qat_info;
		questAreaInfoDto.week = s_week == null ? string.Empty : s_week;
		questAreaInfoDto.questBaseState = GameDefine.QuestBaseStateWithString (s_questBaseState);
		questAreaInfoDto.areaType = GameDefine.QuestAreaTypeWithString (s_areaType);
		questAreaInfoDto.conditions = i_conditions;
		questAreaInfoDto.startLv = i_startLv;
		questAreaInfoDto.endLv = i_endLv;
		return true;
	}
#endregion
}
