/*----------------------------------------------------------------
// 模块名：CombatState
// 模块描述：CombatState
//----------------------------------------------------------------*/
using UnityEngine;

/// <summary>
/// Combat behaviour for an actor FSM. Messages drive transitions and register targets. Action runs
/// each tick, faces the target and calls UpdateCombat, which gates attacks on range, animation
/// state, attack speed and scene state, and records the reason for each outcome in m_actionType.
/// </summary>
[System.Serializable]
public class CombatState : CharFSMState
{
    /// <summary>
    /// Seconds left before the next attack is allowed, recomputed in UpdateCombat. With attackSpeed
    /// 1.5 and 0.4 s elapsed it is 1.1, and it goes negative once the wait has passed.
    /// </summary>
    [SerializeField]
    internal float m_nextRemainTime = 0;
    /// <summary>
    /// Object this state fights. Arrive or Damage sets it; Move, Action and leaving the state clear
    /// it.
    /// </summary>
    protected RunTimeLoadable m_target = null;
    protected BaseCombatAgent m_combatAgent = null;
    /// <summary>
    /// Time.time of the last pass that reached UpdateNextState. ProcTargetLost resets it to zero,
    /// so the next attack sees the full elapsed game time and is not delayed.
    /// </summary>
    protected float m_lastCombatUpdateTime = 0f;

    /// <summary>
    /// Outcome of the last UpdateCombat or UpdateNextState pass.
    /// </summary>
    [SerializeField]
    protected combatActionType m_actionType = combatActionType.NoCombat;

   private bool m_autoRotate = true;
    public bool autoRotate
    {
        get
        {
            return m_autoRotate;
        }
        set
        {
            m_autoRotate = value;
        }
    }

    //------------------
    public CombatState(ActorFSMAgent ownerAgent)
        : base(ownerAgent)
    {
        stateID = ActorStateID.Combat;
        // Every handler and UpdateCombat rely on this combat agent from the owner's GameObject.
        m_combatAgent = m_ownerAgent.GetComponent<BaseCombatAgent>();
    }

    //------------------
    public override void HandleMsg()
    {
        // Handles one queued message per call; the rest wait for later calls.
        if (QueCount == 0)
        {
            return;
        }

        BaseGameMsg msg = Pop();
        if (msg == null)
        {
            return;
        }

        switch (msg.type)
        {
            case GameMsgType.Idle:
                {
                    break;
                }
            case GameMsgType.Move:         // goto MoveState
                {
                    HandleMove(msg);
                    break;
                }
            case GameMsgType.Action:       // goto ActionState
                {
                    HandleAction(msg);
                    break;
                }
            case GameMsgType.Arrive:        //  
                {
                    HandleArrive(msg);
                    break;
                }
            case GameMsgType.Damage:         // goto SuffercombatState
                {
                    HandleOnDamage(msg);
                    break;
                }
            case GameMsgType.Die:
                {
                    HandleOnDie(msg);
                    break;
                }
            case GameMsgType.TargetLost:    //回到Idle状态 
                {
                    HandleOnTargetLost(msg);
                    break;
                }
            default:
                {
                    DebugUtil.Log(msg.type.ToString() + " is Not processed!!", false);
                    break;
                }
        }
    }

    //------------------
    protected virtual void HandleMove(BaseGameMsg msg)
    {
        DoTransition(ActorTransition.GotoMove, msg);
        // The target is dropped after the transition so it is not carried into the next state.
        m_target = null;
    }

    //------------------
    protected virtual void HandleAction(BaseGameMsg msg)
    {
        DoTransition(ActorTransition.GotoAction, msg);
        m_target = null;
    }

    //------------------
    protected virtual void HandleArrive(BaseGameMsg msg)
    {
        // Only a new target is registered, with weight 1; a repeated Arrive for the same target is
        // ignored. The target must be a BaseCharInfo for the cast.
        if(msg.m_target != null && m_target != msg.m_target)
        {
            m_target = msg.m_target;
            BaseCombatAgent combatAgent = ((BaseCharInfo)m_target).m_combatAgent;
            CombatData combatData = new CombatData(combatAgent, 1);
            // UpdateCombat runs at once, so an attack can start on the arrival tick instead of
            // waiting for the next Action.
            m_combatAgent.CheckInsertTarget(combatData);

            // 執行一次
            UpdateCombat();
        }
    }

    //------------------
    protected virtual void HandleOnDamage(BaseGameMsg msg)
    {
        // The hit animation runs only when the controller allows it and no barrier is in use. It
        // comes before any early return, so it also plays for damage with no attacker.
        if (m_combatAgent.m_CharInfo.actorCtrler.aniStateController.CanPlayDamageAni())
        {
            if (!m_ownerAgent.ownerChar.m_combatAgent.barrierUse)
            {
                m_combatAgent.m_CharInfo.actorCtrler.aniStateController.RunAni(CHAR_ANI_INDEX.H1);
            }
        }
        
        // Damage with no attacker, or from one that cannot attack this identity, only moves the
        // actor to SufferCombat.
        if (msg.m_target == null)
        {
            DoTransition(ActorTransition.GotoSufferCombat, msg);
            return;
        }

        BaseCharInfo attacker = msg.m_target.GetComponent<BaseCharInfo>();

        if (!attacker.CanAttackable(m_ownerAgent.ownerChar.charIdentity))
        {
            DoTransition(ActorTransition.GotoSufferCombat, msg);
            return;
        }

        // CombatData is built from m_target. When a target is already held, that target is
        // inserted with the damage amount, not the attacker.
        if (m_target == null && msg.m_target)
        {
            m_target = msg.m_target;
        }

        BaseCombatAgent tar_aggent = m_target.GetComponent<BaseCombatAgent>();
        CombatData combatData = new CombatData(tar_aggent, msg.m_Amount);
        m_combatAgent.CheckInsertTarget(combatData);
    }

    //------------------
    protected virtual void HandleOnDie(BaseGameMsg msg)
    {
        // Unlike the other handlers this uses SetTransition, and the message is not passed on.
        m_ownerAgent.SetTransition(ActorTransition.GotoDead);
    }

    //------------------
    protected virtual void HandleOnTargetLost(BaseGameMsg msg)
    {
        DoTransition(ActorTransition.GotoIdle, msg);
    }

    //---------------
    public override void DoBeforeLeaving(ActorTransition trans)
    {
        m_target = null;
    }

    //同步資訊、運算
    public override void Proc()
    {
        // Runs before Action. It drops the target as soon as the combat agent's current target is
        // dead.
        if (m_combatAgent.targetCount != 0 && m_combatAgent.target != null && !m_combatAgent.target.m_CharInfo.alive)
        {
            ProcTargetLost();
        }
    }

    //------------------
    public override void Action()
    {
        // Each tick checks for a missing or dead target, turns to face the target, and calls
        // AniUpdate only when UpdateCombat reports the combat is still going.
        if (m_target == null)
        {
            ProcTargetLost();

            return;
        }

        if (m_ownerAgent.ownerChar.m_combatAgent.target != null &&
            !m_ownerAgent.ownerChar.m_combatAgent.target.m_CharInfo.alive)
        {
            //死亡
            ProcTargetLost();

            return;
        }

        m_ownerAgent.ownerChar.Look(m_target.transform.position);
        if (!UpdateCombat())
        {
            AniUpdate();
        }
    }

    protected void RotateToTarget()
    {
        m_combatAgent.RotateToTarget();
    }

    protected virtual void AniUpdate()
    {
        if(autoRotate)
        {
            RotateToTarget();
        }
    }

    // if return true, means the combat is end ( do next action maybe)
    // if return false, means we need ani update
    protected bool UpdateCombat()
    {
        // The checks run in order, and each early exit records its reason in m_actionType. Every
        // early exit returns false except RetargetFailed, which returns true. The attack timer
        // advances only when UpdateNextState is reached, so blocked passes do not restart the
        // wait.
        if (SystemManager.Instance.scenemaRunning)
        {
            m_actionType = combatActionType.SceneMaRun;
            return false;
        }

        BaseCombatAgent combatAgent = m_ownerAgent.ownerChar.m_combatAgent;
        // Target out of range while the move animation is allowed: the combat agent re-checks
        // range and the pass counts as chasing.
        if (combatAgent.target != null &&
            m_ownerAgent.ownerChar.actorCtrler.aniStateController.CanPlayMoveAni() &&
            !m_ownerAgent.ownerChar.IsinTargetRange(combatAgent.target.m_CharInfo))
        {
            combatAgent.CheckTargetRange();
            m_actionType = combatActionType.ChaseTarget;
            return false;
        }

        if (m_ownerAgent.ownerChar.actorCtrler.aniStateController.IsHolding())
        {
            m_actionType = combatActionType.Holding;
            return false;
        }

        // For example, with attackSpeed 1.0, a last update at 10.0 and now 10.4, delta is 0.4 and
        // the pass waits with 0.6 remaining. At 11.0, delta is not below 1.0, so the pass
        // continues.
        float curTime = Time.time;
        float delta = curTime - m_lastCombatUpdateTime;
        m_nextRemainTime = m_ownerAgent.ownerChar.parameter.attackSpeed - delta;

        if (delta < m_ownerAgent.ownerChar.parameter.attackSpeed)
        {
            m_actionType = combatActionType.WaitAttackSpeed;
            return false;
        }

        if (m_ownerAgent.ownerChar.m_combatAgent.targetCount == 0)
        {
            ProcTargetLost();
            m_actionType = combatActionType.NoTargetLost;
            return false;
        }

        BaseCombatAgent tar_agent = m_ownerAgent.ownerChar.m_combatAgent.target;

        // A target that is no longer attackable is deleted. If m_target differs, it is tried as
        // the replacement; if it cannot be attacked either, the target is dropped and the pass
        // ends.
        if (tar_agent != null &&
            !tar_agent.m_CharInfo.CanAttackable(m_ownerAgent.ownerChar.charIdentity))
        {
            BaseCombatAgent curChoose = combatAgent.target;
            combatAgent.DeleteTarget(combatAgent.target);

            if (m_target != null && m_target != curChoose.gameObject)
            {
                BaseCombatAgent tryAgent = m_target.GetComponent<BaseCombatAgent>();
                if(m_ownerAgent.ownerChar.CanAttackable(tryAgent.m_CharInfo.charIdentity))
                {
                    CombatData newData = new CombatData(tryAgent, 1);
                    combatAgent.CheckInsertTarget(newData);
                    combatAgent.CheckTargetRange();
                }
                else
                {
                    ProcTargetLost();
                    m_actionType = combatActionType.RetargetFailed;
                    return true;
                }
            }

            // After retargeting, the combat agent's current target is checked again. A pass ends
            // here while that target is still not an enemy.
            if (!m_ownerAgent.ownerChar.m_combatAgent.target.m_CharInfo.CanAttackable(m_ownerAgent.ownerChar.charIdentity))
            {
                m_actionType = combatActionType.TargetNotEnemy;
                return false;
            }
        }
       
        // No attack happens while there is no scene, or in a mission scene whose mission has
        // ended.
        if (SystemManager.Instance.sceneMain == null)
        {
            m_actionType = combatActionType.SceneMainNull;
            return false;
        }

        if (SystemManager.Instance.sceneMain.sceneid == SCENE_ID.Mission)
        {
            if (SystemManager.Instance.missionSceneMain.IsMissionEnd())
            {
                m_actionType = combatActionType.IsMissionEnd;
                return false;
            }
        }

        // An attack or skill animation blocks the pass only while its handler is still playing.
        AnimationStateController aniCtrl = m_ownerAgent.ownerChar.actorCtrler.aniStateController;
        if (aniCtrl.IsAttacking() || aniCtrl.IsSkillAniRunning())
        {
            if (aniCtrl.aniHandler.isPlaying)
            {
                m_actionType = combatActionType.Attacking_or_SkillRun;
                return false;
            }
        }

        // The timestamp is set after UpdateNextState whatever it returns.
        bool res = UpdateNextState();

        // This statement is from the second attack
        m_lastCombatUpdateTime = curTime;

        return res;
    }

    // if return true, means the combat is end
    // if return false, means the combat is still go on
    protected virtual bool UpdateNextState()
    {
        // determine the action
        m_actionType = combatActionType.NoCombat;

        // target is lost before update combat
        if (m_ownerAgent.ownerChar.m_combatAgent.target == null)
        {
            m_actionType = combatActionType.NoCombat;
        }
        else if (m_ownerAgent.ownerChar.IsinTargetRange(m_ownerAgent.ownerChar.m_combatAgent.target.m_CharInfo))
        {
            //遠程怪物,跟近戰怪的攻擊範圍不一樣
            m_actionType = DecideStateInsideRange();
        }
        else
        {
            m_actionType = DecideStateOutsideRange();
        }

        // The virtual Decide methods pick Attack in range and TargetOutofRange otherwise, and
        // subclasses can override them. A null target leaves NoCombat, which DoNextCombatAction
        // reports as ended by returning true.
        return DoNextCombatAction();
    }

    protected virtual combatActionType DecideStateInsideRange()
    {
        return combatActionType.Attack;
    }

    protected virtual combatActionType DecideStateOutsideRange()
    {
        return combatActionType.TargetOutofRange;
    }

    protected virtual bool DoNextCombatAction()
    {
        // Returns true for every action except TargetOutofRange, which returns the result of
        // SendActionStateMessage. Attack clears the skill queue and sets attackFlag.
        switch (m_actionType)
        {
            case combatActionType.NoCombat:
                {
                    break;
                }
            case combatActionType.Attack:
                {
                    m_combatAgent.ClearSkillQue();
                    m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true; //记一次攻击次数
                    break;
                }
            case combatActionType.TargetOutofRange:   // 目标距离较远 需要靠近目标
                {
                    return m_combatAgent.SendActionStateMessage();
                }
            case combatActionType.Escape:      // 任意逃走
                {
                    break;
                }
            default:
                {
                    DebugUtil.Log("CombatState:DoNextCombatAction undefined action", false);
                    break;
                }
        }

        return true;
    }

    //跳過攻擊延遲時間，讓外面的proj馬上擊中怪物
    public void Skip2NextAttack(float skipTime)
    {
        // Moving the last update time back shortens the wait. For example, with attackSpeed 1.0, a
        // last update at 10.0 and skipTime 0.7, the time becomes 9.3, so an attack is allowed at
        // 10.3.
        m_lastCombatUpdateTime -= skipTime;
    }

    //------------------
    protected override void ProcTargetLost()
    {
        // Resetting to zero keeps the old timer from holding back the first attack on the next
        // target.
        m_lastCombatUpdateTime = 0;
        base.ProcTargetLost();
    }
}
