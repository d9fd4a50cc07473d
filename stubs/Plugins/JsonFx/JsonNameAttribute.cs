// Stands in for JsonFx.Json 1.x JsonNameAttribute: the JSON key of a field or property.
using System;

namespace JsonFx.Json
{
	[AttributeUsage(AttributeTargets.All)]
	public class JsonNameAttribute : Attribute
	{
		public JsonNameAttribute(string jsonName)
		{
			Name = jsonName;
		}

		public string Name { get; set; }
	}
}
