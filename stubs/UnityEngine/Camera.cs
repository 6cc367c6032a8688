// Stand-in for the engine's Camera and GeometryUtility: plain projections from the camera's transform, nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public sealed class Camera : Behaviour
	{
		bool m_customProjection;
		Matrix4x4 m_projection;

		/// <summary>
		/// These are internal fields in this stub, whereas Unity's Camera exposes fieldOfView,
		/// nearClipPlane, farClipPlane and orthographic as public properties.
		/// </summary>
		internal float fieldOfView = 60f;
		internal float nearClipPlane = 0.3f;
		internal float farClipPlane = 1000f;
		internal bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		/// <summary>
		/// The normalized viewport rectangle is private here, while Unity's Camera makes it public
		/// as the rect property.
		/// </summary>
		Rect rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera whose object is tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
			set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
		}
		internal float Aspect { get { Rect r = pixelRect; return r.height > 0f ? r.width / r.height : 1f; } }

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (m_customProjection) return m_projection;
				Matrix4x4 m = new Matrix4x4();
				float n = nearClipPlane, f = farClipPlane;
				if (orthographic)
				{
					m.m00 = 1f / (orthographicSize * Aspect); m.m11 = 1f / orthographicSize;
					m.m22 = -2f / (f - n); m.m23 = -(f + n) / (f - n); m.m33 = 1f;
				}
				else
				{
					float cot = 1f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
					m.m00 = cot / Aspect; m.m11 = cot;
					m.m22 = -(f + n) / (f - n); m.m23 = -2f * f * n / (f - n); m.m32 = -1f;
				}
				return m;
			}
			set { m_projection = value; m_customProjection = true; }
		}
		public void ResetProjectionMatrix() { m_customProjection = false; }

		// Half extents of the view at distance 1 (perspective) or in world units (orthographic).
		Vector2 HalfExtent()
		{
			if (orthographic) return new Vector2(orthographicSize * Aspect, orthographicSize);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(t * Aspect, t);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 h = HalfExtent();
			float div = orthographic || p.z == 0f ? 1f : p.z;
			return new Vector3(p.x / div / h.x * 0.5f + 0.5f, p.y / div / h.y * 0.5f + 0.5f, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}
		/// <summary>
		/// ViewportToWorldPoint and, below, ScreenToViewportPoint are private in this stub, unlike
		/// Unity's Camera, where both are public.
		/// </summary>
		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 h = HalfExtent();
			float mul = orthographic ? 1f : position.z;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * h.x * mul, (position.y - 0.5f) * 2f * h.y * mul, position.z);
			return transform.position + transform.rotation * local;
		}
		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
	}

	public static class GeometryUtility
	{
		// Six inward-facing planes: left, right, bottom, top, near, far.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Quaternion q = t.rotation;
			Vector3 pos = t.position, fwd = q * Vector3.forward;
			Plane[] planes = new Plane[6];
			if (camera.orthographic)
			{
				float hy = camera.orthographicSize, hx = hy * camera.Aspect;
				Vector3 right = q * Vector3.right, up = q * Vector3.up;
				planes[0] = new Plane(right, pos - right * hx);
				planes[1] = new Plane(-right, pos + right * hx);
				planes[2] = new Plane(up, pos - up * hy);
				planes[3] = new Plane(-up, pos + up * hy);
			}
			else
			{
				float ty = Mathf.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tx = ty * camera.Aspect;
				planes[0] = new Plane(q * new Vector3(1f, 0f, tx).normalized, pos);
				planes[1] = new Plane(q * new Vector3(-1f, 0f, tx).normalized, pos);
				planes[2] = new Plane(q * new Vector3(0f, 1f, ty).normalized, pos);
				planes[3] = new Plane(q * new Vector3(0f, -1f, ty).normalized, pos);
			}
			planes[4] = new Plane(fwd, pos + fwd * camera.nearClipPlane);
			planes[5] = new Plane(-fwd, pos + fwd * camera.farClipPlane);
			return planes;
		}

		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane p in planes)
			{
				Vector3 n = p.normal;
				Vector3 v = new Vector3(c.x + (n.x >= 0f ? e.x : -e.x), c.y + (n.y >= 0f ? e.y : -e.y), c.z + (n.z >= 0f ? e.z : -e.z));
				if (p.GetDistanceToPoint(v) < 0f) return false;
			}
			return true;
		}
	}
}
