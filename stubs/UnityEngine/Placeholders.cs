// Stand-in for Unity 4's UnityEngine (what a scene or prefab would have wired into serialized fields): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Blank placeholders for serialized fields: a null GameObject/Component field gets a blank child named after it,
	/// arrays and lists become empty, strings "" and [Serializable] classes a new instance, as Unity's serializer leaves them.
	/// </summary>
	internal static class Placeholders
	{
		const int MaxDepth = 3;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		static FieldInfo[] SerializedFields(Type type)
		{
			if (s_fields.TryGetValue(type, out var fs)) return fs;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))));
			return s_fields[type] = list.ToArray();
		}

		/// <summary>The child of that name the scene already holds (the object the field is wired to), else a new blank one.</summary>
		static GameObject Child(Component c, string name) =>
			c.transform._children.Select(t => t.gameObject).FirstOrDefault(go => go.name == name) ?? new GameObject(name, c.transform, false);

		internal static void Fill(Component c, int depth)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(c, "");
				else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
				else if (depth >= MaxDepth) continue;
				else if (ft == typeof(GameObject)) f.SetValue(c, Child(c, f.Name));
				else if (Engine.CanAdd(ft) && !ft.IsAssignableFrom(c.GetType()) || ft == typeof(Transform))
				{
					GameObject child = Child(c, f.Name);
					f.SetValue(c, child.FindComponent(ft) ?? child.AddComponentInternal(ft, depth + 1));
				}
				else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && ft.Assembly != typeof(object).Assembly
					&& !typeof(Object).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					f.SetValue(c, Activator.CreateInstance(ft));
			}
		}
	}
}
