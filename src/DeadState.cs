/*----------------------------------------------------------------
 // 模块名：DeadState
 // 模块描述：DeadState
//----------------------------------------------------------------*/
using UnityEngine;

/// <summary>
/// Terminal state. Entering calls DoDie and records the time. Each Action checks whether the
/// disappear delay has elapsed, then removes the character from npcMgr and destroys it, unless the
/// callback refuses or the character is the player. Only Revival leaves the state.
/// </summary>
public class DeadState : CharFSMState
{
    /// <summary>
    /// 死亡時間（根據當時時間而來，非配置值）
    /// </summary>
    protected float m_deadTime;

    //------------------
    public DeadState(ActorFSMAgent ownerAgent)
        : base(ownerAgent)
    {
        stateID = ActorStateID.Dead;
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

        switch (msg.type)
        {
            case GameMsgType.Revival:
                {
                    DoTransition(ActorTransition.Revival, null);
                    break;
                }
        }
    }

    //------------------
    public override void DoBeforeEntering(ActorTransition trans)
    {
        m_ownerAgent.ownerChar.DoDie();
        // realtimeSinceStartup is not affected by Time.timeScale, so the disappear delay keeps
        // counting while the game is paused.
        m_deadTime = Time.realtimeSinceStartup;
    }

    //------------------
    public override void Proc()
    {

    }

    //------------------
    public override void Action()
    {
        CheckDisappear();
    }

    //------------------
    protected void CheckDisappear()
    {
        if (!CheckTimeCondition())
        {
            return;
        }

        // The character is removed from npcMgr before the callback check, and that removal repeats
        // on every later tick while the callback refuses. sceneMain must be a CharacterSceneMain
        // for the cast.
        if(SystemManager.Instance.sceneMain == null)
        {
            return;
        }

        ( (CharacterSceneMain)SystemManager.Instance.sceneMain).npcMgr.Remove(m_ownerAgent.ownerChar);

        // 满足进一步的外部条件才再允许执行下一步的操作
        if (m_ownerAgent.disappearCB != null && !m_ownerAgent.disappearCB(m_ownerAgent.ownerChar))
        {
            return;
        }

        DoDestroy();
    }

    //------------------
    protected bool CheckTimeCondition()
    {
        // A negative delay means the body never disappears. With delay 3 and death at 100, the
        // check is false at 102.9 and true at 103.
        if (m_ownerAgent.m_disappearTimeAfterDeath < 0)
        {
            return false;
        }

        float timeDuration = Time.realtimeSinceStartup - m_deadTime;
        if (timeDuration < m_ownerAgent.m_disappearTimeAfterDeath)
        {
            return false;
        }

        return true;
    }

    //------------------
    protected virtual void DoDestroy()
    {
        BaseCharInfo owner = m_ownerAgent.ownerChar;

        // Player characters are never destroyed here.
        if (owner.IsPlayer())
        {
            return;
        }

        owner.DestroySelf();
    }
}
