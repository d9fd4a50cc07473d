// Stands in for HTTP.JsonSerializer (UniWeb's JSON reader): Decode<T> with the same rules as the JsonFx stand-in.
namespace HTTP
{
	public static class JsonSerializer
	{
		public static T Decode<T>(string json)
		{
			return JsonFx.Json.JsonReader.Deserialize<T>(json);
		}
	}
}
