// Stand-in for UnityEngine.Component / Behaviour / MonoBehaviour: components on a GameObject, enabling, coroutines, Invoke.
using System;
using System.Collections;
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return ReferenceEquals(m_gameObject, null) ? null : m_gameObject.m_transform; } }
		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return m_gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return m_gameObject.GetComponentsInChildren(type, false); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;
		internal bool m_awoken, m_started, m_onEnabled;
		public bool enabled
		{
			get { return m_enabled; }
			set { if (m_enabled == value) return; m_enabled = value; EngineLoop.Refresh(this); }
		}
		/// <summary>
		/// This is internal in this stub, while Unity's Behaviour makes isActiveAndEnabled public.
		/// </summary>
		internal bool isActiveAndEnabled { get { return m_enabled && !m_destroyed && m_gameObject.activeInHierarchy && m_gameObject.m_inScene; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = EngineLoop.CallMethod(this, methodName, value, true);
			if (!(r is IEnumerator)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return EngineLoop.StartCoroutine(this, (IEnumerator)r, methodName);
		}
		public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.m_method == methodName); }
		public void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineLoop.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineLoop.CancelInvoke(this, methodName); }

	}
}
