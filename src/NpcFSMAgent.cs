/*
 * Holds two inspector-tunable percentages that NpcCombatState compares with a roll of 0 to 99. A
 * value of 0 never allows skills, and 100 always allows them, inside and outside attack range
 * respectively.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////
//
[Serializable]
public class NpcFSMAgent : ActorFSMAgent
{
	[SerializeField]
	protected int 	m_insideSkillPercent = 30;
	[SerializeField]
	protected int 	m_outsideSkillPercent = 50;

	////////////////////////////////////////////////////////////////////
	//
	public int insideSkillPercent
	{
		get { return m_insideSkillPercent;}
		set { m_insideSkillPercent = value;}
	}
	public int outsideSkillPercent
	{
		get { return m_outsideSkillPercent; }
		set { m_outsideSkillPercent = value;}
	}
}
