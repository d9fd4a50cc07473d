using System.Collections.Generic;
using static AndJsonDeserializer;

/// <summary>
/// Guest enemy penalty master fixed length.<br/>
/// GuestEnemyPenalty.csと共通のプロパティです.
/// </summary>
public class EnemySkillInfoDto
{
	public EnemySkillInfoDto ()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="EnemySkillInfoDto"/> class.
	/// </summary>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="nextSkillId">Next skill identifier.</param>
	/// <param name="motionTimingType">Cast motion timing.</param>
	/// <param name="motionPercentage">Motion percentage.</param>
	/// <param name="count">Count.</param>
	/// <param name="value">Value.</param>
	/// <param name="turn">Turn.</param>
	public EnemySkillInfoDto (int skillId, int nextSkillId, string motionTimingType, int motionPercentage, int count, int value, int turn)
	{
		this.skillId = skillId;
		this.nextSkillId = nextSkillId;
		this.motionTimingType = motionTimingType;
		this.motionPercentage = motionPercentage;
		this.count = count;
		this.value = value;
		this.turn = turn;
	}

	/// <summary>
	/// 能力ID.
	/// </summary>
	public int skillId;

	/// <summary>
	/// 際限時に切り替わる能力のID：nextSkillID.
	/// </summary>
	public int nextSkillId;

	/// <summary>
	/// 能力をキャストしていいタイミング.
	/// </summary>
	public string motionTimingType;

	/// <summary>
	/// 確率.
	/// </summary>
	public int motionPercentage;

	/// <summary>
	/// 発動する回数	.
	/// </summary>
	public int count;

	/// <summary>
	/// その能力の使用（効果が発射）される基礎数値.
	/// </summary>
	public int value;

	/// <summary>
	/// 次に発動するまでの間隔（時間、ターン数、回数）.
	/// </summary>
	public int turn;

#region Json Deserialize
	/// <summary>
	/// Deselialize the specified v and jsonReader.
	/// </summary>
	/// <param name="v">V.</param>
	/// <param name="jsonReader">Json reader.</param>
	public static bool Deselialize (ref List<EnemySkillInfoDto> v, JsonReader jsonReader)
	{
		v = null;
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return true;
		}
		List<EnemySkillInfoDto> result = new List<EnemySkillInfoDto> ();
		JsonArray jsonArray = new JsonArray (jsonReader);
		while (jsonArray.Read ()) {
			EnemySkillInfoDto info = new EnemySkillInfoDto ();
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
	public static bool Deselialize (ref EnemySkillInfoDto enemySkillInfoDto, JsonReader jsonReader)
	{	
		if (jsonReader.IsNullOrEmpty () || jsonReader.GetToken () == JsonToken.Null) {
			return false;
		}
		JsonObject jsonObject = new JsonObject (jsonReader);
		while (jsonObject.Read ()) {
			JsonString key = jsonObject.GetKey ();
			JsonString val = jsonObject.GetValue ();
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.skillId, "skillId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.nextSkillId, "nextSkillId", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.motionTimingType, "motionTimingType", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.motionPercentage, "motionPercentage", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.count, "count", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.value, "value", ref key, ref val);
			AndJsonDeserializer.ReadProperty (ref enemySkillInfoDto.turn, "turn", ref key, ref val);
		}
		return true;
	}
#endregion
}
