/*
 * Forwards each pause change, with the state saved before pausing, to the door mission rule.
 */
using UnityEngine;

public class DoorMissionSceneMain : MissionSceneMain
{
	public override bool pause 
	{
		get
		{
			return base.pause;
		}
		set
		{
			base.pause = value;
			
			Defeat_Door_Rule rule = (Defeat_Door_Rule)m_RuleMgr.rule;
			rule.DoMissionPause(stateBeforePause);
		}
	}
}
