/*
 * A reactor whose active skill manager is created on first access as an NpcActiveSkillManager.
 */
using UnityEngine;

public class NpcReactor : BaseReactor {

	public override ActiveSkillManager		activeSkilManager
	{ 	
		get 	
		{
			if (m_activeSkilManager == null)
			{
				m_activeSkilManager = new NpcActiveSkillManager();
			}
			
			return m_activeSkilManager;	
		}
	}
}
