// Stands in for JsonFx.Json 1.x's mapping rules (members, [JsonName], enums, untyped values), as Newtonsoft.Json settings.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	internal static class JsonFxSettings
	{
		/// <summary>JsonFx 1.x: 公開フィールドと set のある公開プロパティ、[JsonName]、列挙型は名前で書き名前か数値で読む</summary>
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new Resolver(),
			Converters = { new StringEnumConverter(), new UntypedConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
			DateParseHandling = DateParseHandling.None,
			MissingMemberHandling = MissingMemberHandling.Ignore,
		};

		private class Resolver : DefaultContractResolver
		{
			public Resolver()
			{
				IgnoreSerializableInterface = true;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				var names = new HashSet<string>();
				foreach (PropertyInfo p in objectType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && names.Add(KeyOf(p)))
						members.Add(p);
				}
				foreach (FieldInfo f in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					if (names.Add(KeyOf(f)))
						members.Add(f);
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.PropertyName = KeyOf(member);
				property.Ignored = false;
				property.Readable = true;
				property.Writable = true;
				// null は読み飛ばし、値型のメンバーは既定値のまま
				property.NullValueHandling = NullValueHandling.Ignore;
				return property;
			}

			private static string KeyOf(MemberInfo member)
			{
				var name = member.GetCustomAttribute<JsonNameAttribute>(true);
				return name != null ? name.Name : member.Name;
			}
		}

		/// <summary>object 型の値: JsonFx と同じく Dictionary&lt;string, object&gt;、object[]、int/long/double、string、bool</summary>
		private class UntypedConverter : JsonConverter
		{
			public override bool CanWrite { get { return false; } }

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(object);
			}

			public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				switch (reader.TokenType)
				{
				case JsonToken.StartObject:
					var dictionary = new Dictionary<string, object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndObject)
					{
						string key = (string)reader.Value;
						reader.Read();
						dictionary[key] = ReadJson(reader, objectType, null, serializer);
					}
					return dictionary;
				case JsonToken.StartArray:
					var list = new List<object>();
					while (reader.Read() && reader.TokenType != JsonToken.EndArray)
						list.Add(ReadJson(reader, objectType, null, serializer));
					return list.ToArray();
				case JsonToken.Integer:
					if (reader.Value is long l)
						return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l;
					return Convert.ToDouble(reader.Value);
				default:
					return reader.Value;
				}
			}

			public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
