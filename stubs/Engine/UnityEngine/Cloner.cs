// Stand-in for Unity's Instantiate (not Unity API): a deep copy of a GameObject with its components
// and children. As Unity does, the copy takes the serialized fields (public fields of the game's
// types, every field of the engine's own types), and a reference to an object inside the copied
// hierarchy is pointed at its copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if ((object)go == null && (object)comp == null)
			{
				Object copy = original.MemberwiseCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy((object)go != null ? go : comp.gameObject, null, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map, 0);
			root.name = root.name + "(Clone)";
			root.instanceRoot = true;
			if (root.activeInHierarchy) WakeAll(root);
			return (object)go != null ? (Object)root : (Object)map[comp];
		}

		static GameObject Copy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject g = new GameObject(src.name);
			g.activeSelfFlag = src.activeSelfFlag;
			g.layer = src.layer;
			g.placeholder = src.placeholder;
			g.instanceRoot = src.instanceRoot;
			if (parent != null)
			{
				g.transform.parentTransform = parent;
				parent.children.Add(g.transform);
			}
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			map[src] = g;
			map[src.transform] = g.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(copy);
				if (copy is Behaviour) ((Behaviour)copy).isEnabled = ((Behaviour)c).isEnabled;
				if (copy is MonoBehaviour) Scene.RegisterBehaviour((MonoBehaviour)copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children) Copy(child.go, g.transform, map);
			return g;
		}

		static void WakeAll(GameObject g)
		{
			if (!g.activeInHierarchy) return;
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Scene.Wake((MonoBehaviour)c);
			foreach (Transform child in g.transform.children.ToArray()) WakeAll(child.go);
		}

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engine = IsEngineType(t);
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// Unlike Unity, a non-public field of a game type is never copied even when
					// marked [SerializeField], and a public field marked [NonSerialized] is still
					// copied.
					if (!engine && (!f.IsPublic || !Serialized(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, engine, depth));
				}
			}
		}

		// The field types Unity serializes in the game's classes.
		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly) return false;
			if (t.IsValueType) return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
		}

		static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth)
		{
			// A null stays null in the copy; in a game type's field, Unity's serializer would turn
			// a null array or list into an empty one and a null serializable class into a new
			// instance.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engine, depth), i);
				return copy;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) copy.Add(CopyValue(item, map, engine, depth));
				return copy;
			}
			if (v is EventDelegate) return ((EventDelegate)v).CopyFor(map);
			if (!engine && depth < 7 && !IsEngineType(t))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}
