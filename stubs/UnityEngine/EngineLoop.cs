// Stand-in for the engine player's frame loop: scene objects, MonoBehaviour life cycle, coroutines, Invoke, Destroy, level loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameTime = 1f / 30f;
		// Milliseconds to sleep in a frame where a coroutine waits on outside work (a download), so frame counts stay meaningful.
		public static int ioWaitSleepMs = 2;

		static readonly List<GameObject> s_scene = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();
		static bool s_inFrame;


		sealed class Invocation { public MonoBehaviour owner; public string method; public float time, rate; public bool cancelled; }

		// ---- frame ----
		public static void Run(int frames) { for (int i = 0; i < frames; i++) Frame(); }
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++) { if (done()) return true; Frame(); }
			return done();
		}

		public static void Frame()
		{
			if (s_inFrame) throw new InvalidOperationException("EngineLoop.Frame called from inside a frame");
			s_inFrame = true;
			try
			{
				Application.ProcessLevelLoad();
				Time.BeginFrame();
				float dt = Time.deltaTime;
				ForEachBehaviour(mb => { if (!mb.m_started) { mb.m_started = true; object r = CallMethod(mb, "Start", null, false); if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, "Start"); } });
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					ForEachBehaviour(mb => { if (mb.m_started) CallMethod(mb, "FixedUpdate", null, false); });
					ResumeCoroutines(Coroutine.Wait.Fixed);
				}
				Time.deltaTime = dt;
				ForEachBehaviour(mb => { if (mb.m_started) CallMethod(mb, "Update", null, false); });
				RunInvokes();
				bool ioWait = ResumeCoroutines(Coroutine.Wait.Frame);
				ForEachBehaviour(mb => { if (mb.m_started) CallMethod(mb, "LateUpdate", null, false); });
				RenderCameras();
				ResumeCoroutines(Coroutine.Wait.EndOfFrame);
				// Delayed destroys take effect only here, after rendering and the end-of-frame
				// waits. Unity destroys them after the Update loop but before rendering.
				ProcessDestroyQueue();
				Input.EndFrame();
				s_coroutines.RemoveAll(c => c.m_done);
				if (ioWait && ioWaitSleepMs > 0) System.Threading.Thread.Sleep(ioWaitSleepMs);
			}
			finally { s_inFrame = false; }
		}

		// Stand-in only: a GUI pass (nothing is drawn, so OnGUI runs only when the device looks or taps): each active behaviour's OnGUI once; GUI.laidOut holds
		// what it laid out, and the button numbered tap of the object given (none: null) reports its press.
		public static void GUIPass(GameObject tapOwner, int tap)
		{
			GUI.laidOut.Clear();
			GUI.s_tapOwner = tapOwner;
			GUI.s_tap = tap;
			ForEachBehaviour(mb => { GUI.s_owner = mb.gameObject; CallMethod(mb, "OnGUI", null, false); });
			GUI.s_owner = GUI.s_tapOwner = null;
		}

		// Each enabled camera's render: nothing is drawn, but its image effects (behaviours with OnRenderImage) pass the screen's image on, in their order.
		static void RenderCameras()
		{
			foreach (GameObject go in SceneObjects())
			{
				Camera cam = go.m_destroyed || !go.activeInHierarchy ? null : go.GetComponent<Camera>();
				if (cam == null || !cam.enabled) continue;
				RenderTexture image = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					MethodInfo render = mb != null && mb.m_started && mb.isActiveAndEnabled ? mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
					if (render == null) continue;
					RenderTexture next = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
					try { render.Invoke(mb, new object[] { image, next }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
					image = next;
				}
			}
		}

		// Destroys every object and sets the clock back to 0 (for tests).
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects()) if (go.m_transform.m_parent == null) DestroyNow(go);
			s_scene.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			Time.ResetClock();
			Input.Reset();
			Application.ResetLevel();
		}

		public static void Quit() { foreach (GameObject go in SceneObjects()) go.SendMessage("OnApplicationQuit", SendMessageOptions.DontRequireReceiver); }

		static void ForEachBehaviour(Action<MonoBehaviour> action)
		{
			foreach (GameObject go in SceneObjects())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && mb.isActiveAndEnabled) action(mb);
				}
			}
		}

		// ---- scene ----
		// A GameObject outside the scene (a prefab or loaded asset): no life cycle until it is instantiated.
		public static GameObject CreateAsset(string name) { return new GameObject(name, false); }
		internal static void Register(GameObject go) { s_scene.Add(go); }
		internal static GameObject[] SceneObjects() { return s_scene.ToArray(); }

		internal static void RefreshTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray()) if (c is Behaviour) Refresh((Behaviour)c);
			foreach (Transform child in go.m_transform.m_children.ToArray()) RefreshTree(child.m_gameObject);
		}

		// Awake on first activation, then OnEnable / OnDisable as the behaviour's enabled-and-active state changes.
		internal static void Refresh(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			GameObject go = b.m_gameObject;
			if (mb == null || b.m_destroyed || !go.m_inScene || go.m_destroyed) return;
			bool active = go.activeInHierarchy;
			if (active && !b.m_awoken)
			{
				b.m_awoken = true;
				CallMethod(mb, "Awake", null, false);
				if (b.m_destroyed) return;
				active = go.activeInHierarchy;
			}
			bool on = active && b.m_enabled;
			if (on && !b.m_onEnabled) { b.m_onEnabled = true; CallMethod(mb, "OnEnable", null, false); }
			else if (!on && b.m_onEnabled) { b.m_onEnabled = false; CallMethod(mb, "OnDisable", null, false); }
			if (!active) StopCoroutines(mb, c => true);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		static void ProcessDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> e in s_destroyQueue.ToArray())
				if (e.Value <= Time.time) { s_destroyQueue.Remove(e); DestroyNow(e.Key); }
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = new List<GameObject>();
				CollectTree(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray())
						if (c is Behaviour && ((Behaviour)c).m_onEnabled) { ((Behaviour)c).m_onEnabled = false; CallMethod(c, "OnDisable", null, false); }
				foreach (GameObject g in tree)
					foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
				foreach (GameObject g in tree) { g.m_destroyed = true; s_scene.Remove(g); }
				Transform p = go.m_transform.m_parent;
				if (p != null) p.m_children.Remove(go.m_transform);
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (comp != null)
			{
				Behaviour b = comp as Behaviour;
				if (b != null && b.m_onEnabled) { b.m_onEnabled = false; CallMethod(b, "OnDisable", null, false); }
				DestroyComponent(comp);
				comp.m_gameObject.m_components.Remove(comp);
				return;
			}
			obj.m_destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.m_transform.m_children) CollectTree(child.m_gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_awoken) CallMethod(mb, "OnDestroy", null, false);
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
			}
			c.m_destroyed = true;
		}

		// ---- messages by reflection ----
		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo[] all = Methods(type, name);
			return all.Length > 0 ? all[0] : null;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			(Type, string) key = (type, name);
			MethodInfo[] found;
			if (s_methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) list.Add(m);
			found = list.ToArray();
			s_methods[key] = found;
			return found;
		}

		// Calls the named method (no parameter or one) on target; exceptions are logged as the player does.
		internal static object CallMethod(Component target, string name, object value, bool hasValue)
		{
			MethodInfo[] all = Methods(target.GetType(), name);
			if (all.Length == 0) return null;
			MethodInfo pick = Array.Find(all, m => m.GetParameters().Length == (value == null && !hasValue ? 0 : 1)
				&& (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value))) ?? all[0];
			object[] args = null;
			if (pick.GetParameters().Length == 1)
			{
				Type pt = pick.GetParameters()[0].ParameterType;
				object v = value;
				if (v != null && !pt.IsInstanceOfType(v)) { try { v = Convert.ChangeType(v, pt); } catch { Debug.LogError("Message " + name + " has the wrong parameter type"); return null; } }
				if (v == null && pt.IsValueType) v = Activator.CreateInstance(pt);
				args = new object[] { v };
			}
			try { return pick.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (owner.m_destroyed || !owner.m_gameObject.m_inScene || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("StartCoroutine: game object '" + owner.m_gameObject.name + "' is inactive");
				return null;
			}
			Coroutine co = new Coroutine(owner, routine, method);
			s_coroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines) if (c.m_owner == (object)owner && !c.m_done && match(c)) c.m_done = true;
		}

		static void Step(Coroutine co)
		{
			while (!co.m_done)
			{
				IEnumerator e = co.m_stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.m_done = true; return; }
				if (co.m_done) return;
				if (!more)
				{
					co.m_stack.Pop();
					if (co.m_stack.Count == 0) co.m_done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator && !(y is CustomYieldInstruction)) { co.m_stack.Push((IEnumerator)y); continue; }
				co.m_waitFor = y;
				co.m_frame = Time.frameCount;
				if (y is WaitForEndOfFrame) { s_coroutines.Remove(co); s_coroutines.Add(co); }	// the frame's end resumes its waits in the order of their yields
				if (y is WaitForSeconds) { co.m_wait = Coroutine.Wait.Seconds; co.m_resumeTime = Time.time + ((WaitForSeconds)y).m_seconds; }
				else if (y is WaitForEndOfFrame) co.m_wait = Coroutine.Wait.EndOfFrame;
				else if (y is WaitForFixedUpdate) co.m_wait = Coroutine.Wait.Fixed;
				else co.m_wait = Coroutine.Wait.Frame;
				return;
			}
		}

		// Resumes the coroutines whose wait is over in this phase; true when one still waits on outside work.
		static bool ResumeCoroutines(Coroutine.Wait phase)
		{
			bool ioWait = false;
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				if (co.m_owner.m_destroyed) { co.m_done = true; continue; }
				bool ready;
				if (co.m_wait == Coroutine.Wait.Seconds) ready = phase == Coroutine.Wait.Frame && co.m_frame < Time.frameCount && Time.time >= co.m_resumeTime;
				else if (co.m_wait != Coroutine.Wait.Frame) ready = co.m_wait == phase;
				else
				{
					Coroutine inner = co.m_waitFor as Coroutine;
					CustomYieldInstruction custom = co.m_waitFor as CustomYieldInstruction;
					ready = phase == Coroutine.Wait.Frame && co.m_frame < Time.frameCount && (inner == null || inner.m_done);
					if (ready && custom != null && custom.keepWaiting) { ready = false; ioWait = true; }
				}
				if (ready) Step(co);
			}
			return ioWait;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			s_invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, rate = rate });
		}
		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Invocation i in s_invokes) if (i.owner == (object)owner && (method == null || i.method == method)) i.cancelled = true;
			s_invokes.RemoveAll(i => i.cancelled);
		}
		static void RunInvokes()
		{
			foreach (Invocation i in s_invokes.ToArray())
			{
				for (int n = 0; n < 100 && !i.cancelled && !i.owner.m_destroyed && i.time <= Time.time; n++)
				{
					if (!i.owner.m_gameObject.activeInHierarchy) break;
					if (i.rate > 0f) i.time += i.rate; else i.cancelled = true;
					CallMethod(i.owner, i.method, null, false);
				}
				if (i.owner.m_destroyed) i.cancelled = true;
			}
			s_invokes.RemoveAll(i => i.cancelled);
		}
	}
}
