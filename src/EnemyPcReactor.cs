/*
 * A reactor that creates an EnemyPcItemSystem and an EnemyPcSkillManager in place of the base
 * manager types.
 */
using UnityEngine;

public class EnemyPcReactor : BaseReactor
{	
	public override ItemSystem itemSystem
	{
		get 
		{ 
			if (m_itemSystem == null)
			{
				m_itemSystem = new EnemyPcItemSystem();
				m_itemSystem.m_ownerChar = m_ownerChar;
			}
			return m_itemSystem;	
		}
	}
	
	public override void Initialize(BaseCharInfo ownerChar)
	{
		// Active skills are initialized with the owner before the base Initialize stores the owner
		// and requests dialog strings.
		activeSkilManager.Initialize (ownerChar);
		
		base.Initialize(ownerChar);
	}	

	public override ActiveSkillManager		activeSkilManager
	{ 	
		get 	
		{ 
			if (m_activeSkilManager == null)
			{
				m_activeSkilManager = new EnemyPcSkillManager();
			}
			return m_activeSkilManager;	
		}
	}
}
