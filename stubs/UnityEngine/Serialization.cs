// Stand-in for the Unity engine's serialization as Instantiate uses it: the tree is cloned and serialized fields copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Serialization
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("Instantiate: no object to copy");
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object o = (Object)Activator.CreateInstance(original.GetType(), true);
				Copy(original, o, map, 0);
				o.name = original.name + "(Clone)";
				return o;
			}
			GameObject root = Make(src, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform)) Copy(pair.Key, pair.Value, map, 0);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = position ?? src.transform.position;
			root.transform.localRotation = rotation ?? src.transform.rotation;
			Engine.AwakeTree(root);
			return (Object)map[original];
		}

		static GameObject Make(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.active = src.active;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			if (src.transform is RectTransform)
				((RectTransform)Engine.MakeRect(go)).sizeDelta = ((RectTransform)src.transform).sizeDelta;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				Engine.Attach(go, n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
			{
				Transform ct = Make(child.gameObject, map).transform;
				ct._parent = t;
				t.children.Add(ct);
			}
			return go;
		}

		static void Copy(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						f.SetValue(dst, Value(f.GetValue(src), map, depth));
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static object Value(object v, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (v == null) return null;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || (t.Namespace == "UnityEngine" && !t.IsArray)) return v;
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Value(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(Value(e, map, depth));
				return n;
			}
			// Plain nested objects deeper than seven levels become null here; Unity's serializer
			// stops at a depth of ten.
			if (depth >= 7) return null;
			object c = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			Copy(v, c, map, depth + 1);
			return c;
		}
	}
}
