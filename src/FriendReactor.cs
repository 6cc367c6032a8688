/*
 * A reactor that creates a FriendItemSystem and a NonControlledCharSkillManager. Initialize sets
 * up active skills with the owner and resets passive skills before the base stores the owner and
 * requests dialog.
 */
using UnityEngine;

public class FriendReactor : BaseReactor
{
	public override ItemSystem itemSystem
	{
		get 
		{ 
			if (m_itemSystem == null)
			{
				m_itemSystem = new FriendItemSystem();
				m_itemSystem.m_ownerChar = m_ownerChar;
			}
			return m_itemSystem;	
		}
	}

	public override void Initialize(BaseCharInfo ownerChar)
	{
		activeSkilManager.Initialize (ownerChar);
		
		passiveSkilManager.Initialize();
		
		base.Initialize(ownerChar);
	}	

	public override ActiveSkillManager		activeSkilManager
	{ 	
		get 	
		{ 
			if (m_activeSkilManager == null)
			{
				m_activeSkilManager = new NonControlledCharSkillManager();
			}
			return m_activeSkilManager;	
		}
	}
}
