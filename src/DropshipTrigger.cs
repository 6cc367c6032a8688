/*
 * Touch trigger that starts the linked enemy dropship with a configurable percent chance and then
 * destroys itself, whether or not the roll succeeded.
 */
using System;
using UnityEngine;

public class DropshipTrigger : BaseContectTrigger
{
	[SerializeField]
	private EnemyDropship m_dropShip;

	[SerializeField]
	private int m_triggerPercent = 100;

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.DropShip;
		base.Initialize();
	}

	public override void FireTrigger()
	{
		base.FireTrigger();

		// The integer Range excludes its upper bound, so the roll is 0 to 99. A percent of 100
		// always succeeds, 30 succeeds for rolls 0 to 29, and 0 never succeeds.
		int randValue = UnityEngine.Random.Range(0, 100);

		if (randValue < m_triggerPercent)
		{
			m_dropShip.StartMove();
		}

		collider.isTrigger = false;
		Destroy(gameObject);
	}
}
