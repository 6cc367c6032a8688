// Stand-in for the engine's rendering objects (Renderer, Material, Shader, Texture, Mesh, Light, Projector, GUITexture, TextMesh): they keep their values, nothing is drawn.
using System.Collections.Generic;
namespace UnityEngine
{
	public enum FilterMode { Bilinear = 1 }

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		Shader(string shaderName) { name = shaderName; }
		// Any name gives a placeholder shader of that name (the same one each time).
		public static Shader Find(string shaderName)
		{
			// Unity gives null for a name that has no shader. Here only a null name gives null.
			if (shaderName == null) return null;
			Shader s;
			if (!s_shaders.TryGetValue(shaderName, out s) || s == null)
			{
				s = new Shader(shaderName);
				s_shaders[shaderName] = s;
			}
			return s;
		}
		public int maximumLOD = -1;
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		readonly Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			foreach (var kv in source.m_colors) m_colors[kv.Key] = kv.Value;
			foreach (var kv in source.m_vectors) m_vectors[kv.Key] = kv.Value;
			foreach (var kv in source.m_textures) m_textures[kv.Key] = kv.Value;
			foreach (var kv in source.m_offsets) m_offsets[kv.Key] = kv.Value;
			foreach (var kv in source.m_scales) m_scales[kv.Key] = kv.Value;
		}

		public Shader shader;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { Vector2 v; return m_scales.TryGetValue("_MainTex", out v) ? v : Vector2.one; } set { m_scales["_MainTex"] = value; } }

		public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
		public Color GetColor(string propertyName) { Color c; return m_colors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetVector(string propertyName, Vector4 value) { m_vectors[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { m_textures[propertyName] = value; }
		public Texture GetTexture(string propertyName) { Texture t; return m_textures.TryGetValue(propertyName, out t) ? t : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { m_offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return m_offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public bool SetPass(int pass) { return true; }
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public Vector2 texelSize { get { return new Vector2(width > 0 ? 1f / width : 0f, height > 0 ? 1f / height : 0f); } }
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public sealed class RenderTexture : Texture
	{
		internal RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active;
		/// <summary>
		/// This always builds a new texture. Unity hands out pooled textures and takes them back on
		/// ReleaseTemporary, which does nothing in this stub.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
		public void DiscardContents() { }
	}

	public sealed class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); } }
		Vector3[] normals;
		public Vector2[] uv;
		public Color[] colors;
		public int[] triangles;
		internal Bounds bounds;
		internal int vertexCount { get { return m_vertices.Length; } }
		public void Clear() { m_vertices = new Vector3[0]; normals = null; uv = null; colors = null; triangles = null; bounds = new Bounds(); }
		public void RecalculateNormals()
		{
			// Every normal is set to straight up here. Unity computes normals from the triangles.
			normals = new Vector3[m_vertices.Length];
			for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up;
		}
		void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(m_vertices[0], Vector3.zero);
			foreach (Vector3 v in m_vertices) b.Encapsulate(v);
			bounds = b;
		}
	}

	public sealed class MeshFilter : Component
	{
		Mesh m_mesh;
		bool m_instanced;
		public Mesh sharedMesh { get { return m_mesh; } set { m_mesh = value; m_instanced = false; } }
		// Like the engine, reading mesh makes this filter its own copy of a shared mesh.
		public Mesh mesh
		{
			get
			{
				if (m_mesh == null) { m_mesh = new Mesh(); m_instanced = true; }
				else if (!m_instanced)
				{
					Mesh copy = new Mesh();
					copy.name = m_mesh.name + " Instance";
					// The copy gets vertices, uv, colours and triangles but no normals. The uv,
					// colours and triangles arrays stay shared with the original mesh, while
					// Unity's instance copies the whole mesh independently.
					copy.vertices = m_mesh.vertices; copy.uv = m_mesh.uv;
					copy.colors = m_mesh.colors; copy.triangles = m_mesh.triangles;
					m_mesh = copy; m_instanced = true;
				}
				return m_mesh;
			}
			set { m_mesh = value; m_instanced = true; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_materials;
		bool m_instanced;
		public bool enabled = true;

		// A placeholder renderer starts with one blank material.
		public Material[] sharedMaterials
		{
			get
			{
				if (m_materials == null) m_materials = new Material[] { new Material(Shader.Find("Diffuse")) };
				return (Material[])m_materials.Clone();
			}
			set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = false; }
		}
		public Material sharedMaterial
		{
			get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
			set
			{
				Material[] m = sharedMaterials;
				if (m.Length == 0) m = new Material[1];
				m[0] = value;
				m_materials = m; m_instanced = false;
			}
		}
		// Like the engine, reading material(s) gives this renderer its own copies from then on.
		Material[] materials
		{
			get
			{
				Material[] m = sharedMaterials;
				if (!m_instanced)
				{
					for (int i = 0; i < m.Length; i++)
						if (m[i] != null) { m[i] = new Material(m[i]); m[i].name = m[i].name + " (Instance)"; }
					m_materials = m; m_instanced = true;
				}
				return (Material[])m_materials.Clone();
			}
			set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; m_instanced = true; }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { Material[] m = materials; if (m.Length == 0) m = new Material[1]; m[0] = value; m_materials = m; }
		}
		// World bounds: a unit box at the object's position, scaled, unless a mesh says otherwise.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				if (t == null) return new Bounds();
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh mesh = f != null ? f.sharedMesh : null;
				if (mesh != null && mesh.vertexCount > 0)
				{
					Bounds lb = mesh.bounds;
					Bounds wb = new Bounds(t.TransformPoint(lb.min), Vector3.zero);
					Vector3 mn = lb.min, mx = lb.max;
					for (int i = 0; i < 8; i++)
						wb.Encapsulate(t.TransformPoint(new Vector3((i & 1) == 0 ? mn.x : mx.x, (i & 2) == 0 ? mn.y : mx.y, (i & 4) == 0 ? mn.z : mx.z)));
					return wb;
				}
				return new Bounds(t.position, t.lossyScale);
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
	}

	public sealed class Light : Behaviour
	{
	}

	public sealed class Projector : Behaviour
	{
	}

	public sealed class GUITexture : Behaviour
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public sealed class TextMesh : Component
	{
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogStartDistance;
	}

	public static class Graphics
	{
		/// <summary>
		/// Only RenderTexture.active changes here. No pixels are copied or shaded as they are in
		/// Unity.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { RenderTexture.active = dest; }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { RenderTexture.active = dest; }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { RenderTexture.active = dest; }
	}

	// Immediate-mode drawing: calls are accepted and nothing is drawn.
	public static class GL
	{
		public const int QUADS = 7;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void TexCoord2(float x, float y) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	// Static batching merges meshes for drawing; nothing is drawn here.
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	// Editor gizmos: calls are accepted and nothing is drawn.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
