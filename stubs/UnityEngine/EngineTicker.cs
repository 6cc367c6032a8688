// Stand-in for the engine's internal per-frame update of built-in components (animation, audio, navigation, particles).
using System.Collections.Generic;
namespace UnityEngine
{
	internal interface ITickable
	{
		void Tick(float dt);
	}

	// A hidden, load-surviving MonoBehaviour that advances the built-in components that asked for it.
	internal sealed class EngineTicker : MonoBehaviour
	{
		static EngineTicker s_instance;
		static readonly HashSet<ITickable> s_items = new HashSet<ITickable>();

		internal static void Register(ITickable item)
		{
			s_items.Add(item);
			Ensure();
		}

		internal static void Ensure()
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("EngineTicker");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<EngineTicker>();
			}
		}

		void Update()
		{
			PhysicsTriggers.Step();
			float dt = Time.deltaTime;
			foreach (ITickable item in new List<ITickable>(s_items))
			{
				Component c = item as Component;
				if (c == null || c.gameObject == null) { s_items.Remove(item); continue; }
				Behaviour b = c as Behaviour;
				if (b != null ? !b.isActiveAndEnabled : !(c.gameObject.m_inScene && c.gameObject.activeInHierarchy)) continue;
				item.Tick(dt);
			}
		}
	}
}
