/*
 * Reacts to combat notifications on one character, dispatching by notify type. Damage plays the
 * hit sound, drops hits from callers this character cannot be attacked by, and rescales the damage
 * by both jobs. It then queues an OnHit message, spawns hit and damage-number effects and lowers
 * HP, handing a lethal hit to OnDeadCondition. Death clears queued state-machine messages,
 * re-notifies observers with OnDead and tells the attacker its target died. m_CharInfo comes from
 * the same GameObject in Start, so OnDamage returns at once before then.
 */
using UnityEngine;

public class CombatObserver : Observer
{

    public CharSoundManager m_Sound;
    public BaseCharInfo m_CharInfo ;

    private void Start()
    {
        m_Sound=GetComponent<CharSoundManager>();
        m_CharInfo = GetComponent<BaseCharInfo>();
    }

    public override void Observe(BaseNotifyer notifyer, object arg)
    {
        // An argument that is not a CombatNotifyInfo throws here, and notify types not listed
        // below are ignored.
        CombatNotifyInfo info = (CombatNotifyInfo)arg  ;
        switch (info.notifyType)
        {
            case CombatNotifyType.OnDamage:
                OnDamage(notifyer, info);
                break;
            case CombatNotifyType.OnDead:
                OnDie();
                break;
            case CombatNotifyType.OnTargetDie:
                OnTargetDie(notifyer, info);
                break;
            case CombatNotifyType.OnPositiveHP:
                OnPositiveHP(notifyer, info);
                break;
        }
    }

    private void OnDamage(BaseNotifyer notifyer, CombatNotifyInfo info)
    {
        // These early returns drop the hit entirely, before even its sound: no character or combat
        // agent, an active barrier, or no info.
        if (null == m_CharInfo || null==m_CharInfo.m_combatAgent)
            return;

        if (m_CharInfo.m_combatAgent.barrierUse)
            return;

        if (null == info)
            return;

        // The sound plays before the attackability check below, so a hit that is then rejected is
        // still heard.
        if (info.sound)
        {

            AudioSource snd = SoundManager.Instance.PlayAudioClip( info.sound, info.point , info.sndVolume , info.sndDelay , info.sndRandomPitchRange );
            snd.transform.parent = SoundManager.Instance.transform;
        }

        // A caller that this character cannot be attacked by is only logged, and HP stays
        // untouched.
        if (info.caller && !m_CharInfo.CanAttackable(info.caller.m_CharInfo.charIdentity))
        {
            DebugUtil.Log(info.caller.name + " attack " + name);
            return;
        }

        //P2P 속성 반영
        if(info.caller!=null)
        {
            // The adjusted damage is written back into info, and that value is what
            // CreateDamageEffect and DecreaseHP use below.
            info.damage = (int)CombatManager.CheckP2PDamage(info.caller.m_CharInfo.Job, m_CharInfo.Job, info.damage);
        }

        // StateMachine
        BaseGameMsg msg = new BaseGameMsg(GameMsgType.OnHit);
        if (m_CharInfo.fsmAgent != null)
        {
            if (info.caller)
                msg.m_target = info.caller.m_CharInfo;

            // The damage-animation flag is copied only for a player that is not idling; otherwise
            // the message keeps its own default.
            if(m_CharInfo.IsPlayer() && !m_CharInfo.actorCtrler.aniStateController.IsIdling())
                msg.m_playDamageAni = info.playDamageAni ;

            // The message is pushed onto the current state's queue, not handled immediately as on
            // death.
            m_CharInfo.fsmAgent.GetCurState().Push(msg);
        }

        switch (info.effectType)
        {
            case EffectType.None:
                break;
            case EffectType.Billboard:
                EffectManager.Instance.CreateBillboardEffect(info.point , info.effectID);
                break;
            case EffectType.AniEffect:
                DebugUtil.Log("This condition is no processed! will be delete");
                break;
            case EffectType.ParticleEffect:
                EffectManager.Instance.CreateParticleEffect(info.point, Quaternion.identity , info.effectID);
                break;
            case EffectType.Complex:
                EffectManager.Instance.CreateComplexEffect(info.point, info.effectID);
                break;

            default :
                DebugUtil.Error("CombatObserver:Ondamage no effect = " + info.effectType.ToString());
                break;
        }

        // value picks the damage-number style passed to CreateDamageEffect. A non-critical hit
        // from a hostile NPC gives 1, from a friendly NPC or a player not controlled by the user
        // 2, and from the user's own player 0. With no caller the value is 1 when the victim is a
        // player or friendly NPC, else 0.
        int value = -1;
        // Critical hits start at 3. An NPC caller gives 5 if friendly or 4 if hostile, a player
        // not controlled by the user gives 5, and the user's own player keeps 3; with no caller, a
        // player or friendly NPC victim gets 4. The user's player spawns complex effect 4 and
        // every other caller complex effect 5.
        if (info.isCritical)
        {
            value = 3;
            if (info.caller)
            {
                if (!info.caller.m_CharInfo.IsPlayer())
                {
                    EffectManager.Instance.CreateComplexEffect(info.point, 5);
                    
                    // Any caller that is not a player is cast to NpcInfo, so a non-player
                    // character of another type throws here.
                    if (((NpcInfo)(info.caller.m_CharInfo)).isFriendly())
                    {
                        value = 5;
                    }
                    else
                    {
                        value = 4;
                    }
                }
                else
                {
                    if (!info.caller.m_CharInfo.isContolledByUser)
                    {
                        EffectManager.Instance.CreateComplexEffect(info.point, 5);
                        value = 5;
                    }
                    else
                    {
                        EffectManager.Instance.CreateComplexEffect(info.point, 4);
                    }
                }
            }
            else //onwer==0
            {
                if ( m_CharInfo.IsPlayer() || ((NpcInfo)(m_CharInfo)).isFriendly())
                {
                    value = 4;
                }
            }

        }
        else
        {
            value = 0;

            if (info.caller)
            {
                if (!info.caller.m_CharInfo.IsPlayer())
                {
                    if (((NpcInfo)(info.caller.m_CharInfo)).isFriendly())
                    {
                        value = 2;
                    }
                    else
                    {
                        value = 1;
                    }
                }
                else
                {
                    if (!info.caller.m_CharInfo.isContolledByUser)
                    {
                        value = 2;
                    }
                }

            }
            else //onwer==0
            {
                if ( m_CharInfo.IsPlayer() || ((NpcInfo)(m_CharInfo)).isFriendly()) 
                {
                    value = 1;
                }
            }

        }
        EffectManager.Instance.CreateDamageEffect(info.point, info.damage, value);

        // HP is lowered only after all effects are spawned, and a lethal hit returns before the
        // damaged flash.
        m_CharInfo.DecreaseHP(info.damage);
        if (!m_CharInfo.alive)
        {
            OnDeadCondition(info);
            return;
        }

        if (info.useDamagedFlash)
        {
            DamagedFlash.Affect(m_CharInfo);
        }
    }


    public void OnDeadCondition(CombatNotifyInfo info)
    {

        BaseGameMsg msg = new BaseGameMsg(GameMsgType.OnDead);
        if (m_CharInfo.fsmAgent != null)
        {
            if (info.caller != null)
                msg.m_target = info.caller.m_CharInfo;

            // Clearing first discards queued OnHit messages, so OnDead is handled alone and at
            // once.
            m_CharInfo.fsmAgent.GetCurState().Clear();
            m_CharInfo.fsmAgent.GetCurState().Push(msg);
            m_CharInfo.fsmAgent.GetCurState().HandleMsg();
        }

        //Notify Die Event
        CombatNotifyInfo newInfo = new CombatNotifyInfo();
        // The fresh info carries only the OnDead type, with no caller, damage, sound or effect.
        newInfo.notifyType = CombatNotifyType.OnDead;
        m_CharInfo.notifyObservers(newInfo);

        if (info.caller != null)
        {
            // The attacker's state machine is queued an OnTargetDie message with no target
            // attached.
            BaseGameMsg deadMsg = new BaseGameMsg(GameMsgType.OnTargetDie);
            deadMsg.m_target = null;
            if (info.caller.m_CharInfo.fsmAgent)
                info.caller.m_CharInfo.fsmAgent.GetCurState().Push(deadMsg);
        }

    }

    private void OnDie()
    {
        // Clears this character's own targets and every NPC target pointing at its agent before
        // the collider runs its death handling.
        m_CharInfo.m_combatAgent.ClearTarget();
       
        //Npc의  Target을 널로 설정한다. 
        SystemManager.Instance.characterSceneMain.npcMgr.ClearTargetByDead(m_CharInfo.m_combatAgent);

        m_CharInfo.actorCollider.ProcDie();
    }

    private void OnTargetDie(BaseNotifyer notifyer, CombatNotifyInfo info)
    {
        if(null!=info)
        {
            // The notifier is cast to BaseCharInfo. Only when its agent really holds the caller as
            // a target is this character queued an OnTargetDie message and the caller removed from
            // that list.
            BaseCharInfo targetInfo = (BaseCharInfo)notifyer;
            if (null != targetInfo)
            {
                BaseCombatAgent agent = targetInfo.m_combatAgent;
                //타겟이 존재하면 해당 타겟을 지운다.
                if (null != agent && agent.ExistTarget(info.caller))
                {
                    if (null != m_CharInfo)
                    {
                        BaseGameMsg msg = new BaseGameMsg(GameMsgType.OnTargetDie);
                        if (m_CharInfo.fsmAgent != null)
                        {
                            ActorFSMState curState = m_CharInfo.fsmAgent.GetCurState();
                            if (null != curState)
                            {
                                curState.Push(msg);
                            }
                        }
                        agent.DeleteTarget(info.caller);
                    }
                }
            }
        }        
    }

    /// <summary>
    /// Applies healing with the same sound and effect handling as damage, then calls IncreaseHP
    /// with info.damage as the restored amount.
    /// </summary>
    private void OnPositiveHP(BaseNotifyer notifyer, CombatNotifyInfo info)
    {
        if (info.sound)
        {
            AudioSource snd = SoundManager.Instance.PlayAudioClip(info.sound, info.point , info.sndVolume , info.sndDelay , info.sndRandomPitchRange );
            snd.transform.parent = SoundManager.Instance.transform;
        }
        if (info.caller && m_CharInfo.CanAttackable(info.caller.m_CharInfo.charIdentity))
        {
            DebugUtil.Log(info.caller.name + " attack " + name);
            Debug.Break();
            return;
        }

        //effect
        switch (info.effectType)
        {
            case EffectType.None:
                break;
            case EffectType.Billboard:
                EffectManager.Instance.CreateBillboardEffect(info.point, info.effectID);
                break;
            case EffectType.AniEffect:
                DebugUtil.Log("This condition is no processed! will be delete");
                break;
            case EffectType.ParticleEffect:
                EffectManager.Instance.CreateParticleEffect(info.point, Quaternion.identity,info.effectID);
                break;
            case EffectType.Complex:
                EffectManager.Instance.CreateComplexEffect(info.point, info.effectID);
                break;

            default:
                DebugUtil.Error("CombatObserver:Ondamage no effect = " + info.effectType.ToString());
                break;
        }
        m_CharInfo.IncreaseHP(info.damage);

    }

}
