// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Instantiate, Find.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id = --s_nextId;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get { return m_name; } set { m_name = value; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { Object o = other as Object; return (other == null || !ReferenceEquals(o, null)) && this == o; }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineLoop.ScheduleDestroy(obj, t); }
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) EngineLoop.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			// Here a child object marks its whole root tree to be kept. Unity accepts only root
			// GameObjects, or components on them, and warns otherwise.
			if (go != null) go.transform.root.gameObject.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

		static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				// This is only a shallow copy, so reference fields stay shared with the original.
				// For example, a Material's property tables are shared, so changing the clone
				// changes the original. Unity's copy of such an object is independent.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = --s_nextId;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = Instantiator.Copy(go, position, rotation);
			return map[original];
		}

		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o); }
	}
}
