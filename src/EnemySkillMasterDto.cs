using System.Collections.Generic;
using static AndJsonDeserializer;

/// <summary>
/// Guest enemy skill master fixed length.<br/>
/// GuestEnemySkillMaster.csと共通のプロパティです.
/// </summary>
public class EnemySkillMasterDto
{
	public EnemySkillMasterDto ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="EnemySkillMasterDto"/> class.
	/// </summary>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="skillKey">Skill key.</param>
	/// <param name="name">名前 string id.</param>
	/// <param name="description">説明 string id.</param>
	/// <param name="displayType">エフェクト displayType id.</param>
	public EnemySkillMasterDto (int skillId, string skillKey, string name, string description, string displayType)
	{
		this.skillId = skillId;
		this.skillKey = skillKey;
		this.name = name;
		this.description = description;
		this.displayType = displayType;
	}
	
	/// <summary>
	/// 能力ID.
	/// </summary>
	public int skillId;
	
	/// <summary>
	/// 能力自体のパラメータを参照するキー：skillKey.
	/// </summary>
	public string skillKey;

	/// <summary>
	///  名前 string id.
	/// </summary>
	public string name;
	
	/// <summary>
	/// 説明 string id.
	/// </summary>
	public string description;
	
	/// <summary>
	/// エフェクト displayType id.
	/// </summary>
	public string displayType;

#region Json Deserialize
	/// <summary>
	/// Deselialize the specified v and jsonReader.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref List<EnemySkillMasterDto> v, JsonReader jsonReader)
	{
		v = null;
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return true;
		}
		List<EnemySkillMasterDto> result = new List<EnemySkillMasterDto> ();
		JsonArray jsonArray = new JsonArray (jsonReader);
		while (jsonArray.Read ()) {
			EnemySkillMasterDto info = new EnemySkillMasterDto ();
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
	public static bool Deselialize (ref EnemySkillMasterDto enemySkillMasterDto, JsonReader jsonReader)
	{	
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return false;
		}
		JsonObject jsonObject = new JsonObject (jsonReader);
		while (jsonObject.Read ()) {
			JsonString key = jsonObject.GetKey ();
			JsonString val = jsonObject.GetValue ();
			AndJsonDeserializer.ReadProperty (ref enemySkillMasterDto.skillId, "skillId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillMasterDto.skillKey, "skillKey", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillMasterDto.name, "name", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillMasterDto.description, "description", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillMasterDto.displayType, "displayType", ref key, ref val);
		}
		return true;
	}
#endregion
}
