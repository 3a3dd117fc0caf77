// Stand-in for scene and prefab content (not Unity API): when a MonoBehaviour is added to a blank
// placeholder, each unset public field holding a Unity object gets a blank placeholder named after
// the field (a child object, carrying the field's component type; nested to a limited depth, as
// fields can refer to each other). Fields named "...prefab..." (and atlases) hold assets: their
// placeholder is kept out of the scene but can be instantiated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Placeholders
	{
		const int MaxDepth = 5;
		static int depth;

		internal static void Fill(MonoBehaviour mb)
		{
			if (depth >= MaxDepth) return;
			depth++;
			try
			{
				foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.IsInitOnly || (object)f.GetValue(mb) != null) continue;
					Type t = f.FieldType;
					if (typeof(Object).IsAssignableFrom(t))
					{
						Object blank = Make(t, f.Name, mb.go);
						if ((object)blank != null) f.SetValue(mb, blank);
					}
					// As after Unity's deserialisation: no null strings, arrays or lists.
					else if (t == typeof(string)) f.SetValue(mb, "");
					else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(mb, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(mb, Activator.CreateInstance(t));
				}
			}
			finally
			{
				depth--;
			}
		}

		static readonly Dictionary<Type, bool> carriesData = new Dictionary<Type, bool>();

		// Whether the component holds one of the game's data objects in a public field (as a card
		// entry holds its card): the game sets it when it creates the entry from a prefab.
		internal static bool CarriesGameData(Type type)
		{
			bool result;
			if (carriesData.TryGetValue(type, out result)) return result;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type t = f.FieldType;
				if (!t.IsClass || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Object).Assembly || t.Assembly == typeof(object).Assembly) continue;
				if (typeof(IEnumerable).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) continue;
				if (t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Length > 0) result = true;
			}
			return carriesData[type] = result;
		}

		static Object Make(Type t, string fieldName, GameObject owner)
		{
			if (t.IsAbstract) return null;
			bool isAsset = fieldName.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || t == typeof(UIAtlas);
			if (t == typeof(GameObject)) return Child(fieldName, owner, isAsset);
			if (typeof(Component).IsAssignableFrom(t))
			{
				if (t == typeof(Component)) return null;
				GameObject g = Child(fieldName, owner, isAsset);
				return t == typeof(Transform) ? g.transform : g.AddComponent(t);
			}
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = fieldName;
			return o;
		}

		static GameObject Child(string name, GameObject owner, bool isAsset)
		{
			GameObject g = new GameObject(name);
			g.placeholder = true;
			g.layer = owner.layer;
			if (isAsset) g.asset = true;
			else g.transform.SetParent(owner.transform, false);
			return g;
		}
	}
}
