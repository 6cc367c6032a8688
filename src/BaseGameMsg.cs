/*
 * A message for a state's queue: a fixed type plus mutable target, position, count and damage
 * details.
 */
using UnityEngine;

public class BaseGameMsg 
{
	GameMsgType m_type;
	public RunTimeLoadable m_target;
	public Vector3 m_movePos = Vector3.zero;
	public int m_Amount;

	public bool m_playDamageAni = true;
	public ActorStateID m_recentStateID;

	public BaseGameMsg(GameMsgType type)
	{
		m_type = type;
	}

	public GameMsgType type { get { return m_type; } }
}
