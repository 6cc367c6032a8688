// Stand-in for the engine's navigation (NavMesh, NavMeshPath, NavMeshAgent): the ground laid (the colliders on the "Ground" layer; with none, the whole world) is walkable, paths are straight lines.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public sealed class NavMeshPath
	{
		internal Vector3[] m_corners = new Vector3[0];
		public NavMeshPath() { }
		public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
		internal void ClearCorners() { m_corners = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
	}

	public static class NavMesh
	{
		static readonly List<string> s_layers = new List<string> { "Default", "Not Walkable", "Jump" };

		// A straight path from source to target, always complete.
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.m_corners = new Vector3[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		// The nearest point on the ground laid.
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = OnGround(sourcePosition) };
			return true;
		}

		static List<Collider> s_ground = new List<Collider>();
		static double s_groundTime = -1;
		// The point given kept over the ground laid (its level's walls): across to the nearest ground's edge when off it, its height kept. The ground is looked up once a frame (the device's clock tells frames apart).
		internal static Vector3 OnGround(Vector3 p)
		{
			if (s_groundTime != Time.deviceTime)
			{
				s_groundTime = Time.deviceTime;
				s_ground.Clear();
				int layer = LayerMask.NameToLayer("Ground");
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					Collider c = go.layer == layer && !go.m_destroyed && go.activeInHierarchy ? go.collider : null;
					if (c != null && c.enabled) s_ground.Add(c);
				}
			}
			Vector3 near = p;
			float best = float.MaxValue;
			foreach (Collider c in s_ground)
			{
				Bounds b = c.bounds;
				Vector3 q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), p.y, Mathf.Clamp(p.z, b.min.z, b.max.z));
				if ((q - p).sqrMagnitude < best) { best = (q - p).sqrMagnitude; near = q; }
			}
			return near;
		}
		// Nothing blocks the way: no hit, and the hit position is the target.
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}
		// Layer names are numbered in the order first asked for, after the built-in ones.
		public static int GetNavMeshLayerFromName(string layerName)
		{
			int i = s_layers.IndexOf(layerName);
			if (i < 0) { if (s_layers.Count >= 32) return -1; s_layers.Add(layerName); i = s_layers.Count - 1; }
			return i;
		}
	}

	// Walks its transform straight to the destination at `speed`, on the ground laid.
	public sealed class NavMeshAgent : Behaviour, ITickable
	{
		NavMeshPath m_pathData = new NavMeshPath();
		int m_ownerId;
		// A copy made by Instantiate starts with no path.
		NavMeshPath m_path
		{
			get { if (m_ownerId != GetInstanceID()) { if (m_ownerId != 0) { m_pathData = new NavMeshPath(); m_hasPath = false; } m_ownerId = GetInstanceID(); } return m_pathData; }
			set { m_pathData = value; m_ownerId = GetInstanceID(); }
		}
		Vector3 m_destination;
		bool m_hasPath;
		bool m_stopped;
		public float speed = 3.5f;
		public float acceleration = 8f;
		public float angularSpeed = 120f;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public bool updatePosition = true;
		public bool updateRotation = true;
		public int walkableMask = -1;

		public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }
		public bool SetDestination(Vector3 target)
		{
			m_destination = target;
			NavMesh.CalculatePath(transform.position, target, walkableMask, m_path);
			m_hasPath = true;
			m_stopped = false;
			EngineTicker.Register(this);
			return true;
		}
		public NavMeshPath path
		{
			get { return m_path; }
			set { m_path = value; m_hasPath = value != null && value.m_corners.Length > 0; if (m_hasPath) { m_destination = value.m_corners[value.m_corners.Length - 1]; EngineTicker.Register(this); } }
		}
		bool hasPath { get { return m_path != null && m_hasPath; } }
		public void Stop() { m_stopped = true; }
		public void ResetPath() { m_hasPath = false; m_path.ClearCorners(); }

		void ITickable.Tick(float dt)
		{
			if (!hasPath || m_stopped || dt <= 0f) return;
			Vector3 pos = transform.position;
			Vector3 to = m_destination - pos;
			float dist = to.magnitude;
			if (dist <= stoppingDistance || dist < 1e-4f) return;
			float step = Mathf.Min(speed * dt, dist);
			Vector3 dir = to / dist;
			if (updatePosition) transform.position = NavMesh.OnGround(pos + dir * step);
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
