/*
 * Fills any type from the AndJsonDeserializer token stream by reflection. JSON objects map keys to
 * public instance fields or writable properties by name or [JsonName], JSON arrays fill arrays or
 * generic lists, and scalars are converted from their text. Deselialize starts at the reader's
 * current token, and ReadValue recurses through ReadObject and ReadList for nested values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using JsonFx.Json;

/// <summary>
/// 専用のデシリアライズ処理を持たないクラスを AndJsonDeserializer で読む
/// （JsonFx と同じく公開フィールドと set のある公開プロパティ、[JsonName] に対応）
/// </summary>
public static class AndJson
{
	/// <summary>
	/// 現在のトークン（{ か [）から値を読む
	/// </summary>
	public static bool Deselialize<T>(ref T value, AndJsonDeserializer.JsonReader jsonReader)
	{
		// Empty input and a JSON null both leave value untouched and return false.
		if (jsonReader.IsNullOrEmpty() || jsonReader.GetToken() == AndJsonDeserializer.JsonToken.Null)
		{
			return false;
		}
		object v = ReadValue(typeof(T), jsonReader.GetToken(), AndJsonDeserializer.JsonString.Null, jsonReader);
		// Reader errors found during the recursive read also return false without assigning value.
		if (jsonReader.IsError())
		{
			return false;
		}
		value = (T)v;
		return true;
	}

	static object ReadValue(Type type, AndJsonDeserializer.JsonToken token, AndJsonDeserializer.JsonString value, AndJsonDeserializer.JsonReader jsonReader)
	{
		switch (token)
		{
		case AndJsonDeserializer.JsonToken.Null:
			return null;
		case AndJsonDeserializer.JsonToken.CurlyOpen:
			return ReadObject(type, jsonReader);
		case AndJsonDeserializer.JsonToken.SquaredOpen:
			return ReadList(type, jsonReader);
		}
		// Strings are returned as they are. Enums accept a number or a member name ("2" or a
		// name), and everything else goes through Convert.ChangeType with the invariant culture,
		// so "1.5" parses the same on any device locale.
		string s = value.ToString();
		if (type == typeof(string))
		{
			return s;
		}
		if (type.IsEnum)
		{
			int n;
			return int.TryParse(s, out n) ? Enum.ToObject(type, n) : Enum.Parse(type, s);
		}
		return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	static object ReadObject(Type type, AndJsonDeserializer.JsonReader jsonReader)
	{
		// Passing true allows a non-public parameterless constructor.
		object obj = Activator.CreateInstance(type, true);
		AndJsonDeserializer.JsonObject jsonObject = new AndJsonDeserializer.JsonObject(jsonReader);
		while (jsonObject.Read())
		{
			string key = jsonObject.GetKey().ToString();
			// For each key every public instance member is scanned, and the first writable field
			// or property whose name or JsonName matches takes the value. A key with no matching
			// member sets nothing.
			foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				if ((field == null && (property == null || !property.CanWrite)) || KeyOf(member) != key)
				{
					continue;
				}
				object v = ReadValue(field != null ? field.FieldType : property.PropertyType, jsonObject.GetToken(), jsonObject.GetValue(), jsonReader);
				// A JSON null leaves the member at its default instead of assigning null.
				if (v == null)
				{
					break;
				}
				if (field != null)
				{
					field.SetValue(obj, v);
				}
				else
				{
					property.SetValue(obj, v, null);
				}
				break;
			}
		}
		return obj;
	}

	static object ReadList(Type type, AndJsonDeserializer.JsonReader jsonReader)
	{
		// Arrays are gathered in an ArrayList and converted at the end. Other types must be
		// constructible IList types with one generic argument, such as List<T>.
		IList list = type.IsArray ? new ArrayList() : (IList)Activator.CreateInstance(type);
		Type itemType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
		AndJsonDeserializer.JsonArray jsonArray = new AndJsonDeserializer.JsonArray(jsonReader);
		while (jsonArray.Read())
		{
			list.Add(ReadValue(itemType, jsonArray.GetToken(), jsonArray.GetValue(), jsonReader));
		}
		return type.IsArray ? ((ArrayList)list).ToArray(itemType) : list;
	}

	static string KeyOf(MemberInfo member)
	{
		// Inherited JsonName attributes count too, and without one the member's own name is the
		// key.
		JsonNameAttribute name = (JsonNameAttribute)Attribute.GetCustomAttribute(member, typeof(JsonNameAttribute), true);
		return (name != null) ? name.Name : member.Name;
	}
}
