// Stands in for JsonFx.Json 1.x JsonWriter (static Serialize), over Newtonsoft.Json.
namespace JsonFx.Json
{
	public class JsonWriter
	{
		public static string Serialize(object data)
		{
			return Newtonsoft.Json.JsonConvert.SerializeObject(data, JsonFxSettings.Settings);
		}
	}
}
