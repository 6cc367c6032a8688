/*
 * Draws a ribbon trail between this object's position and the tip transform, as a mesh on a
 * separate "Trail" GameObject. The mesh holds displayCnt vertex pairs, each with one vertex at
 * this transform and one at the tip. BuildVertices creates the strip with every pair at the
 * current positions. ResetVertices pushes the pairs one step back and writes the current positions
 * into the head pair, and Update calls it at most once per updateInterval of real time. Play
 * starts the clip named aniname at reduced speed.
 */
using UnityEngine;

public class Animustrail : MonoBehaviour {

    [SerializeField]
    Animation ani;

    public string aniname;

    [SerializeField]
    CHAR_ANI_INDEX[] m_aniIDs;

    /// <summary>
    /// State of the clip named aniname, captured in Play so that its speed can be set.
    /// </summary>
    AnimationState aniState;

    /// <summary>
    /// displayCnt must be at least 1, because BuildVertices sizes the triangle array as (displayCnt
    /// - 1) * 6.
    /// </summary>
    [SerializeField]
    int displayCnt = 2;
    
    public int curFrame;
    private float aniStartTime;
    public Material material;  

    [SerializeField]
    float updateInterval = 1f;

    public Transform tip;
    GameObject trail;
    Mesh mesh;
    Material trailMaterial;
    /// <summary>
    /// Real-time stamp of the last ResetVertices call made from Update; it starts at 0, so the
    /// first shift comes once more than updateInterval seconds have passed since startup.
    /// </summary>
    float m_lastUpdate;

    [SerializeField]
    Color m_Color;

    [SerializeField]
    bool m_playStart;

    // animation initializer for animus viewer, will call it only in play mode
    public void InitAni( ) {
        Init( );
    }

    void Start() {
        Init( );
    }

    /// <summary>
    /// The trail is a new, unparented object at the world origin, so vertices stored as world
    /// positions render exactly where this transform and the tip are.
    /// </summary>
    void Init( ) {
        // generate mesh
        trail = new GameObject("Trail"); 
        MeshFilter mf = (MeshFilter)trail.AddComponent(typeof(MeshFilter)); 
        // Reading MeshFilter.mesh gives this filter its own mesh instance, which the vertex
        // routines then overwrite.
        mesh = mf.mesh;
        BuildVertices();
        mesh.RecalculateNormals(); 
        // attach mesh and material to the trail: 
        trail.AddComponent<MeshRenderer>();
        // The serialized material is copied, so the trail renders with its own instance rather
        // than the shared asset.
        trailMaterial = new Material(material); 
        trail.renderer.material = trailMaterial;

        if( m_playStart )
            Play( aniname );
    }

    void Play( string name ) {
        ani.Play(name);
        // The state is looked up by aniname, not by the name argument; both callers pass aniname,
        // so the played clip and the captured state match.
        aniState = ani[aniname];
        aniState.speed = 0.2f;      // animation speed change -from ani 0.2f
        curFrame = 0;
        trail.renderer.enabled = false;
    }

    bool isValidName( ) {
        trail.renderer.enabled = false;
        return false;
    }

    void Update( ) {
        if( !isValidName() ) {
            return;
        }

        if( !ani.isPlaying && m_playStart ) {
            Play( aniname );
            return;
        }

        float curTime = Time.realtimeSinceStartup;
        // Uses real time, so Time.timeScale does not affect it: with the default updateInterval of
        // 1, the trail shifts at most once per second.
        if( curTime - m_lastUpdate > updateInterval ) {
            ResetVertices( );
            m_lastUpdate = curTime;
        }
    }

    bool IsPassedFrame( ) {
        float diff = Time.realtimeSinceStartup - aniStartTime;
        if( diff >= 1 / 30.0f ) // per each frame : 30 fps. calc next frame's tip pos.
        {
            return true;
        }
        return false;
    }

    void OnNextFrame( ) {
        aniState.speed = 0.0f;  // Playing Stop
        if( curFrame != 0 )
            ResetVertices( );
        else
            BuildVertices( );
    }

    /// <summary>
    /// Every pair starts at the current positions, so the ribbon begins collapsed, with even
    /// indices on this transform and odd indices on the tip. UV x falls from 1 at the head in steps
    /// of 1/displayCnt, so with displayCnt 2 the pairs get x = 1 and 0.5.
    /// </summary>
    void BuildVertices( ) {
        // make vertices
        Vector3[] vertices = new Vector3[displayCnt * 2];  // one segment zip ..
        Vector2[] uvs = new Vector2[displayCnt * 2];
        int[] triangles = new int[(displayCnt - 1) * 6];
        Color[] colors = new Color[displayCnt * 2];

        // draw triangles
        for( int i = 0; i < displayCnt; i++ ) {
            float lifeScale = (float)i / displayCnt;

            colors[i * 2] = m_Color;
            colors[i * 2 + 1] = m_Color;

            uvs[i * 2] = new Vector2(1.0f - lifeScale, 0.0f);
            uvs[i * 2 + 1] = new Vector2(1.0f - lifeScale, 1.0f);

            // set vertices
            vertices[i * 2] = transform.position;
            vertices[i * 2 + 1] = tip.position;
        }
        // construct triangle index
        int index;
        int vp = 0;
        // Each pair after the first forms a quad with the previous pair, made of two triangles.
        // For displayCnt 2, i = 2 writes (0,2,1) and (2,3,1), which fills all 6 slots.
        for( int i = 0; i < displayCnt * 2; i += 2) {
            if(i > 0) {
                index = i;
                triangles[vp++] = index - 2;        // v0 vp[i-2]
                triangles[vp++] = index;        // v1 vp[i]
                triangles[vp++] = index - 1;        // v2 vp[i-1]
                triangles[vp++] = index;        // v3 vp[i]
                triangles[vp++] = index + 1;        // v4 vp[i+1]
                triangles[vp++] = index - 1;        // v5 vp[i-1]
            }
        }
        // Assign everything to our mesh: 
        mesh.vertices = vertices;
        mesh.colors = colors;
        mesh.uv = uvs;
        // Triangles are assigned last so that every index already refers to an existing vertex.
        mesh.triangles = triangles;
    }

    void Initvertices( ) {
        Vector3[] verts = mesh.vertices;

        for( int i = 0; i < displayCnt; i++ ) {
            verts[i * 2] = transform.position;
            verts[i * 2 + 1] = tip.position;
        }
        mesh.vertices = verts;
    }

    /// <summary>
    /// The loop runs from tail to head, so each pair is read before it is overwritten. Pair i takes
    /// pair i-1's old positions, the oldest pair drops off, and pair 0 gets the current positions:
    /// with displayCnt 3, pairs (A,B,C) become (now,A,B).
    /// </summary>
    void ResetVertices() {
        Vector3[] verts = mesh.vertices;
        // reset vertices.. 
        for( int i = displayCnt - 1; i >= 0; i-- ) {
            if( i > 0 ) {
                verts[i * 2] = verts[( i - 1 ) * 2];
                verts[i * 2 + 1] = verts[( i - 1 ) * 2 + 1];
            }
            else {
                // One postion - 3D : Update Trail head
                verts[i * 2] = transform.position;

                // Another position : Update Trail tip
                verts[i * 2 + 1] = tip.position;
            }
        }
        mesh.vertices = verts;
    }
}
