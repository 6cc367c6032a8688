// Stand-in for the engine's physics (colliders, CharacterController, Physics queries): shapes give world bounds, triggers report bounds overlaps, scene queries hit nothing, nothing is simulated.
using System.Collections.Generic;
namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags { None = 0 }

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collider : Component
	{
		bool m_isTrigger;
		public bool enabled = true;
		// A trigger reports overlaps with moving bodies (see PhysicsTriggers).
		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; if (value) EngineTicker.Ensure(); }
		}

		// Local centre and size of the shape before the transform's scale.
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		// World axis-aligned bounds of the shape, from the transform.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				if (t == null) return new Bounds();
				Vector3 c = LocalCenter, h = LocalSize * 0.5f;
				Bounds b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
				return b;
			}
		}

		// Ray against this collider's bounds.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float d;
			if (!enabled || !bounds.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo.distance = d;
			hitInfo.point = ray.GetPoint(d);
			hitInfo.collider = this;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 LocalSize { get { return Vector3.one * (radius * 2f); } }
	}

	public class MeshCollider : Collider
	{
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	// Moves its transform as asked, with no collisions but the ground's edges (NavMesh.OnGround); it always stands on the ground.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); } }
		public bool isGrounded { get { return true; } }

		public CollisionFlags Move(Vector3 motion)
		{
			if (enabled) transform.position = NavMesh.OnGround(transform.position + motion);
			return CollisionFlags.None;
		}
	}

	public class ControllerColliderHit
	{
		public Collider collider;
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	// Trigger messages by bounds overlap: a trigger collider and a collider on an object with a
	// CharacterController get OnTriggerEnter / OnTriggerStay / OnTriggerExit, once a frame.
	internal static class PhysicsTriggers
	{
		static HashSet<KeyValuePair<Collider, Collider>> s_contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Step()
		{
			List<Collider> movers = new List<Collider>(), triggers = new List<Collider>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				bool moving = false;
				foreach (Component c in go.m_components) if (c is CharacterController) moving = true;
				foreach (Component c in go.m_components)
				{
					Collider col = c as Collider;
					if (col == null || !col.enabled) continue;
					if (col.isTrigger) triggers.Add(col);
					else if (moving) movers.Add(col);
				}
			}
			if (triggers.Count == 0 && s_contacts.Count == 0) return;
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (Collider t in triggers)
			{
				Bounds tb = t.bounds;
				foreach (Collider m in movers)
				{
					if (m.gameObject == t.gameObject || !tb.Intersects(m.bounds)) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(t, m);
					now.Add(pair);
					string msg = s_contacts.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
					Send(t, msg, m);
					Send(m, msg, t);
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in s_contacts)
			{
				if (now.Contains(pair)) continue;
				Send(pair.Key, "OnTriggerExit", pair.Value);
				Send(pair.Value, "OnTriggerExit", pair.Key);
			}
			s_contacts = now;
		}

		static void Send(Collider to, string message, Collider other)
		{
			if (to != null && other != null && to.gameObject != null && !to.gameObject.m_destroyed)
				to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}

	// Scene queries: there is no collision world here, so nothing is hit.
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
	}
}
