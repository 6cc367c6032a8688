// Stand-in for UnityEngine.GameObject: components, activation, tags and layers, messages, scene look-ups.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true, m_inScene, m_keepOnLoad;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components) AddComponent(t);
		}
		// A GameObject outside the scene (a prefab or loaded asset): no life cycle until it is instantiated.
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			m_inScene = inScene;
			if (inScene) EngineLoop.Register(this);
		}

		internal static GameObject CreateAsset(string name) { return new GameObject(name, false); }

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any int is stored here, while Unity reports an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		/// <summary>
		/// This stub accepts any string and turns null into Untagged, while Unity throws for a tag
		/// that is not defined in its tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value ?? "Untagged"; } }

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			EngineLoop.RefreshTree(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types) if (t != null && GetComponent(t) == null) AddComponent(t);
			if (componentType == typeof(Transform)) return m_transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			Instantiator.FillSerialized(c, componentType);
			m_components.Add(c);
			if (c is Behaviour) EngineLoop.Refresh((Behaviour)c);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in m_components) if (c is T) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { return Collect<T>(false, false); }
		public T GetComponentInChildren<T>() { T[] all = Collect<T>(true, false); return all.Length > 0 ? all[0] : default(T); }
		public Component GetComponentInChildren(Type type) { Component[] all = GetComponentsInChildren(type, false); return all.Length > 0 ? all[0] : null; }
		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return ToComponents(Collect<object>(true, includeInactive), type); }

		static Component[] ToComponents(object[] all, Type type)
		{
			List<Component> list = new List<Component>();
			foreach (object o in all) if (type.IsInstanceOfType(o)) list.Add((Component)o);
			return list.ToArray();
		}
		T[] Collect<T>(bool children, bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, children, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components) if (c is T) list.Add((T)(object)c);
			if (children) foreach (Transform child in m_transform.m_children) child.m_gameObject.Collect(list, true, includeInactive);
		}

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		bool Deliver(string methodName, object value)
		{
			if (m_destroyed || !activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour && !c.m_destroyed && EngineLoop.FindMethod(c.GetType(), methodName) != null)
				{
					any = true;
					EngineLoop.CallMethod(c, methodName, value, false);
				}
			return any;
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.name != parts[0] || !go.activeInHierarchy || (rooted && go.m_transform.m_parent != null)) continue;
				Transform t = parts.Length == 1 ? go.m_transform : go.m_transform.Find(parts[1]);
				if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// An undefined tag only gives an empty array in this stub, unlike Unity, which throws for
		/// a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in EngineLoop.SceneObjects()) if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}
	}
}
