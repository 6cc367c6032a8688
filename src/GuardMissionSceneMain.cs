/*
 * Forwards each pause change, with the state saved before pausing, to the guard mission rule; also
 * exposes the m_mobGenTrans transforms.
 */
using UnityEngine;

public class GuardMissionSceneMain : MissionSceneMain
{
	public Transform[] m_mobGenTrans;
	
	public override bool pause 
	{
		get
		{
			return base.pause;
		}
		set
		{
			base.pause = value;
			
			Protection_Guard_Rule rule = (Protection_Guard_Rule)m_RuleMgr.rule;
			rule.DoMissionPause(stateBeforePause);
		}
	}
}
