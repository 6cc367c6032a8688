/*
 * Sets up an NPC whose collision uses a serialized box collider, with its navigation platform
 * renderer hidden and no game effects received.
 */
using UnityEngine;

public class NoneCharCtrlerNpcInfo : NpcInfo
{
	[SerializeField]
	private Collider m_boxCollider;
	[SerializeField]
	private Renderer m_navPlatform;

	protected override void CreateActorCollider()
	{
		m_actorCollider = new NoneCharCtrlerActorCollider();
		m_actorCollider.Init(this);
		((NoneCharCtrlerActorCollider)m_actorCollider).boxCollider = m_boxCollider;

		m_navPlatform.renderer.enabled = false;

		// Enables the nav layer for SHIELD only; the loop turns off every job from SWORD up to,
		// but not including, END.
		SystemManager.Instance.navAgentMgr.ConditionJobLayerOnOff(PC_JOB.SHIELD, true);
		for (PC_JOB job = PC_JOB.SWORD; job < PC_JOB.END; ++job)
		{
			SystemManager.Instance.navAgentMgr.ConditionJobLayerOnOff(job, false);
		}
	}

	protected override void CreateGameEffectReceiver()
	{
		m_geReceiver = new NoEffectReceiver();
	}
}
