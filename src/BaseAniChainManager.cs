/*
 * Holds the animation chains a character can play and decides which one is current. The state
 * controller's BuildChains registers chains through SetChain, and Reset picks an idle chain.
 * UpdateChain later switches between the idle and run chains based on the FSM's current state. The
 * controller reads the current chain each time it plays the next clip. Init must supply the
 * controller and FSM agent before UpdateChain runs.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BaseAniChainManager
{
    protected AniStateChain m_idleChain_1;
    protected AniStateChain m_idleChain_2;
    protected AniStateChain m_runChain;

    protected AniStateChain m_eventChain_1;
    protected AniStateChain m_eventChain_2;
    protected AniStateChain m_eventChain_3;

    /// <summary>
    /// The chain the controller advances on each PlayNext; null until Reset or a switch assigns it.
    /// </summary>
    protected AniStateChain m_curChain;

    // ani controller
    protected AnimationStateController m_stateCtrler;

    // state machine
    protected ActorFSMAgent m_fsmAgent;

    public BaseAniChainManager() { }

    //---------------------------------------
    //  API 

    // init
    public void Init(AnimationStateController stateCtrler, ActorFSMAgent fsmAgent)
    {
        m_stateCtrler = stateCtrler;
        m_fsmAgent = fsmAgent;
    }

    // set chain
    public virtual void SetChain(ChainType chainType, CHAR_ANI_INDEX[] aniChain)
    {
        switch (chainType)
        {
            case ChainType.idle_1:
                m_idleChain_1 = new AniStateChain();
                m_idleChain_1.SetChainData(aniChain);                 
                break;

            case ChainType.idle_2:
                m_idleChain_2 = new AniStateChain();
                m_idleChain_2.SetChainData(aniChain);                                   
                break;

            case ChainType.run:

                if (m_runChain == null)
                    m_runChain = new AniStateChain();

                m_runChain.SetChainData(aniChain);                                 
                break;

            case ChainType.event_1:
                m_eventChain_1 = new AniStateChain();
                m_eventChain_1.SetChainData(aniChain);

                break;
            case ChainType.event_2:
                m_eventChain_2 = new AniStateChain();
                m_eventChain_2.SetChainData(aniChain);

                break;
            case ChainType.event_3:
                m_eventChain_3 = new AniStateChain();
                m_eventChain_3.SetChainData(aniChain);

                break;
            default:
                DebugUtil.Error("SetChain:UnDefined Chain Type = " + chainType.ToString());
                break;
        }

    }


    //chain reset
    public void Reset()
    {
        m_curChain = GetDefaultIdleAniIndex();
    }

    // default idle chain
    protected virtual AniStateChain GetDefaultIdleAniIndex()
    {
        return GetRandomIdleAniIndex();
    }

    /// <summary>
    /// Range(0, 100) returns 0..99, and 71..99 choose the second idle chain, so about 29 calls in
    /// 100 pick idle_2. Without a second chain idle_1 is always returned, which is null if no
    /// Idle_2 clip was collected.
    /// </summary>
    protected AniStateChain GetRandomIdleAniIndex()
    {
        if (m_idleChain_2 != null)
        {
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand > 70)
            {
                return m_idleChain_2;
            }
            else
            {
                return m_idleChain_1;
            }
        }

        return m_idleChain_1;
    }

    // set chain by animation id
    public virtual void SetChainByAnimationID(CHAR_ANI_INDEX ani_Id)
    {
        switch (ani_Id)
        {
            /////////////////////
            //common to single charater & multi character

            case CHAR_ANI_INDEX.Idle_2: m_curChain = m_idleChain_1; break;
            case CHAR_ANI_INDEX.Idle_3: m_curChain = m_idleChain_2; break;

            case CHAR_ANI_INDEX.Event_1: m_curChain = m_eventChain_1; break;
            case CHAR_ANI_INDEX.Event_2: m_curChain = m_eventChain_2; break;
            case CHAR_ANI_INDEX.Event_3: m_curChain = m_eventChain_3; break;

            case CHAR_ANI_INDEX.Run: m_curChain = m_runChain; break;


            default:
                {
                    DebugUtil.Error("SetChainByAnimationID:UnDefined Chain Type = " + ani_Id.ToString());
                }
                break;
        }
    }

    // update chain by state
    public virtual void UpdateChain(bool holdCheck = true)
    {
        if (holdCheck && m_stateCtrler.IsHolding())
        {
            return;
        }
        //switch chain with state
        SwitchChain();
    }

    // chain switch by state
    protected virtual void SwitchChain()
    {
        switch (m_fsmAgent.GetCurState().ID)
        {
            case ActorStateID.idle:
                UpdateIdleChain();
                break;
            case ActorStateID.move:
                UpdateMoveChain();
                break;
        }
    }


    protected virtual void UpdateIdleChain()
    {
        // On leaving run for idle, passPlaingCheck lets the controller's UpdateState replace the
        // still-playing run clip instead of waiting for it to end.
        if (m_stateCtrler.IsRunning())
            m_stateCtrler.passPlaingCheck = true;


        m_curChain = GetDefaultIdleAniIndex();
    }

    protected virtual void UpdateMoveChain()
    {
        // The same forced hand-off applies when going from idle to run.
        if (m_stateCtrler.IsIdling())
            m_stateCtrler.passPlaingCheck = true;


        m_curChain = m_runChain;
    }


    //member variable
    public enum ChainType
    {
        attack_1,  // single attack
        attack_2,  // multi-attack

        idle_1,    // idle stand 
        idle_2,    // idle 

        battleStand, //idle battle stand

        run,       // run
        damage,    // damage
        die_1,     // die 
        die_2,     // resurrect       
        skill_1,   // skill 
        skill_2,   // skill
        skill_3,   // skill

        event_1,   // idle
        event_2,   // idle
        event_3,   // idle
        Generate,
		Rise,
        Stun,
    }
}
