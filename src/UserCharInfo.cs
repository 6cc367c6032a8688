/*
 * The user's character applies item HP and MP gains to itself and then passes them on to a living
 * friend character. Each method returns false if the user's own increase fails. Otherwise it
 * returns the friend's result when a friend exists and is alive, or true when there is none. MP
 * gains also refresh the mana-requirement state of the skill icons.
 */
using UnityEngine;

public class UserCharInfo : PcInfo
{
	public override bool IncreaseHP_ByItem (uint hpInc)
	{
		if (false == base.IncreaseHP_ByItem(hpInc))	return false;
				
		// The friend is looked up again on each call, and Unity's bool check treats a missing or
		// destroyed friend as absent.
		BaseCharInfo friend = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
				
		if (friend && friend.alive)	
		{
			return friend.IncreaseHP_ByItem(hpInc);
		}
		
		return true;
	}
	
	public override bool IncreaseMP_ByItem (uint mpInc)
	{
		if (false == base.IncreaseMP_ByItem(mpInc))	return false;
	
		((CombatSkillManager)(reactor.activeSkilManager)).skillIconMgr.UpdateManaReqStatus();
		
		BaseCharInfo friend = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
		
		if (friend && friend.alive)	
		{
			return friend.IncreaseMP_ByItem(mpInc);
		}
		
		return true;
	}
	
	
	public override bool IncreaseHMP_ByItem (uint hpInc, uint mpInc)
	{
		if (false == base.IncreaseHMP_ByItem(hpInc, mpInc))	return false;
		
		((CombatSkillManager)(reactor.activeSkilManager)).skillIconMgr.UpdateManaReqStatus();

		
		BaseCharInfo friend = SystemManager.Instance.userInfo.charInfoSystem.friendsManager.friendPcInfo;
		
		if (friend && friend.alive)	
		{
			return friend.IncreaseHMP_ByItem(hpInc, mpInc);
		}
		
		return true;
	}
}
