/*
 * A PcInfo whose reactor is a FriendReactor. Skill counts, skill runs and MP checks are forwarded
 * to that reactor's active skill manager. Move skips the capsule movement used by PcInfo and calls
 * BaseMove, ignoring collideChar.
 */
using UnityEngine;

public class FriendInfo : PcInfo
{
	public override BaseReactor reactor
	{
		get 
		{	
			if (m_reactor == null)
			{
				m_reactor = new FriendReactor();
			}
			return m_reactor;	
		}
	}

	public override int totalSkillCount
	{
		get
		{
			return ((FriendReactor)reactor).activeSkilManager.totalSkillCount;
		}
	}
	
	public override int meleeSkillCount
	{
		get
		{
			return ((FriendReactor)reactor).activeSkilManager.meleeSkillCount;
		}
	}
	
	public override int rangedSkillCount
	{
		get
		{
			return ((FriendReactor)reactor).activeSkilManager.rangedSkillCount;
		}
	}

	void Start ()
	{	
	}
	
	public override void RunSkill (int i)
	{
		((FriendReactor)reactor).activeSkilManager.RunSkill(i);
	}
	
	public override bool IsEnoughMPForSkill (int index)
	{
		return ((FriendReactor)reactor).activeSkilManager.IsEnoughMPForSkill(index);
	}
	
	public override 	void	Move(Vector3 delta, bool collideChar)
	{
		BaseMove(delta);
	}
}
