/*
 * Builds a square quad centered on the object into its MeshFilter's shared mesh at Start. The quad
 * lies in the XY plane when m_bXY is set and in the XZ plane otherwise. It has fixed UVs and
 * per-vertex colors from the inspector.
 */
using UnityEngine;

public class PlaneMeshMake : MonoBehaviour {

	public bool m_bXY = false ;

    [SerializeField]
    private float                   m_planeSize = 2.0f;
	protected Mesh					m_mesh = null ;
	protected Vector3[]				m_vertices = new Vector3[4] ;
    [SerializeField]
	protected Color[]				m_colors = new Color[4] ;
	protected Vector2[]				m_uvs = new Vector2[4] ;
	protected int[]					m_faces = new int[6] ;

	void Start () {
		// 컴포넌트 가져오기
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// A new Mesh is created only when none is held yet; otherwise the existing mesh is cleared
		// and refilled below.
		if (m_mesh == null)
		{
			meshFilter.sharedMesh = new Mesh();
            m_mesh = meshFilter.sharedMesh;
		}

		// uv 좌표값
		m_uvs[0] = new Vector2( 0.0f, 1.0f );
		m_uvs[1] = new Vector2( 0.0f, 0.0f );
		m_uvs[2] = new Vector2( 1.0f, 0.0f );
		m_uvs[3] = new Vector2( 1.0f, 1.0f );

		// 정점값 => 사이즈가 바뀌면 여기를 바꾸어 주어야 함
		if(m_bXY) {
			// Corners sit at plus or minus half the size, so with the default 2 they lie at ±1 and
			// the quad spans 2 units per side.
			m_vertices[0] = new Vector3( -m_planeSize / 2, m_planeSize / 2, 0.0f );
			m_vertices[1] = new Vector3( -m_planeSize / 2, -m_planeSize / 2, 0.0f );
			m_vertices[2] = new Vector3( m_planeSize / 2, -m_planeSize / 2, 0.0f );
			m_vertices[3] = new Vector3( m_planeSize / 2, m_planeSize / 2, 0.0f );
		}
		else {
			m_vertices[0] = new Vector3( -m_planeSize / 2, 0.0f, m_planeSize / 2 );
			m_vertices[1] = new Vector3( -m_planeSize / 2, 0.0f, -m_planeSize / 2 );
			m_vertices[2] = new Vector3( m_planeSize / 2, 0.0f, -m_planeSize / 2 );
			m_vertices[3] = new Vector3( m_planeSize / 2, 0.0f, m_planeSize / 2 );
		}

		// 폴리곤
		m_faces[0] = 0;
		// Two triangles, 0-3-1 and 3-2-1, share the diagonal from vertex 3 to vertex 1.
		m_faces[1] = 3;
		m_faces[2] = 1;
		m_faces[3] = 3;
		m_faces[4] = 2;
		m_faces[5] = 1;
			
		// 매쉬 3D 구동
		m_mesh.Clear();
		m_mesh.vertices = m_vertices;
		m_mesh.uv = m_uvs;
		m_mesh.colors = m_colors;
		m_mesh.triangles = m_faces;
	}	
}
