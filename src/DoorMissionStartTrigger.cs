/*
 * Extends the mission start trigger by also switching off, through the nav agent manager, the
 * condition layer of every job from GLADIATOR up to but not including SOULBINDER.
 */
using UnityEngine;

public class DoorMissionStartTrigger : MissionStartTrigger
{
	public override void FireTrigger()
	{
		base.FireTrigger();

		for(PC_JOB job = PC_JOB.GLADIATOR; job < PC_JOB.SOULBINDER; job++)
			SystemManager.Instance.navAgentMgr.ConditionJobLayerOnOff(job, false);
	}
}
