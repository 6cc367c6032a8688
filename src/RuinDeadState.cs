/*
 * Death state for ruin actors. Once the death animation reports dead, it swaps the owner's object
 * sets one time and records the death time. Each later Action checks for disappearance.
 */
using UnityEngine;

public class RuinDeadState : DeadState
{
	public RuinDeadState( ActorFSMAgent ownerAgent )
		: base( ownerAgent )
	{
	}

	////////////////////////////////////////////////////////////////////
	//
	private bool m_deadCall = false;
	public override void Action()
	{
		if(m_deadCall == false)
		{
			if( m_ownerAgent.ownerChar.actorCtrler.aniStateController.IsDead() )
			{
				// The owner must be a RuinActorFSMAgent for this cast to succeed.
				RuinActorFSMAgent rui = (RuinActorFSMAgent)m_ownerAgent;
				GameObject [] inVisibleObjs = rui.deadTimeInvisibleObjs;
				foreach( GameObject o in inVisibleObjs )
				{
					o.SetActive( false );
				}
				GameObject [] visibleObjs = rui.deadTimeVisibleObjs;
				foreach( GameObject h in visibleObjs )
				{
					h.SetActive( true );
				}

				// Unscaled real time since startup, unaffected by Time.timeScale.
				m_deadTime = Time.realtimeSinceStartup;
				m_deadCall = true;
			}
		}
		else
			CheckDisappear();	
	}
}
