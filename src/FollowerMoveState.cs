/*
 * Move state for followers that speeds up the path agent the further the character is from its
 * move position. It restores normal speed on arrival or once within the judge distance.
 */
using UnityEngine;

/// <summary>
/// FriendのMove状態
/// </summary>
public class FollowerMoveState : MoveState
{
	/// <summary>
	/// 移動状態中、一定 distance 離れるとヤベーと移動する
	/// </summary>
	/// <param name="ownerAgent">Owner agent.</param>
	public FollowerMoveState( ActorFSMAgent ownerAgent ) : base( ownerAgent )
	{
	}
	
	protected override void HandleArrive(BaseGameMsg msg)
	{
		//移動速度もとに戻す
		base.HandleArrive( msg );
		m_ownerAgent.ownerChar.pathAgent.speedFactor = 1.0f;
	}
	
	public override void Proc()
	{
		float distance = Vector3.Distance( m_ownerAgent.transform.position, m_movePos );
		
		if( distance > CharFSMState.m_speedUpJudgeDistance )
		{
			IPathAgent pathAgent = m_ownerAgent.ownerChar.pathAgent;
			// Speed rises by 0.2 for each whole unit beyond the judge distance; e.g. with a judge
			// distance of 5, a distance of 8.7 truncates 3.7 to 3 and gives 1.6.
			float speedFactor = 1.0f + ( (int)( distance - CharFSMState.m_speedUpJudgeDistance ) ) * 0.2f;
			
			if ( pathAgent.speedFactor != speedFactor )
			{
				//動いている間にターゲットキャラが変わっていた場合、ターゲットを消す。
				if ( m_ownerAgent.ownerChar.m_combatAgent.target != ((FollowerFSMAgent)m_ownerAgent).master.m_combatAgent )
				{
					m_ownerAgent.ownerChar.m_combatAgent.ClearTarget();
				}
				m_ownerAgent.ownerChar.pathAgent.speedFactor = speedFactor;
			}
		}
		else
		{
			m_ownerAgent.ownerChar.pathAgent.speedFactor = 1.0f;
		}
	}
}
