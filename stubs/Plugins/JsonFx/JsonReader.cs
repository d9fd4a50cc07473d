// Stands in for JsonFx.Json 1.x JsonReader (static Deserialize), over Newtonsoft.Json.
namespace JsonFx.Json
{
	public class JsonReader
	{
		public static T Deserialize<T>(string value)
		{
			return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Settings);
		}
	}
}
