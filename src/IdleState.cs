/*----------------------------------------------------------------
// 模块名：IdleState
// 模块描述：IdleState
//----------------------------------------------------------------*/

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Waits for messages, and each tick looks for combat. A pending combat target, or one found by
/// auto-attack in a mission scene, turns into an Action transition.
/// </summary>
public class IdleState : CharFSMState
{
    
    private NpcManager m_npcMgr = null;

    /// <summary>
    /// Seeded with the owner's own GameObject; subclasses can read it.
    /// </summary>
    protected HashSet<GameObject> m_exceptionList = new HashSet<GameObject>();
    //------------------
	public IdleState(ActorFSMAgent ownerAgent)
		: base(ownerAgent)
	{
        stateID = ActorStateID.Idle;
        m_exceptionList.Add(m_ownerAgent.gameObject);
	}


    /// <summary>
    /// Cached lazily from sceneMain. It stays null while there is no scene and is retried on the
    /// next access. sceneMain must be a CharacterSceneMain for the cast.
    /// </summary>
    protected NpcManager npcMgr
    {
        get
        {

            if (m_npcMgr == null)
            {
                CharacterSceneMain main = (CharacterSceneMain)SystemManager.Instance.sceneMain;
                if (main != null && main != null)
                {
                    m_npcMgr = main.npcMgr;
                }
            }

            return m_npcMgr;
        }
    }

    //------------------
    public override void HandleMsg()
	{
		if (QueCount == 0)
		{
			return;
		}

		BaseGameMsg msg = Pop();
        if (msg == null)
        {
            return;
        }
		// Arrive, TargetLost and Idle are consumed with no effect.
		switch (msg.type)
		{
            case GameMsgType.Move:         // goto MoveState
                {
                    DoTransition(ActorTransition.GotoMove,msg);
                    break;
                }
            case GameMsgType.Arrive:
                {
                    break;
                }
            case GameMsgType.Action:       // goto ActionState
                {
                    HandleAction(msg);
                    break;
                }
            case GameMsgType.Damage:         // goto SuffercombatState
                {
                    HandleOnDamage(msg);
                    break;
                }
            case GameMsgType.Die:         //goto DeadState
                {
                    m_ownerAgent.SetTransition(ActorTransition.GotoDead);
                    break;
                }
            case GameMsgType.TargetLost:    //回到Idle状态 
                {
                    break;
                }
            case GameMsgType.Idle: 
                {
                    // gohome ,这里不用特意处理 
                    // 由最终的ai.gohome 引起下面的 state.move或 scripteexecute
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
    protected virtual void HandleAction(BaseGameMsg msg)
    {
        DoTransition(ActorTransition.GotoAction, msg);
    }

    //---------------
    public override void DoBeforeEntering(ActorTransition trans)
    {
        // Entering idle stops the path only when a queued skill exists and is not a moving skill.
        // With no queued skill, the path keeps running.
        IPathAgent pathAgent = m_ownerAgent.ownerChar.pathAgent;
        if (pathAgent)
        {

            BaseSkill curSkill = m_ownerAgent.ownerChar.m_combatAgent.PeekSkillQue();
            if (curSkill && !curSkill.isMoving)
            {
                pathAgent.StopPath();
            }
        }

    }

    //------------------
    protected virtual void HandleOnDamage(BaseGameMsg msg)
    {
        // Damage is ignored when there is no attacker, or once the mission success state is no
        // longer none. sceneMain must carry a MissionRuleManager.
        if (msg.m_target == null)
        {
            return;
        }

        MissionRuleManager rule = SystemManager.Instance.sceneMain.GetComponent<MissionRuleManager>();
        if (rule.missionSuccess != MissionRuleManager.MissionSuccessState.none)
            return;

        BaseCharInfo target = (BaseCharInfo)msg.m_target;
        if (target != null && target.CanAttackable(m_ownerAgent.ownerChar.charIdentity))
        {
            DoTransition(ActorTransition.GotoCombat, msg);
        }
    }

    //------------------
    public override void Proc()
    {

    }

    //------------------
    public override void Action()
    {
        // 因为抓虫功能需要切换caracterScene., 在这之前有update更新, 这里检查是因为直接使用runactor会有空指针 
        if (!m_ownerAgent.ownerChar || !m_ownerAgent.ownerChar.actorCtrler)
        {
            return;
        }

        // Runs before the combat checks as a per-tick hook for subclasses.
        UpdateAni();
		
        // No automatic combat happens while a trigger is active.
        if (SystemManager.Instance.activeTrigger == null)
        {
            BaseCombatAgent combatAgent = m_ownerAgent.ownerChar.m_combatAgent;
            // Combat 
            if (combatAgent.targetCount != 0)
            {
                // Existing targets take priority. The method returns even when the move animation
                // is blocked, so auto-search never runs while targets remain.
                if ((m_ownerAgent.ownerChar.actorCtrler.aniStateController.CanPlayMoveAni()))
                {
                    //战斗,逃跑时   抓虫状态下不能进入战斗
                    BaseGameMsg combatMsg = new BaseGameMsg( GameMsgType.Action);
                    combatMsg.m_target = combatAgent.target.m_CharInfo;
                    DoTransition(ActorTransition.GotoAction,combatMsg); 
                }

                return;
            }
            else if (checkAutoAttack())    // 自动寻找目标
            { 
                RunTimeLoadable target = FindTarget();

                if (target)
                {
                    BaseGameMsg combatMsg = new BaseGameMsg(GameMsgType.Action);
                    combatMsg.m_target = target;
                    DoTransition(ActorTransition.GotoAction, combatMsg);
                }
            }
        }
    }

    protected virtual void UpdateAni()
    {
    }

    /// <summary>
    /// All four conditions must hold: no scenema running, autoAttack enabled, a scene present, and
    /// that scene a Mission.
    /// </summary>
    protected virtual bool checkAutoAttack()
    {
        if (SystemManager.Instance.scenemaRunning)
        {
            return false;
        }

        if (!m_ownerAgent.autoAttack)
        {
            return false;
        }

        if (!SystemManager.Instance.sceneMain)
        {
            return false;
        }

        if (SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The base returns null, so auto-attack never transitions unless a subclass overrides this.
    /// </summary>
    protected virtual RunTimeLoadable FindTarget()
    {
        return null;
    }
}
