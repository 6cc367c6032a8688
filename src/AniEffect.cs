/*
 * Plays a legacy Animation found on this object or a child once, and when it finishes either
 * destroys the object or hands it back to the pool through PoolableEffect. The static Generate
 * loads a prefab, gets an instance from the pool or by instantiation, and places it under
 * EffectManager. Start finds the Animation and plays it, and Update polls until playback ends.
 * SleepToPool and ResetForReUse stop and restart a pooled instance, and the effect stays hidden
 * while parked.
 */
using UnityEngine;

/// <summary>
/// Animation을 구현을 위한 스크립트. 
/// 반드시 '플레이 1회' 설정이 된 legacy 모드에서만 작동한다.
/// </summary>
[AddComponentMenu("Animus/Effect/Animation Effect")]
public class AniEffect : PoolableEffect
{
    /// <summary>
    /// Set by Awake and Play and cleared by Stop. Only the isPlaying accessor reads it; Update
    /// checks the Animation itself.
    /// </summary>
    bool m_isPlaying;

    Animation m_ani;

    //=================================================================================
    // Accessors
    //=================================================================================
    public bool isPlaying { get { return m_isPlaying; } }

    //=================================================================================
    // MB member functions
    //=================================================================================
    void Awake()
    {
        m_isPlaying = true;
    }
    void Start()
    {
        // The Animation is looked up on this object first and only then among its children.
        m_ani = GetComponent<Animation>();
        if( m_ani == null ) {
            m_ani = GetComponentInChildren<Animation>();
        }
        m_ani.Play();
    }

    void Update()
    {
        // The m_ani check skips frames before Start has run; once the clip is no longer playing, a
        // non-pooled effect destroys itself and a pooled one goes back to sleep.
        if( m_ani && m_ani.isPlaying == false )
        {
			if (isPooled == false) {
	            Destroy(gameObject);
			} else {
				SleepToPool();
			}
        }
    }

    //=================================================================================
    // public member functions
    //=================================================================================
    void Play()
    {
        // The renderer on the Animation's object is switched with the Animation, so a pooled
        // effect is visible only while it plays.
        m_ani.enabled = true;
        m_ani.renderer.enabled = true;
        m_isPlaying = true;
        m_ani.Play();
    }

    void Stop()
    {
        m_ani.Stop();
        m_ani.enabled = false;
        m_ani.renderer.enabled = false;
        m_isPlaying = false;
    }

	public override void SleepToPool() {
		Stop( );
		// Besides being hidden, a sleeping effect is moved 1000 units up along its own local up
		// axis, away from the scene.
		transform.Translate( Vector3.up * 1000f );
	}

	public override void ResetForReUse() {
		// Reuse restarts through Play, which re-enables what Stop switched off.
		Play( );
	}

    //=================================================================================
    // static member functions
    //=================================================================================
    /// path의 AniEffect(.asset) 이펙트 오브젝트를 인스턴스화 시키고 Add해준 다음
    /// transform을 설정해 줍니다.
    static public GameObject Generate( Vector3 pos, Quaternion rot, string effectPath, bool useCache = false, bool usePooling = false )
    {
        if(string.IsNullOrEmpty(effectPath))
        {
            DebugUtil.Error("AniEffect:Generate() is Error!", false);
        }

        GameObject aniEffectPrefab;
        // With useCache the prefab comes from the shared resource cache; otherwise it is loaded
        // directly through FileSystemUtil.
        if( useCache ) {
            aniEffectPrefab = (GameObject)SystemManager.Instance.resourceCashSys.LoadAuto(effectPath);
        }
        else {
            aniEffectPrefab = (GameObject)FileSystemUtil.Load(effectPath);
        }

        if( aniEffectPrefab == null )
        {
            DebugUtil.Error("Generate error path = " + effectPath, false);
            return null;
        }
        
        GameObject gameObj;
        if( usePooling ) {
            // With pooling, GetOrCreateEffect receives effectPath and the loaded prefab and
            // supplies the instance.
            gameObj = GetOrCreateEffect( effectPath, aniEffectPrefab, 1 );
        }
        else {
            gameObj = (GameObject)GameObject.Instantiate(aniEffectPrefab);
        }

        // 각각을 설정해줍니다.
        Transform transform = gameObj.transform;
        transform.position = pos;
        transform.localRotation = rot;
        // Assigning the parent keeps the world pose set just above, so the effect stays at pos but
        // is grouped under EffectManager's transform.
        transform.parent = EffectManager.Instance.transform;

        aniEffectPrefab = null;
        return gameObj;
    }
}
