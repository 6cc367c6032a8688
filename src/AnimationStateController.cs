/*
 * Drives a character's legacy Animation playback for combat. Init gathers the clips the character
 * actually has and lets an AnimationEventConnector on the same object hook events into them. It
 * then builds one chain per available attack, idle, damage, death, skill, spawn and hold clip in
 * the chain manager and resets it to an idle chain. Playback runs through the base class, which
 * asks canPlayNextAni here so skill and hold clips are not cut off. The Is/Can queries all read
 * curstate, so they reflect the clip last started by PlayNext, RunAni or PlayAni, not what the FSM
 * wants next.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimationStateController : BaseAnimationStateController
{
    //param
    StepWalk m_stepWalk;
    /// <summary>
    /// Parent of the animated object's transform, captured in Init and handed to the step walker by
    /// ResetStepWalk.
    /// </summary>
    Transform m_selfTranform;

    public AnimationStateController()
    {        
 
    }

    /// <summary>
    /// Like every lookup into m_aniDict, the indexer throws KeyNotFoundException if curstate has no
    /// collected clip.
    /// </summary>
    public float curstateSpeed
    {
        get
        {
            return m_aniDict[curstate].speed;
        }
    }

    public float curstateLangth
    {
        get
        {
            return m_aniDict[curstate].length;
        }
    }

    /// <summary>
    /// Order matters: the dictionary must be filled before the connector registers against it and
    /// before BuildChains tests which keys exist, and chains must exist before Reset picks the
    /// starting idle chain. m_aniReady is set last so UpdateState does nothing until all of this is
    /// done.
    /// </summary>
    public void Init(AnimationHandler animationHandler, AniStateChainManager chainmgr, StepWalk stepWalk)
    {
        this.m_stepWalk = stepWalk;
        m_selfTranform = animationHandler.aniHandle.transform.parent;
        
        CollectAnimation(animationHandler, chainmgr);

        //check animation event
        AnimationEventConnector evntConnector = m_aniHandler.aniHandle.GetComponent<AnimationEventConnector>();
        // Unity's bool conversion treats a missing component as false, so characters without a
        // connector skip event registration.
        if(evntConnector)
        {
            evntConnector.RegistAllAni(m_aniDict);
        }
        

        BuildChains();
        m_chainmgr.Reset();
        m_aniReady = true;
    }

    /// <summary>
    /// A chain is registered only when its clip exists, so characters with fewer animations simply
    /// lack those chains. A single Attack_1 clip wins over the four-part Attack_1_1..Attack_1_4
    /// combo, which is used only when Attack_1 is absent; Attack_2 follows the same rule.
    /// </summary>
    public override void BuildChains()
    {
        CHAR_ANI_INDEX[] step;

        // common base
        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Attack_1))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Attack_1 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.attack_1, step);
        }
        else if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Attack_1_1))//complex animation
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Attack_1_1, CHAR_ANI_INDEX.Attack_1_2,
                CHAR_ANI_INDEX.Attack_1_3, CHAR_ANI_INDEX.Attack_1_4 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.attack_1, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Attack_2))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Attack_2 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.attack_2, step);
        }
        else if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Attack_2_1))// complex animation
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Attack_2_1, CHAR_ANI_INDEX.Attack_2_2,
                CHAR_ANI_INDEX.Attack_2_3, CHAR_ANI_INDEX.Attack_2_4 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.attack_2, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Idle_1))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Idle_1 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.battleStand, step);
            // The starting state is Idle_1 when present; otherwise m_curState keeps its value,
            // Unknown on a fresh instance.
            m_curState = CHAR_ANI_INDEX.Idle_1;
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Damage))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Damage };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.damage, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Die_1))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Die_1 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.die_1, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Die_2))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Die_2 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.die_2, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Skill_1))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Skill_1 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.skill_1, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Skill_2))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Skill_2 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.skill_2, step);
        }
        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Skill_3))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Skill_3 };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.skill_3, step);
        }
        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Generate))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Generate };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.Generate, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Hold_Rise_Damage))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Hold_Rise_Damage };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.Rise, step);
        }

        if (m_aniDict.ContainsKey(CHAR_ANI_INDEX.Hold_Stun_Stan))
        {
            step = new CHAR_ANI_INDEX[] { CHAR_ANI_INDEX.Hold_Stun_Stan };
            m_chainmgr.SetChain(BaseAniChainManager.ChainType.Stun, step);
        }
        // The base then adds the idle, run and event chains under other ChainType keys, so nothing
        // set here is overwritten.
        base.BuildChains();
    }
    /// <summary>
    /// Stops the base UpdateState from switching clips while a skill or hold clip is still playing;
    /// once the clip stops playing, UpdateState moves on without asking this.
    /// </summary>
    protected override bool canPlayNextAni()
    {
        if (IsSkillAniRunning())
            return false;

        switch (curstate)
        {
            case CHAR_ANI_INDEX.Hold_Rise_Damage:
            case CHAR_ANI_INDEX.Hold_Stun_Stan:
                    return false;
            default:
                    return true;
        }

    }

    //-----------------------------------------------
    //set chain
    public void SetCurrentAniChaine(CHAR_ANI_INDEX aniIndex)
    {
        // Selects the chain for the given clip and starts it at once instead of waiting for the
        // next UpdateState. In the base chain manager only Idle_2, Idle_3, Event_1-3 and Run map
        // to a chain.
        m_chainmgr.SetChainByAnimationID(aniIndex);
        PlayNext();
    }

    public float GetAniLength(CHAR_ANI_INDEX eAniIndex)
    {
        return m_aniDict[eAniIndex].length;
    }

    public float GetAniTime(CHAR_ANI_INDEX eAniIndex)
    {
        return m_aniDict[eAniIndex].time;
    }

    /// <summary>
    /// Uses raw time and length, not scaled by speed: length 1.5 and time 0.4 give 1.1.
    /// </summary>
    public float GetAniRemainTime(CHAR_ANI_INDEX eAniIndex)
    {
        float fLength = this.GetAniLength(eAniIndex);
        float fTime = this.GetAniTime(eAniIndex);

        return fLength - fTime;
    }

    public float GetAniSpeed(CHAR_ANI_INDEX eAniIndex)
    {
        return m_aniDict[eAniIndex].speed;
    }

    /// <summary>
    /// Used by canPlayNextAni and CanPlayMoveAni to keep skill clips from being interrupted.
    /// </summary>
    public bool IsSkillAniRunning()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Skill_1:
            case CHAR_ANI_INDEX.Skill_2:
            case CHAR_ANI_INDEX.Skill_3:
                return true;
            default:
                return false;
        }
    }

    #region check animation state
    /// <summary>
    /// Covers the single attack clips and every step of both four-part combos.
    /// </summary>
    public virtual bool IsAttacking()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Attack_1:
            case CHAR_ANI_INDEX.Attack_2:
            case CHAR_ANI_INDEX.Attack_1_1:
            case CHAR_ANI_INDEX.Attack_1_2:
            case CHAR_ANI_INDEX.Attack_1_3:
            case CHAR_ANI_INDEX.Attack_1_4:
            case CHAR_ANI_INDEX.Attack_2_1:
            case CHAR_ANI_INDEX.Attack_2_2:
            case CHAR_ANI_INDEX.Attack_2_3:
            case CHAR_ANI_INDEX.Attack_2_4:
                return true;
            default:
                return false;
        }
    }

    public virtual bool IsDead()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Die_1:
            case CHAR_ANI_INDEX.Die_2:
                return true;
            default:
                return false;
        } 
    }

    public virtual bool IsIdling()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Idle_1:
            case CHAR_ANI_INDEX.Idle_2:
            case CHAR_ANI_INDEX.Idle_3:
                return true;
            default:
                return false;
        }
    }

    public virtual bool IsRunning()
    {
        return CHAR_ANI_INDEX.Run == curstate ? true : false;
    }

    /// <summary>
    /// False while attacking, using a skill or held, so a hit does not interrupt those. Every other
    /// state, including idle, run and both death clips, allows the damage clip.
    /// </summary>
    public virtual bool CanPlayDamageAni()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Attack_1:
            case CHAR_ANI_INDEX.Attack_2:
            case CHAR_ANI_INDEX.Attack_1_1:
            case CHAR_ANI_INDEX.Attack_1_2:
            case CHAR_ANI_INDEX.Attack_1_3:
            case CHAR_ANI_INDEX.Attack_1_4:
            case CHAR_ANI_INDEX.Attack_2_1:
            case CHAR_ANI_INDEX.Attack_2_2:
            case CHAR_ANI_INDEX.Attack_2_3:
            case CHAR_ANI_INDEX.Attack_2_4:
            case CHAR_ANI_INDEX.Skill_1:
            case CHAR_ANI_INDEX.Skill_2:
            case CHAR_ANI_INDEX.Skill_3:
            case CHAR_ANI_INDEX.Hold_Rise_Damage:
			case CHAR_ANI_INDEX.Hold_Stun_Stan:
                    return false;
                default:
                    return true;
        }
    }

    /// <summary>
    /// While this is true, the chain manager's UpdateChain keeps the current chain unless called
    /// with holdCheck false.
    /// </summary>
    public bool IsHolding()
    {
        switch (curstate)
        {
            case CHAR_ANI_INDEX.Hold_Rise_Damage:
			case CHAR_ANI_INDEX.Hold_Stun_Stan:
                    return true;
                default:
                    return false;
        }
    }

    /// <summary>
    /// Move is allowed only when no attack, skill or hold clip is current.
    /// </summary>
    public bool CanPlayMoveAni()
    {
        if (IsAttacking() || IsSkillAniRunning())
            return false;

        switch (curstate)
        {
            case CHAR_ANI_INDEX.Hold_Rise_Damage:
            case CHAR_ANI_INDEX.Hold_Stun_Stan:
                    return false;
                default:
                    return true;
        }
    }

    #endregion

    //-------------------------------------
    // util function

    // ani is exist
    public bool ExistAniID(CHAR_ANI_INDEX eAniIndex)
    {
        return m_aniDict.ContainsKey(eAniIndex);
    }

    /// <summary>
    /// Needs Init to have run first, since both the step walker and the parent transform are set
    /// there.
    /// </summary>
    public void ResetStepWalk(int id)
    {
        m_stepWalk.InitTowIndex(id, m_selfTranform);
    }
}
