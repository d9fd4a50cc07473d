// Stand-in for Unity 4's UnityEngine (what a scene or prefab would have wired into serialized fields): written from how src/ calls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Blank placeholders for serialized fields: a null GameObject/Component field gets a blank child named after it,
	/// arrays and lists become empty, strings "" and [Serializable] classes a new instance (filled the same way), as Unity's serializer leaves them.
	/// An array or list gets the blanks the host says the prefab wires in (EngineHost.PrefabArrays), a string the text it says the prefab holds (EngineHost.PrefabTexts).
	/// A field named as a prefab ("...Prefab...") refers to a prefab asset instead: one blank placeholder asset per field, not in the scene.
	/// </summary>
	internal static class Placeholders
	{
		const int MaxDepth = 4;
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<FieldInfo, Object> s_prefabs = new Dictionary<FieldInfo, Object>();
		internal static void ClearPrefabs() => s_prefabs.Clear();

		static Object Prefab(FieldInfo f)
		{
			if (s_prefabs.TryGetValue(f, out Object p)) return p;
			s_prefabs[f] = null; // a prefab that holds itself stays null inside
			var go = new GameObject(f.Name, null, true) { _placeholder = true };
			return s_prefabs[f] = f.FieldType == typeof(GameObject) ? go : go.AddComponentInternal(f.FieldType, 0);
		}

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

		internal static void Fill(Component c, int depth) => Fill(c, c, depth);

		/// <summary>
		/// An array or list field: empty, or as many blanks as the host says the prefab wires in (EngineHost.PrefabArrays):
		/// children field0, field1 ..., or [Serializable] classes whose blanks go under such a child; or the blanks of the
		/// other fields the host names for it (EngineHost.PrefabLists).
		/// </summary>
		static System.Collections.IList Elements(FieldInfo f, Component c, int depth)
		{
			Type ft = f.FieldType, et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
			EngineHost.PrefabArrays.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n);
			if (EngineHost.PrefabLists.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string[] fields)) n = fields.Length;
			if (depth >= MaxDepth || !(et == typeof(GameObject) || et == typeof(Transform) || Engine.CanAdd(et) || IsSerializableClass(et))) n = 0;
			var a = ft.IsArray ? Array.CreateInstance(et, n) : (System.Collections.IList)Activator.CreateInstance(ft);
			for (int i = 0; i < n; i++)
			{
				var child = fields != null ? Child(c, fields[i]) : new GameObject(f.Name + i, c.transform, false);
				object e = et == typeof(GameObject) ? child : IsSerializableClass(et) ? Filled(et, child.transform, depth + 1) : (object)child.AddComponentInternal(et, depth + 1);
				if (ft.IsArray) a[i] = e;
				else a.Add(e);
			}
			return a;
		}

		static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && t.Assembly != typeof(object).Assembly
			&& !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

		/// <summary>A new [Serializable] class with its fields filled (their blanks under c).</summary>
		static object Filled(Type t, Component c, int depth)
		{
			object inner = Activator.CreateInstance(t);
			Fill(inner, c, depth);
			return inner;
		}

		/// <summary>Fills the fields of o: the component c itself or a [Serializable] class it holds (its blanks go under c).</summary>
		static void Fill(object o, Component c, int depth)
		{
			foreach (FieldInfo f in SerializedFields(o.GetType()))
			{
				if (f.GetValue(o) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(o, EngineHost.PrefabTexts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string text) ? text : "");
				else if (ft.IsArray || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Elements(f, c, depth));
				else if (f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 && (ft == typeof(GameObject) || Engine.CanAdd(ft))) f.SetValue(o, Prefab(f));
				else if (depth >= MaxDepth) continue;
				else if (ft == typeof(GameObject)) f.SetValue(o, Child(c, f.Name));
				else if (Engine.CanAdd(ft) && !ft.IsAssignableFrom(c.GetType()) || ft == typeof(Transform))
				{
					GameObject child = Child(c, f.Name);
					f.SetValue(o, child.FindComponent(ft) ?? child.AddComponentInternal(ft, depth + 1));
				}
				else if (IsSerializableClass(ft)) f.SetValue(o, Filled(ft, c, depth + 1));
			}
		}
	}
}
