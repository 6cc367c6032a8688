/*
 * Wraps the first Animation component found on this object or its children and adds timing, speed
 * and pause helpers. Each play, cross-fade and blend call records the real time it started, and
 * isAniEnd compares that time plus the default clip's length with the current real time. PauseAni
 * keeps per-slot speed backups, sized from the clip count in Start.
 */
using UnityEngine;

[AddComponentMenu("Animus/Animation/Animation FSM")]
public class AnimationFSM : BaseNotifyer
{
    protected Animation m_Animation;
    private float[] m_AniStateSpeedBackups;
    /// <summary>
    /// Real time since startup, so Time.timeScale does not affect it.
    /// </summary>
    private float m_aniStartTime;

    public Animation aniHandle
    {
        get
        {
            if (m_Animation == null)
            {
                m_Animation = GetComponentInChildren<Animation>();
            }
            return m_Animation;
        }
    }

    public bool isPlaying
    {
        get
        {
            return aniHandle.isPlaying;
        }
    }

    public bool isAniEnd
    {
        get
        {
            // Uses the default clip's length even when another state was played, and ignores
            // playback speed. With a start at 10.0 s and a 2 s clip, it turns true after 12.0 s.
            DebugUtil.Log("cur = " + Time.realtimeSinceStartup.ToString() + ", start = " + m_aniStartTime.ToString()
                + ", length = " + aniHandle.clip.length, false);
            if (Time.realtimeSinceStartup > m_aniStartTime + aniHandle.clip.length)
            {
                return true;
            }

            return false;
        }

    }

    // Use this for initialization
    void Start()
    {
        // 초기 초기화와 배열 초기화를 해준다.
        m_Animation = GetComponentInChildren<Animation>();
        // Sized once to the clip count, so the index passed to PauseAni must stay below it.
        m_AniStateSpeedBackups = new float[aniHandle.GetClipCount()];        
    }

    public bool IsPlaying(string szAniname)
    {
        return aniHandle.IsPlaying(szAniname);
    }
    public bool IsPlaying(AnimationState state)
    {
        return aniHandle.IsPlaying(state.name);
    }

    public void SetCurrentAniImm(AnimationState state)
    {
        aniHandle.Stop();
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.Play(state.name);
    }

    public void SetAniSpeed(string szAniname, float fSpeed)
    {
        aniHandle[szAniname].speed = fSpeed;
    }

    public void SetAniSpeedAll(float fSpeed)
    {
        foreach (AnimationState ani in aniHandle)
        {
            ani.speed = fSpeed;
        }
    }

    public void SetWrapModeAll(WrapMode mode)
    {
        aniHandle.wrapMode = mode;
    }

    public AnimationState GetAniState(string aniName)
    {
        return aniHandle[aniName];
    }

    public void PlayAnimation(AnimationState state)
    {
        if (state)
        {
            aniHandle.Play(state.name);
            m_aniStartTime = Time.realtimeSinceStartup;
        }

    }
    public void StopAnimation()
    {
        aniHandle.Stop();
    }
    public void CrossfadeAnimation(AnimationState state, float fadeTime)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        // The fade time is scaled by the state's speed, so a 0.3 s fade on a state at speed 2
        // becomes 0.6 s.
        aniHandle.CrossFade(state.name, fadeTime * state.speed);
    }

    public void CrossfadeAnimation(AnimationState state, float fadeTime, PlayMode mode)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.CrossFade(state.name, fadeTime * state.speed, mode);
    }

    public void CrossfadeAnimationQue(AnimationState state, float fadeTime)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.CrossFadeQueued(state.name, fadeTime * state.speed);
    }

    public void CrossfadeAnimationQue(AnimationState state, float fadeTime, PlayMode mode)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.CrossFadeQueued(state.name, fadeTime * state.speed, QueueMode.CompleteOthers);
    }

    public void BlendCurrentAniDefault(AnimationState state)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.Blend(state.name);
    }

    public void BlendCurrentAni(AnimationState state, float fTargetWeight, float fFadeLength)
    {
        m_aniStartTime = Time.realtimeSinceStartup;
        aniHandle.Blend(state.name, fTargetWeight, fFadeLength);
    }

    /// <summary>
    /// Pausing saves the speed into slot index and sets the speed to 0; resuming restores the saved
    /// speed. Pausing twice in a row saves the zero speed, so a later resume leaves the state
    /// stopped.
    /// </summary>
    public void PauseAni(int index, AnimationState state, bool pause)
    {
        float fSpeed = 0.0f;

        if (pause == true)
        {
            // backup Speed
            m_AniStateSpeedBackups[index] = state.speed;
        }
        else
        {
            fSpeed = m_AniStateSpeedBackups[index];
        }

        // set Speed
        state.speed = fSpeed;
    }
}
