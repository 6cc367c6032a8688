/*
 * Runs a prefab made of child particle systems, legacy animations and emitters as one effect.
 * Awake gathers the children, Start's Init decides whether the effect is already playing, and Play
 * and Stop drive every child together. Once playing, each Update checks a lifetime limit and
 * whether any child is still active. When either ends the effect, it is destroyed or, if pooled,
 * stopped and moved away through SleepToPool. ResetForReUse replays it from the pool, and the
 * static Generate loads a prefab by path and spawns or reuses an instance under EffectManager.
 */
using UnityEngine;


[AddComponentMenu("Animus/Effect/Complex Effect")]
public class ComplexEffect : PoolableEffect
{
    protected ParticleSystem[] m_particleSystems;
    protected Animation[] m_animations;
    protected ParticleEmitterLifeTime[] m_particleEmitters;

    private bool		m_playOnAwake = false;    

    private bool m_playing;

    [SerializeField]
    private float m_dieTime = 8.0f;
    float m_startTime;


    public override bool isUsable {
        get {
            // A pooled instance can be handed out again only after Stop has cleared m_playing.
            return m_playing == false;
        }
    }


    void Awake()
    {
        m_particleSystems = GetComponentsInChildren<ParticleSystem>();
        m_animations = GetComponentsInChildren<Animation>();
        m_particleEmitters = GetComponentsInChildren<ParticleEmitterLifeTime>();
    }



    void Start()
    {
        Init();
    }



    /// <summary>
    /// The effect counts as playing from the start if any child is set to play on its own or Play
    /// already ran; in that case the lifetime clock starts now.
    /// </summary>
    public virtual void Init()
    {
        foreach( var effect in m_particleSystems )
        {
            m_playOnAwake = m_playOnAwake || effect.playOnAwake;
        }

        foreach( var eff in m_animations )
        {
            // Children that wait for Play are hidden so their meshes don't show before the effect
            // starts; this is skipped if Play already ran.
            if( eff.playAutomatically == false && m_playing == false )
            {
                AnimationRendererOnOff( eff, false );
            }
            m_playOnAwake = m_playOnAwake || eff.playAutomatically;
        }

        foreach( var emitter in m_particleEmitters )
        {
            m_playOnAwake = m_playOnAwake || emitter.playOnAwake;
        }

        // A Play that ran before Start is kept.
        m_playing = m_playing || m_playOnAwake;
        if ( m_playing)
        {
            m_startTime = Time.time;
        }
    }





    public void		Play()
    {
        this.enabled = true;
        foreach( var effect in m_particleSystems )
        {
			effect.Play();
		}
        foreach( var eff in m_animations )
        {
            if ( eff.playAutomatically == false )
            {
                AnimationRendererOnOff( eff, true );
            }
            
            eff.Play();
        }
        foreach( var emitter in m_particleEmitters )
        {
			emitter.Play();
		}
        m_playing = true;
        m_startTime = Time.time;
    }



    public void		Stop()
    {
        foreach( var effect in m_particleSystems )
        {
			effect.Stop();
		}
        foreach( var eff in m_animations )
        {
            if ( eff.playAutomatically == false )
            {
                AnimationRendererOnOff( eff, false );
            }
            eff.Stop();
        }
        foreach( var emitter in m_particleEmitters )
        {
			emitter.Stop();
		}
        m_playing = false;
        this.enabled = false;
    }



    void Update()
    {
        UpdateProc();
    }


    protected virtual void UpdateProc()
    {
        // Example: with m_dieTime 8 and Play at 2.0 s, liveOver is true from just after 10.0 s.
        bool liveOver = (m_dieTime > 0.0f && Time.time - m_startTime > m_dieTime);
        bool cantPlay = isAnyParticlePlay() == false
                        && isAnyAnimPlay() == false
                        && isEmitterPlay() == false;

        if (liveOver || cantPlay)
        {
            // An effect that never started, with no auto-playing child and no Play, stays in place
            // instead of being removed on its first idle frame.
            if (m_playing)
            {
                if (isPooled == false)
                {
                    Destroy(this.gameObject);
                }
                else
                {
                    SleepToPool();
                }
            }
        }
    }


    public override void SleepToPool()
    {
        Stop();
        // Shifts the stopped instance 10000 units up so leftover visuals are out of view while it
        // waits in the pool.
        this.transform.Translate(Vector3.up * 10000.0f);
    }


    public override void ResetForReUse()
    {
        // Play re-enables this component, which Stop disabled, so Update resumes its checks.
        Play();
    }


    protected bool	isAnyParticlePlay()
    {
        foreach( var effect in m_particleSystems )
        {
            if( effect.isPlaying )
                return true;
        }
        return false;
    }


    protected bool	isAnyAnimPlay()
    {
        foreach( var anim in m_animations )
        {
            if( anim == null)
                continue;
            if( anim.isPlaying )
                return true;
        }
        return false;
    }

    
    protected bool isEmitterPlay()
    {
        foreach( var emitter in m_particleEmitters )
        {
            if ( emitter.isPlaying == true )
            {
                return true;
            }
        }
        return false;
    }



    public void ParticleLoopOff()
    {
        if ( m_particleSystems == null )
            return;
        foreach( var effect in m_particleSystems )
        {
            // Stops new particles and looping, so the systems can wind down and the idle check in
            // UpdateProc can end the effect.
            effect.enableEmission = false;
            effect.loop = false;
        }
    }
    
    
    private void AnimationRendererOnOff(Animation anim, bool on)
    {
        if (anim.renderer)
        {
            anim.renderer.enabled = on;
        }
        
        // GetComponentsInChildren also returns the object's own renderer, so the whole animated
        // hierarchy is toggled.
        Renderer[] anim_renders = anim.GetComponentsInChildren<Renderer>();
        
        foreach(Renderer render in anim_renders)
        {
            render.enabled = on;
        }
    }

    public static GameObject Generate(Vector3 pos, Quaternion rot, string effectPath, bool useCache = false, bool usePooling = false )
    {
        GameObject prefab;
        // useCache reads the prefab through the resource cache; otherwise it is loaded straight
        // from the path.
        if (useCache)
        {
            prefab = SystemManager.Instance.resourceCashSys.LoadAuto(effectPath) as GameObject;
        }
        else
        {
            prefab = FileSystemUtil.Load(effectPath) as GameObject;
        }

        GameObject instance;
        if( usePooling == true )
        {
            instance = PoolableEffect.GetOrCreateEffect( effectPath, prefab );
        }
        else
        {
            instance = Instantiate( prefab ) as GameObject;
        }
        Transform instanceTransform = instance.transform;
        instanceTransform.position = pos;
        instanceTransform.localRotation = rot;
        // Every instance, pooled or not, ends up parented under EffectManager at the given
        // position.
        instanceTransform.parent = EffectManager.Instance.transform;
        
        prefab = null;
        
        return instance;
    }
}
