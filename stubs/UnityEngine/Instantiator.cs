// Stand-in for the engine's object cloning (Object.Instantiate): a deep copy of a GameObject tree and its components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
	internal static class Instantiator
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Copies the tree under source; returns the map from each original object to its copy.
		internal static Dictionary<Object, Object> Copy(GameObject source, Vector3? position, Quaternion? rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			root.m_transform.m_localPosition = position ?? source.m_transform.position;
			root.m_transform.m_localRotation = rotation ?? source.m_transform.rotation;
			root.m_transform.m_localScale = source.m_transform.m_localScale;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map);
			EngineLoop.RefreshTree(root);
			return map;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(src.name);
			go.layer = src.layer;
			go.tag = src.tag;
			go.isStatic = src.isStatic;
			go.m_activeSelf = src.m_activeSelf;
			go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.m_transform] = go.m_transform;
			Transform t = go.m_transform, st = src.m_transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (parent != null) { t.m_parent = parent; parent.m_children.Add(t); }
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				if (c is Behaviour) ((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
				go.m_components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in st.m_children) CopyTree(child.m_gameObject, t, map, pairs);
			return go;
		}

		// Script fields are copied as the engine serializes them (public or [SerializeField], of a serializable type);
		// the stand-ins' own components copy all their fields.
		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				CopyDeclared(from, to, t, map, 0);
		}

		static void CopyDeclared(object from, object to, Type t, Dictionary<Object, Object> map, int depth)
		{
			bool engine = t.Assembly == typeof(Object).Assembly;
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType))) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
			}
		}

		// As the engine's serializer does for a new script: serialized strings, arrays, lists and [Serializable] classes are never null.
		internal static void FillSerialized(object obj, Type type, int depth = 0)
		{
			if (type.Assembly == typeof(Object).Assembly || depth > 7) return;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsLiteral || f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType) continue;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(ft)) continue;
					object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
						: ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(ft, true)
						: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(ft);
					f.SetValue(obj, v);
					if (!ft.IsArray && !ft.IsGenericType && ft != typeof(string)) FillSerialized(v, ft, depth + 1);
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Unlike Unity, whose serializer skips jagged arrays and nested containers, this
			// accepts an array or List whose element is itself an array or List, so such fields
			// are copied into a clone.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
			return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object uo = value as Object;
			if (uo != null) { Object mapped; return map.TryGetValue(uo, out mapped) ? mapped : value; }
			Type vt = value.GetType();
			if (vt.IsPrimitive || vt.IsEnum || value is string || depth > 7) return value;
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (a.Rank == 1) for (int i = 0; i < a.Length; i++) a.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(vt);
				foreach (object o in (IList)value) list.Add(CopyValue(o, map, depth + 1));
				return list;
			}
			// An engine class value that is not an Object, such as a GUIStyle, comes back as the
			// same instance, so the original and the clone share it; Unity's serializer gives the
			// clone its own copy.
			if (vt.Assembly == typeof(Object).Assembly || !Serializable(vt)) return value;
			// The copy takes the value's runtime type, so a field declared as a base class but
			// holding a subclass keeps the subclass in the clone; Unity's serializer, without
			// SerializeReference, copies such a field as its declared type.
			object copy = vt.IsValueType ? value : vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
			for (Type t = vt; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) CopyDeclared(value, copy, t, map, depth + 1);
			return copy;
		}

		sealed class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
