/*
 * Holds a combat target together with its agro value, both set by the constructor.
 */
using UnityEngine;

public class CombatData
{
	public	BaseCombatAgent	m_target;
	public	int				m_agro		= 1;
	
	public CombatData (BaseCombatAgent target, int agro)
	{
		m_target = target;
		m_agro = agro;
	}
}
