/*
 * Floating HP bar for a character. InitializeUI links the character, picks a bone to follow and
 * starts the bar invisible, and a coroutine then waits for the child AutoSprite. Each LateUpdate
 * recomputes curHP/maxHP. A change makes the bar fully opaque; while the value stays the same,
 * alpha drops by 8 every 0.07 seconds of real time until the bar hides. While the bar is visible,
 * it is placed by projecting a point above the character through the main camera into UI camera
 * space.
 */
using UnityEngine;
using System.Collections;

public class NpcLifeGage : MonoBehaviour
{
    protected UIProgressBar m_Progress;
    protected BaseCharInfo m_Char;
    protected Transform m_charT;

    /// <summary>
    /// Bone whose position anchors the bar once the character is dead; it falls back to the
    /// character's root.
    /// </summary>
    private Transform m_centerboneTrans;
    
    private   AutoSprite    m_childSprite;
    private   AutoSprite    childSprite
    {
        get
        {
            if ( m_childSprite == null )
            {
                m_childSprite   = GetComponentInChildren< AutoSprite >();
            }
            
            return  m_childSprite;
        }
    }
    
    private   short     m_alpha;
    /// <summary>
    /// Starts at 255, so SetAllAlpha treats any first value below 255 as a change.
    /// </summary>
    private   short     m_oldAlpha      = 255;
    /// <summary>
    /// Fade step: going from 255 to 0 takes 32 steps, about 2.2 seconds at one step per 0.07
    /// seconds.
    /// </summary>
    private   short     m_alphaDecValue = 8;
    
    private   float     m_lastAlphaUpdate;
    
    private   Vector3   m_groundPos = Vector3.zero;
    public    Vector3   groundPos{
                            get{ return m_groundPos; }
                        }

    private   float     m_heightOffset;
    
    private   Camera    m_mainCam;
    private   Camera    mainCam{
                            get{
                                if( m_mainCam == null ){
                                    m_mainCam   = Camera.main;
                                }
                                return  m_mainCam;
                            }
                        }

    private   Camera    m_uiCam;
    private   Camera    uiCam{
                            get{
                                if( m_uiCam == null ){
                                    // Reading the UI camera also caches its transform, which
                                    // UpdateTransform uses for rotation.
                                    m_uiCam     = UIManager.instance.uiCameras[0].camera;
                                    
                                    if( m_uiCam ){
                                        m_uiCamT = m_uiCam.transform;
                                    }
                                }
                                return  m_uiCam;
                            }
                        }
    
    private   Transform m_mainT;
    private   Transform m_uiCamT;
    
    private   Vector3   pos;
    private   Vector3   posLast;
    
    private   Color     col;

    public    virtual   void  InitializeUI( BaseCharInfo linkChar ){
        m_Progress  = GetComponent<UIProgressBar>();

        m_Char  = linkChar;
        m_charT = m_Char.transform;
        
        Animation   aniHandle   = m_Char.actorCtrler.aniStateController.aniHandler.aniHandle;
        if( aniHandle ){
            m_centerboneTrans   = aniHandle.transform.Find(Find_char_bone_names.Bone_String[0]);
            
            // A bone sitting exactly at the world origin is treated as unusable, and the root is
            // used instead.
            if( m_centerboneTrans == null
             || m_centerboneTrans.position == Vector3.zero ){
                m_centerboneTrans   = m_charT;
            }
            
            // The height offset is the collider height only when an Animation exists; otherwise it
            // stays 0.
            m_heightOffset  = m_Char.actorCollider.height;    
        }
        else{
            m_centerboneTrans   = m_charT;
        }
        
        m_mainT     = transform;
        
        // The bar stays fully transparent until Initialize_Late finds the child sprite.
        m_Progress.Color    = new Color( 1f , 1f, 1f, 0f );
        
        StartCoroutine( Initialize_Late() );
    }
    
    IEnumerator Initialize_Late() {
        // Checks once per frame, because the AutoSprite child may not exist yet.
        while( childSprite == null ) {
            yield return null;
        }
        
        m_Progress.Color    = Color.white;
        
        m_mainCam   = Camera.main;
        m_uiCam     = UIManager.instance.uiCameras[0].camera;
        m_uiCamT    = m_uiCam.transform;
        
        // UpdateUI brings the gauge value up to date first. The alpha of 0 set next then hides the
        // bar, so only later HP changes show it.
        UpdateUI();
        
        m_alpha     = 0;
        SetAllAlpha( m_alpha );
    }
    
    void    LateUpdate()
    {
        if (!enabled)
            return;
            
            
        UpdateUI();
        UpdateTransform();
    }
    
    protected void  UpdateUI() {
        if( m_Char == null ) return;
        
        BaseActorParameter  parameter   = m_Char.parameter;
        
        if( parameter == null ||
            m_Progress == null )
            return;
        
        float   fT  = parameter.curHP / parameter.maxHP;

        // Any difference from the bar's current value counts as a change. It refreshes the gauge
        // and sets full opacity, which restarts the fade.
        if( fT != m_Progress.Value ) {
            UpdateGageValue( fT );
            m_alpha     = 255;
            SetAllAlpha( m_alpha );
        }
        else if( m_alpha > 0 ) {
            float   fRealTime   = Time.realtimeSinceStartup;
            
            // The fade is timed on real time, so it runs regardless of Time.timeScale.
            if( fRealTime - m_lastAlphaUpdate > 0.07f ) {
                m_alpha -= m_alphaDecValue;
                
                // The last step can go below zero, e.g. 7 - 8 = -1, so alpha is clamped to 0.
                if( m_alpha < 0 ) {
                    m_alpha = 0;
                }
                
                SetAllAlpha( m_alpha );
                
                m_lastAlphaUpdate = fRealTime;
            }
        }
    }
    
    protected void  UpdateGageValue( float fValue )
    {
        m_Progress.Value    = fValue;
    }
    
    void    UpdateTransform() {
        // A hidden bar is not moved.
        if( m_alpha == 0 ) return;
        
        if( m_Char == null ||
            m_centerboneTrans == null )
            return;
        
        if( mainCam == null || uiCam == null )
            return;
        
        // A living character uses its root position raised by the height offset. A dead one uses
        // the anchor bone's x and z, with y taken from the root plus the offset.
        if( m_Char.alive ){
            m_groundPos = m_charT.position;
            m_groundPos.y   += m_heightOffset;
        }
        else{
            m_groundPos = m_centerboneTrans.position;
            m_groundPos.y   = m_charT.position.y + m_heightOffset;
        }
        
        // Projects the world point to screen pixels through the main camera, then back to world
        // space through the UI camera, and fixes the depth at 600.
        pos = mainCam.WorldToScreenPoint( m_groundPos );

        posLast = uiCam.ScreenToWorldPoint( pos );
        posLast.z   = 600f;
        
        m_mainT.position    = posLast;
        
        // Copies the UI camera's rotation so the bar faces that camera.
        m_mainT.rotation    = m_uiCamT.rotation;
    }

    void    SetAllAlpha( short alpha ) {
        // Skips all color work when alpha is unchanged.
        if( alpha != m_oldAlpha ){
            m_oldAlpha  = alpha;
            
            float   fAlpha  = alpha / 255f;
            col = m_Progress.color;
            col.a   = fAlpha;
            m_Progress.Color    = col;
            
            col = childSprite.color;
            col.a   = fAlpha;
            childSprite.Color   = col;
            
            // The renderer is turned off at alpha 0 and back on for any other value.
            EnableRenderer( alpha != 0 );
        }
    }
    public void EnableRenderer( bool value ) {
    	renderer.enabled = value;
    }
}
