/*
 * Sends a set of attacker NPCs after the NPC on this object and reports the outcome to a rescue
 * rule. At most once per 0.0667 s of real time it gives one attack order, once insideJudgement is
 * true, and then counts attackers that have died. When all attackers die the rescue count goes up.
 * When the suffering NPC dies, rescue is disabled and so is this component.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/AI/Self Attacker")]
public class SelfAttacker : MonoBehaviour
{
	[SerializeField]
	NpcCombatAgent[] m_AttackerNpcs;
	int	m_deadCount = 0;
	[SerializeField]
	Collect_Rescue_Rule m_Rescuerule;

	float	m_LastUpdate;
	float	m_updateInterval = 0.0667f;	//15 frame
	
	[SerializeField]
	SufferingNpcInfo m_sufferingInfo;
	bool	m_needAttackOrder = true;
	
	void Start () 
	{
		// Replaces any value set in the inspector with the component on this object.
		m_sufferingInfo	= gameObject.GetComponent<SufferingNpcInfo>();

		for(int i = 0; i < m_AttackerNpcs.Length; ++i)
		{
			if(m_AttackerNpcs[i] == null)
			{
				DebugUtil.Error( name + " has m_AttackerNpcs is null at " + i);
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(m_sufferingInfo == null)
			return;
		if(m_sufferingInfo.parameter == null)
		{
			return;
		}
		if(!m_sufferingInfo.ready)
			return;
		if(m_sufferingInfo.alive == false)
		{
			DisableSelf();
			return;
		}
		float curTime = Time.realtimeSinceStartup;
		float diff = curTime - m_LastUpdate;
		if(diff < m_updateInterval)
		{
			return;
		}
		m_LastUpdate = curTime;
		
		UpdateAttackOrder();
		UpdateDeadCount();	
	}

	void	UpdateAttackOrder()
	{
		if(m_needAttackOrder == false)
			return;
		
		m_sufferingInfo.CheckInsideJudgement();

		if(m_sufferingInfo.insideJudgement == false)
			return;
		// Attackers that are missing, dead, without an FSM agent or already targeting the
		// suffering NPC are skipped.
		for(int i = 0; i < m_AttackerNpcs.Length; ++i)
		{
			if(m_AttackerNpcs[i] == null)
				continue;
			if(m_AttackerNpcs[i].m_CharInfo == null)
				continue;
			if(m_AttackerNpcs[i].m_CharInfo.alive == false)
				continue;
			if(m_AttackerNpcs[i].m_CharInfo.fsmAgent == null)
				continue;
			if( m_AttackerNpcs[i].ExistTarget(m_sufferingInfo.m_combatAgent) )
			{
				continue;
			}
			CombatData combatinfo = new CombatData(m_sufferingInfo.m_combatAgent, 1);
			m_AttackerNpcs[i].CheckInsertTarget(combatinfo);
			m_AttackerNpcs[i].CheckTargetRange();
			m_AttackerNpcs[i].SendActionStateMessage();
		}
		// Cleared after one pass, so the order is given only once.
		m_needAttackOrder = false;
	}
	void UpdateDeadCount()
	{
		for(int i = 0; i < m_AttackerNpcs.Length; ++i)
		{
			if(m_AttackerNpcs[i] == null)
				continue;
			if(m_AttackerNpcs[i].m_CharInfo == null)
				continue;
			if(m_AttackerNpcs[i].m_CharInfo.alive == false)
			{
				++m_deadCount;
				if(m_deadCount >= m_AttackerNpcs.Length)
				{
					OnCondition();
				}
				// Clearing the slot keeps the same dead attacker from being counted again on later
				// updates.
				m_AttackerNpcs[i] = null;
			}
		}
		
	}
	void OnCondition()
	{
		m_Rescuerule.IncRescueCount();
	}
	void DisableSelf()
	{
		m_Rescuerule.IncDisableRescue();
		enabled = false;
	}
}
