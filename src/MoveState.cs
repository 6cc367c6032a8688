/*----------------------------------------------------------------
// 模块名：MoveState
// 模块描述：MoveState
//----------------------------------------------------------------*/
using UnityEngine;

/// <summary>
/// Forwards Move messages to the character's path agent. The Arrive that BasePathAgent.StopPoint
/// pushes on arrival sends the actor to idle.
/// </summary>
public class MoveState : CharFSMState
{
    protected Vector3 m_movePos = Vector3.zero;

    //------------------
	public MoveState(ActorFSMAgent ownerAgent)
		: base(ownerAgent)
	{
        stateID = ActorStateID.Move;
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
            case GameMsgType.Move:          // goto move by new pos
                {
                    // Each new Move re-targets the path agent with a stop distance of 0.
                    // MoveToPoint ignores a repeat for the same x and z while it is running.
                    m_movePos = msg.m_movePos;
                    IPathAgent pathAgent = m_ownerAgent.ownerChar.pathAgent;
                    pathAgent.MoveToPoint(m_movePos, 0,true);
                    break;
                }
            case GameMsgType.Arrive:        // goto Idle
                {
                    HandleArrive(msg);
                    break;
                }
            case GameMsgType.Action:       // goto ActionState
                {
                    DoTransition(ActorTransition.GotoAction, msg);
                    break;
                }
            // Damage has no effect in the base move state; subclasses can override HandleOnDamage.
            case GameMsgType.Damage:
                {
                    HandleOnDamage(msg);
                    break;
                }
            case GameMsgType.Die:           // goto DeadState
                {
                    m_ownerAgent.SetTransition(ActorTransition.GotoDead);
                    break;
                }
            case GameMsgType.TargetLost:    //回到Idle状态 
                {
                    DoTransition(ActorTransition.GotoIdle, msg);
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
    protected virtual void HandleArrive(BaseGameMsg msg)
    {
        // Uses SetTransition, so the arrival message is not passed to the next state.
        m_ownerAgent.SetTransition(ActorTransition.ArriveToIdle);
    }

    //------------------
    protected virtual void HandleOnDamage(BaseGameMsg msg)
    {

    }

    //------------------
    public override void Proc()
    {

    }

    //------------------
    public override void Action()
    {

    }
}
