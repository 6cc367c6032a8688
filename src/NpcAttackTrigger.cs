/*
 * Holds a set of combat NPCs and, when touched, makes every one still alive detect a target chosen
 * by the mission rule manager, then destroys itself. Each frame it prunes dead agents from its
 * action list.
 */
using UnityEngine;
using System.Collections.Generic;

public class NpcAttackTrigger : ObserverTirgger
{
	[SerializeField]
	private NpcCombatAgent[] m_PreCreateNpcs;

	protected List<NpcCombatAgent> m_ActionList = new List<NpcCombatAgent>();
	private List<NpcCombatAgent> m_RemoveList = new List<NpcCombatAgent>();

	public override void Initialize()
	{
		foreach (NpcCombatAgent agent in m_PreCreateNpcs)
		{
			// Copies the serialized NPCs into the working list that PushAttackList can later grow.
			m_ActionList.Add(agent);
		}

		renderer.enabled = false;
	}

	private void Update()
	{
		ChekActionList();
	}

	/// <summary>
	/// Overrides the base Enter, so FireTrigger is not called on touch.
	/// </summary>
	protected override void Enter(Collider other)
	{
		AttackPcAll();
		Destroy(gameObject);
	}

	protected virtual void AttackPcAll()
	{
		MissionRuleManager cMgr = SystemManager.Instance.sceneMain.GetComponent<MissionRuleManager>();

		foreach (NpcCombatAgent agent in m_ActionList)
		{
			if (agent == null)
			{
				continue;
			}

			if (!agent.m_CharInfo.alive)
			{
				continue;
			}

			// The target comes from MissionRuleManager.GetRuleTarget for this agent with 300f as
			// its second argument.
			agent.OnDetect(cMgr.GetRuleTarget(agent, 300f));
		}
	}

	public void ChangeLink(GameObject origin, GameObject change)
	{

		NpcCombatAgent orgAgent = origin.GetComponent<NpcCombatAgent>();
		NpcCombatAgent newAgent = change.GetComponent<NpcCombatAgent>();

		for (int i = 0; i < m_PreCreateNpcs.Length; i++)
		{
			// Swaps references only inside m_PreCreateNpcs.
			if (orgAgent == m_PreCreateNpcs[i])
			{
				m_PreCreateNpcs[i] = newAgent;
			}
		}
	}



	private void ChekActionList()
	{
		// Agents without character info or parameters are skipped rather than removed.
		foreach (NpcCombatAgent agent in m_ActionList)
		{
			if (agent == null)
				continue;

			if (agent.m_CharInfo == null)
				continue;

			if (agent.m_CharInfo.parameter == null)
				continue;

			if (!agent.m_CharInfo.alive)
			{
				m_RemoveList.Add(agent);
			}
		}

		// Removal happens in a second pass because removing from m_ActionList while enumerating it
		// would throw.
		foreach (NpcCombatAgent agent in m_RemoveList)
		{
			m_ActionList.Remove(agent);
		}

		m_RemoveList.Clear();
	}
}
