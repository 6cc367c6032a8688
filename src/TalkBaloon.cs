/*
 * Speech balloon shown over a character. Talk finds a bone to follow, sets the text and color,
 * shows the toggle button fully opaque and records the start time. Every Update removes child
 * colliders and keeps the balloon over the bone by projecting through the main camera into the UI
 * ray camera. After the life time has passed, alpha drops by 64 every 0.07 seconds of real time.
 * At zero the balloon marks its life as passed and calls lifeEndCB with itself.
 */
using UnityEngine;

public class TalkBaloon : MonoBehaviour
{
    Transform           m_ownerTransform;

    UIStateToggleBtn    m_uiToggle;

    [SerializeField]
    Color               m_textColor = Color.blue;

    [SerializeField]
    float               m_lifeTime = 3.0f;

    /// <summary>
    /// Fading by 64 goes 255, 191, 127, 63, -1, so four steps hide the balloon and the next Update
    /// ends its life.
    /// </summary>
    short               m_alpha = 255;
    short               m_alphaDecValue = 64;

    /// <summary>
    /// Starts true, so a balloon that never talked neither fades nor fires the callback.
    /// </summary>
    bool                m_isPassLifeTime = true;

    public  bool        isPassLifeTime
    {
        get { return this.m_isPassLifeTime; }
    }

    float               m_lastAlphaUpdate;

    float               m_startTime;

    TalkBaloonLifeEndCB m_lifeEndCB;
    public  TalkBaloonLifeEndCB lifeEndCB
    {
        get{ return this.m_lifeEndCB; }
        set{ m_lifeEndCB = value; }
    }

    ServiceSetting      m_serviceSetting;

    void    Awake() {
        m_uiToggle  = GetComponentInChildren<UIStateToggleBtn>();

        ServiceTypeManager serviceMgr = SystemManager.Instance.serviceMgr;

        // The IxtaNo service shows balloons at 1.5 times size in x and y.
        if (serviceMgr.currentService == ServiceType.IxtaNo)
        {
            m_uiToggle.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
        }
        
    }

    void    Update() {

        //foreach collider (collider containd please?) destory
        ColliderCheckAndDestory();

        UpdateTransform();
        
        // Position is updated every frame even when the balloon is idle; only the fade is skipped.
        if( m_isPassLifeTime ) return;
        
        float   fRealTime   = Time.realtimeSinceStartup;

        // Example: with m_lifeTime 3 and a start at 10 seconds, fading begins once real time
        // passes 13 seconds.
        if( fRealTime - m_startTime > m_lifeTime ) {
            
            if( m_alpha > 0 ){
                if( fRealTime - m_lastAlphaUpdate > 0.07f ) {
                    m_alpha -= m_alphaDecValue;
                    
                    SetAllAlpha( m_alpha );
                    
                    m_lastAlphaUpdate   = fRealTime;
                }
            }
            else {
                // Setting the flag stops further passes, so the callback runs once per Talk.
                m_isPassLifeTime    = true;

                if( m_lifeEndCB != null )
                {
                    m_lifeEndCB(this);
                }
            }
        }
    }

    void    UpdateTransform() {
    	if( Camera.main == null ) return;
        
        if( m_ownerTransform == null ) return;
        
        Vector3     ownerPos    = m_ownerTransform.position;
        
        Vector3     headPos = Camera.main.WorldToScreenPoint( ownerPos );

		// SystemUtil normalizes the screen point before the ray camera converts it back, and z is
		// then fixed at 500.
		SystemUtil.nomalizeForScreenCoord(ref headPos);

        Vector3     headPosLast = UIManager.instance.rayCamera.ScreenToWorldPoint( headPos );
        headPosLast.z   = 500f;

        transform.position  = headPosLast;
        
        transform.rotation  =   UIManager.instance.rayCamera.transform.rotation;
    }

    public  void    Talk( BaseCharInfo charInfo, string text ) {
    
        Transform   cT  = charInfo.transform;
    
        // The followed bone is resolved only on the first Talk and reused afterwards, even for a
        // different character.
        if( m_ownerTransform == null ) {
            Animation   aniHandle   = null;
            
            // Prefers the actor's own animation handle; otherwise it uses the first Animation
            // under the character.
            if( charInfo.actorCtrler.aniStateController.aniHandler.aniHandle ){
                aniHandle   = charInfo.actorCtrler.aniStateController.aniHandler.aniHandle;
            }
            else{
                aniHandle   = cT.GetComponentInChildren<Animation>();
            }
            
            AnimationEventConnector aniEvtCon   = aniHandle.GetComponent<AnimationEventConnector>();
            
            // Bones are tried in this order: head, then center, then two named bones from
            // Find_char_bone_names.
            m_ownerTransform    = aniEvtCon.GetCharBone( Bone_ID.HEAD );
            
            if( m_ownerTransform == null ) {
                m_ownerTransform    = aniEvtCon.GetCharBone( Bone_ID.CENTER );
                
                if( m_ownerTransform == null ) {
                    m_ownerTransform    = aniHandle.transform.Find(Find_char_bone_names.Bone_String[3]);
                    
                    if( m_ownerTransform == null ) {
                        m_ownerTransform    = aniHandle.transform.Find(Find_char_bone_names.Bone_String[7]);
                    }
                }
            }
            
            // A character's talk bone path replaces the choice when forceTalkbonePathUse is set;
            // otherwise it is used only if no bone was found.
            if( !string.IsNullOrEmpty( charInfo.talkbonePath ) ) {
                
                if( charInfo.forceTalkbonePathUse ) {
                
                    m_ownerTransform    = aniHandle.transform.Find( charInfo.talkbonePath );
                }
                else{
                    if( m_ownerTransform == null ) {
            
                        m_ownerTransform    = aniHandle.transform.Find( charInfo.talkbonePath );
                        
                    }
                }
                
            }
        }
        
        m_uiToggle.Text = " ";
        
        m_uiToggle.spriteText.color = m_textColor;
        
        // Literal backslash-n sequences in the text become real line breaks.
        m_uiToggle.Text = text.Replace( @"\n", "\r\n" );
        
        // Turns back on the renderers that a finished fade switched off.
        m_uiToggle.renderer.enabled = true;
        m_uiToggle.spriteText.renderer.enabled  = true;
        
        m_alpha     = 255;
        SetAllAlpha( m_alpha );
        
        // Clearing the flag starts the life timer that Update checks.
        m_isPassLifeTime    = false;
        
        m_startTime = Time.realtimeSinceStartup;
    }

    public  void    Talk( BaseCharInfo charInfo, string text, float lifeTime ) {
        // The new life time stays in effect for later calls to the two-argument Talk.
        m_lifeTime  = lifeTime;
        
        Talk( charInfo, text );
    }

    void    SetAllAlpha( short alpha ) {
        if( m_uiToggle == null ) {
            return;
        }
        
        // Both renderers are hidden once the stored alpha is zero or below, and the color alpha is
        // still written afterwards.
        if ( m_alpha <= 0 ) {
            m_uiToggle.renderer.enabled                 = false;
            m_uiToggle.spriteText.renderer.enabled      = false;
        }
        
        float   fAlpha      = alpha / 255f;
        
        Color   col         = m_uiToggle.color;
        col.a               = fAlpha;
        m_uiToggle.Color    = col;

        col                 = m_uiToggle.spriteText.color;
        col.a               = fAlpha;
        m_uiToggle.spriteText.Color  = col;
    }

    void ColliderCheckAndDestory()
    {
        // Runs every frame, so colliders added to the balloon or its children later are destroyed
        // too.
        Collider[] CheckCol = GetComponentsInChildren<Collider>();

        foreach (Collider co in CheckCol)
        {
            Destroy(co);
        }
    }
}
