/*
 * Flipbook animation over an XCount by YCount sprite-sheet on this object's material. The texture
 * scale is set to one cell, and the offset moves one cell per aniSpeed seconds, left to right
 * within a row and rows from top to bottom. loopCount limits how many full cycles play, and when
 * the limit is reached Stop hides and destroys the object. The object can optionally copy the
 * camera's rotation, and OnDestroy frees the per-renderer material.
 */
using UnityEngine;

// Renderer - MeshRenderer classes affected from 3.5 to 4.x version
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(PlaneMeshMake))]
[RequireComponent(typeof(MeshFilter))]
public class BillboardEffect : MonoBehaviour
{
    public bool bilbodFlag = false;
	public GameObject mcamera = null;
    public int XCount;
    public int YCount;
    public Vector3 rotationbilbod = Vector3.zero;
    private float dealtime = 0;
    public float aniSpeed = 0.1f;

    public int loopCount = 0;               // 0 로 세팅하면 무한루프
    private int flagCount = 0;

    public int noRender = 0;                // 재생후 Play() 호출하기 전까지 렌더를 하지 않을 상태.
    private int noRenderCnt = 0;

    private float xScale;
    private float yScale;
    /// <summary>
    /// XCount2 and YCount2 remember the grid size the scale was last computed for, so the scale is
    /// recomputed only when XCount or YCount changes; both start at 0, so the first step always
    /// computes it.
    /// </summary>
    private int XCount2;
    private int YCount2;
    private float XPos = 0;
    private float YPos = 0;

    private int timeCnt1 = 0;
    private int timeCnt2 = 0;
    private int timeCnt = 0;

    private float fLastUpdateTime;

    private bool m_bStart = false;

    // Use this for initialization
    void Start()
    {
        if( mcamera == null ) {
            mcamera = GameObject.FindWithTag( "MainCamera" );
        }

        fLastUpdateTime = Time.realtimeSinceStartup;
        Play( this.transform.position );
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing advances until Play has set m_bStart and enabled the renderer.
        if( renderer.enabled && m_bStart ) {
            UpdateBillboard();
        }
    }

    void UpdateBillboard()
    {
        if (loopCount == 0 || loopCount > flagCount) {
            // After each step, dealtime is set to aniSpeed and counted down in game time; real
            // time is checked again only once it runs out.
            if( dealtime <= 0 ) {
                float curTime = Time.realtimeSinceStartup;

                // delta counts the whole aniSpeed periods of real time that have passed, so a
                // hitch skips cells: with aniSpeed 0.1, 0.35 s gives delta 3. fLastUpdateTime then
                // jumps to now, so the leftover 0.05 s is dropped.
                int delta = (int)( ( curTime - fLastUpdateTime ) / aniSpeed );

                if( delta > 0 ) {
                    timeCnt += delta;

                    fLastUpdateTime = curTime;

                    // Overshoot is not carried over, and the cycle restarts at exactly cell 0. If
                    // this cycle reaches loopCount, the offset update below is skipped and the
                    // next update calls Stop.
                    if( timeCnt >= XCount * YCount ) {
                        timeCnt = 0; // Reset
                        noRenderCnt = 1;
                        flagCount += 1;
                    }

                    // timeCnt2 is the row and timeCnt1 the column: with XCount 4, cell 6 is row 1,
                    // column 2.
                    timeCnt2 = timeCnt / XCount;
                    timeCnt1 = timeCnt % XCount;

                    if( XCount != XCount2 || YCount != YCount2 ) {
                        xScale = 1.0f / XCount;
                        XCount2 = XCount;

                        yScale = 1.0f / YCount;
                        YCount2 = YCount;

                        Vector2 v2 = new Vector2( xScale, yScale );
                        renderer.material.mainTextureScale = v2;
                    }

                    XPos = xScale * timeCnt1;
                    // Texture offset y grows upward, so rows are counted from the top: with YCount
                    // 4, row 0 sits at offset y 0.75.
                    YPos = yScale * ( YCount - 1 - timeCnt2 );	// Top 상단을 기준으로

                    if (loopCount == 0 || loopCount > flagCount) {
                        Vector2 v2 = new Vector2( XPos, YPos );
                        renderer.material.mainTextureOffset = v2;
                        dealtime = aniSpeed;

                        noRenderCnt += 1;
                    }
                }
            } else {
                dealtime = dealtime - Time.deltaTime;
            }
        } else {
            Stop();		// 안보이게..
            return;
        }

        //카메라가 바라보는 방향으로
        if (bilbodFlag == true && mcamera != null) {
            // Copying the camera's Euler angles plus rotationbilbod makes the object share the
            // camera's orientation.
            this.transform.eulerAngles = mcamera.transform.eulerAngles + rotationbilbod;
        }
    }

    public void Play( Vector3 pos )
    {
        // The object is moved by the difference rather than by assigning its position. If any
        // component is NaN, the value is logged, the editor is paused with Debug.Break, and the
        // object stays where it is.
        Vector3 diff = pos - transform.position;
        if( float.IsNaN( diff.x ) || float.IsNaN( diff.y ) || float.IsNaN( diff.z ) ) {
            DebugUtil.Log( "pos = " + pos, false );
            Debug.Break();
            diff = Vector3.zero;
        }
        transform.Translate( diff );

        renderer.enabled = true;
        m_bStart = true;

        fLastUpdateTime = Time.realtimeSinceStartup;
        dealtime = 0;
        flagCount = 0;

        Vector2 v2 = new Vector2( 0, 0 );
        renderer.material.mainTextureOffset = v2;
    }

    void Stop()
    {
        m_bStart = false;
        renderer.enabled = false;
        // Stopping always destroys the object, so an effect that has ended cannot be played again.
        Destroy( this.gameObject );
    }

    void OnDestroy()
    {
        Renderer rend = renderer;
        // renderer.material creates a copy for each renderer, and Unity does not free that copy
        // with the object, so it is destroyed here.
        if( rend.sharedMaterial != rend.material ) {
            DestroyImmediate( renderer.material );
        }
    }
}
