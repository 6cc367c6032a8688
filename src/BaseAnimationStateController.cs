/*
 * Base playback engine for character animations on the legacy Animation component.
 * CollectAnimation maps each known animation index to its AnimationState, and BuildChains
 * registers the idle, run and event chains. UpdateState, called repeatedly, plays the next clip of
 * the chain manager's current chain once the running clip is done or a switch is forced. RunAni
 * and PlayAni skip the chain and start one clip directly. m_curState records the clip last started
 * and drives every state query.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class BaseAnimationStateController
{
    protected AnimationHandler m_aniHandler;

    protected bool m_aniReady; // monopolize cpu until character is ready..
    protected AniStateChainManager m_chainmgr;

    protected Dictionary<CHAR_ANI_INDEX, AnimationState> m_aniDict = new Dictionary<CHAR_ANI_INDEX, AnimationState>();

    [SerializeField]
    protected CHAR_ANI_INDEX m_curState = CHAR_ANI_INDEX.Unknown;

    /// <summary>
    /// Upper bound in seconds for a cross-fade; see GetFadeTime.
    /// </summary>
    float m_fadeTime = 0.3f;

    /// <summary>
    /// One-shot flag that lets UpdateState replace a clip still playing; cleared after every
    /// UpdateState play.
    /// </summary>
    private bool m_passPlaingCheck;
    /// <summary>
    /// Once set, the next UpdateState play also clears m_aniReady, so no further chain steps run
    /// until aniReady is set again.
    /// </summary>
    private bool m_lastChain;
   
    private bool m_nextProcState;

    [SerializeField]
    private AnimationState m_nextState; 

    [SerializeField]
    private bool m_useAttackFade = true; // cross fade check

    /// <summary>
    /// With m_useAttackFade true every change cross-fades; when false, a change is a hard cut if
    /// curstate is an attack clip at the time of the check. That is the incoming clip in PlayNext
    /// and the outgoing one in RunAni.
    /// </summary>
    bool isAttackFading
    {
        get
        {
            if (m_useAttackFade) 
                return true;

            switch (curstate)
            {
                case CHAR_ANI_INDEX.Attack_1:
                case CHAR_ANI_INDEX.Attack_1_1:
                case CHAR_ANI_INDEX.Attack_1_2:
                case CHAR_ANI_INDEX.Attack_1_3:
                case CHAR_ANI_INDEX.Attack_1_4:
                case CHAR_ANI_INDEX.Attack_2_1:
                case CHAR_ANI_INDEX.Attack_2_2:
                case CHAR_ANI_INDEX.Attack_2_3:
                case CHAR_ANI_INDEX.Attack_2_4:
                case CHAR_ANI_INDEX.Attack_2:
                    return false;
                default:
                    return true;
            }
        }
    }


    public AnimationHandler aniHandler
    {
        get { return m_aniHandler; }
    }

    public bool aniReady
    {
        get { return m_aniReady; }
        set { m_aniReady = value; }
    }

    public bool passPlaingCheck
    {
        set { m_passPlaingCheck = value; }
    }

    public bool lastChain
    {
        set { m_lastChain = value; }
    }

    public bool nextProcState 
    { 
        get { return m_nextProcState; } 
        set { m_nextProcState = value; }
    }
    public CHAR_ANI_INDEX curstate 
    {
        get { return m_curState; }
    }

    /// <summary>
    /// Only checks that a handler has been set; whether Init finished is tracked by aniReady.
    /// </summary>
    public bool isReady
    {
        get
        {
            if (m_aniHandler == null)
                return false;

            return true;
        }
    }

    // all animation load, registed, play
    protected void CollectAnimation(AnimationHandler animationHandler, AniStateChainManager chainmgr)
    {
        m_chainmgr = chainmgr;
        m_aniHandler = animationHandler;

        AnimationState aniTemp = null;

        CHAR_ANI_INDEX eAniState = CHAR_ANI_INDEX.Unknown;
        string strAniName = string.Empty;

        Default_ani_names.LoopReady();

        while (Default_ani_names.GetNextData(ref eAniState, ref strAniName))
        {
            aniTemp = m_aniHandler.aniHandle[strAniName];

            if (aniTemp)
                m_aniDict.Add(eAniState, aniTemp);
        }
    }
    
    // default for all character chain(chain event1, 2, 3) ,but some character's some animation is empty(e.g monster), so mother class have to be invisible member variable
    public virtual void BuildChains()
    {
        CHAR_ANI_INDEX[] step;

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Idle_2))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Idle_2 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.idle_1, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Idle_3))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Idle_3 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.idle_2, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Run))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Run };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.run, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Event_1))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Event_1 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.event_1, step);

        }
        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Event_2))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Event_2 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.event_2, step);

        }
        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Event_3))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Event_3 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.event_3, step);

        }

    }

    /// <summary>
    /// A playing clip is replaced only when canPlayNextAni allows it and passPlaingCheck was set.
    /// Otherwise, once the clip has stopped, the next one always plays.
    /// </summary>
    public virtual void UpdateState()
    {
        if (!m_aniReady)
            return;

        //animation play
        if (m_aniHandler.isPlaying)
        {
            if (!canPlayNextAni())
            {
                return;
            }

            if(!m_passPlaingCheck)
            {
                return;
            }
        }

        PlayNext();

        m_passPlaingCheck = false;

        if (m_lastChain)
        {
            m_aniReady = false;
        }
    }

    private float GetFadeTime(AnimationState state)
    {
        // The fade is 80% of the clip length, capped at m_fadeTime: a 0.25 s clip fades over 0.2
        // s, a 2 s clip over 0.3 s. Callers multiply the result by Time.timeScale.
        float fadeTime = state.length*0.8f;

        if (m_fadeTime < fadeTime)
            fadeTime = m_fadeTime;

        return fadeTime;
    }

    protected virtual bool canPlayNextAni()
    {
        return true;
    }

    /// <summary>
    /// Advances the current chain and plays the clip it yields; the indexer throws if that index
    /// was never collected. Asking again for the clip already current takes the PlayAnimation path.
    /// </summary>
    protected void PlayNext()
    {
        m_nextProcState = true;

        m_curState = m_chainmgr.GetCurChain().GoNextState();        

        m_nextState = m_aniDict[m_curState];

        //play ani
        if (isAttackFading && m_aniHandler.currentState != m_nextState)
        {
            m_aniHandler.CrossfadeAnimation(m_nextState, Time.timeScale * GetFadeTime(m_nextState));  
        }
        else
        {
            
            m_aniHandler.PlayAnimation(m_nextState);
        }
    }

    /// <summary>
    /// Starts one clip outside the chain system; the current chain is untouched, so the next
    /// PlayNext continues from that chain.
    /// </summary>
    public void RunAni(CHAR_ANI_INDEX aniIndex)
    {
        if (!m_aniDict.ContainsKey(aniIndex))
        {
            DebugUtil.Error(m_aniHandler.aniHandle.name + " don't have animation id = " + aniIndex.ToString());
            return;
        }
        
        AnimationState aniStateTmp = m_aniDict[aniIndex];
        if (isAttackFading && m_aniHandler.currentState != aniStateTmp)
        {
            m_aniHandler.CrossfadeAnimation(aniStateTmp, Time.timeScale * GetFadeTime(aniStateTmp));
        }
        else
        {
            m_aniHandler.PlayAnimation(aniStateTmp);
        }
        
        m_curState = aniIndex;
    }

    /// <summary>
    /// Same as RunAni, but it never cross-fades.
    /// </summary>
    public void PlayAni(CHAR_ANI_INDEX aniIndex)
    {
        if (!m_aniDict.ContainsKey(aniIndex))
        {
            DebugUtil.Error(m_aniHandler.aniHandle.name + " don't have PlayAni id = " + aniIndex.ToString());
            return;
        }
        
        AnimationState aniStateTmp = m_aniDict[aniIndex];

        m_aniHandler.PlayAnimation(aniStateTmp);

        m_curState = aniIndex;
    }

}
