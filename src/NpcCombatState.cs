/*
 * Chooses and runs NPC combat actions. The two Decide methods roll 0 to 99 against the owning
 * NpcFSMAgent's inside or outside skill percentage and skip skills while a barrier is in use.
 * DoNextCombatAction then turns the stored action type into an attack flag, a skill run or a move
 * request through the combat agent. The owner agent must be an NpcFSMAgent for the percentage
 * casts to succeed.
 */
using System;
using UnityEngine;

////////////////////////////////////////////////////////////////////
//
[Serializable]
public class NpcCombatState : CombatState
{
	public NpcCombatState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){
	}

	protected combatActionType	GetRandomSkill( int skillCount )
	{
		combatActionType cmbt = combatActionType.STOP;
		// The integer Range excludes its upper bound, so skillCount 3 yields 0, 1 or 2; any index
		// of 2 or more maps to SKILL_3.
		int skillIndex = UnityEngine.Random.Range( 0, skillCount );
		if( skillIndex == 0 )
			cmbt = combatActionType.SKILL_1;
		else if( skillIndex == 1 )
			cmbt = combatActionType.SKILL_2;
		else
			cmbt = combatActionType.SKILL_3;
		
		// Mana is checked for the drawn index; when it is short, the common attack replaces the
		// skill.
		if( m_ownerAgent.ownerChar.reactor.activeSkilManager.IsEnoughMPForSkill(skillIndex) == false )
			return combatActionType.ATTACK_COMMON;	// 공통공격

		return cmbt;
	}

	protected override combatActionType	DecideStateInsideRange()
	{
		if( m_ownerAgent.ownerChar.m_combatAgent.barrierUse == false )
		{
			//AI 직업 옵션중 스킬옵션, 
			int randValue = UnityEngine.Random.Range(0, 100);
			int skillCount = m_ownerAgent.ownerChar.totalSkillCount;
			// With insideSkillPercent 30, rolls 0 to 29 choose a skill, which is 30 chances in
			// 100. A character with no skills always gets the common attack.
			if( randValue < ((NpcFSMAgent)m_ownerAgent).insideSkillPercent && skillCount != 0 )
			{
				return GetRandomSkill( skillCount );
			}
		}

		return combatActionType.ATTACK_COMMON;	// 공통공격
	}
	protected override combatActionType DecideStateOutsideRange()
	{
		if(m_ownerAgent.ownerChar.m_combatAgent.barrierUse == false)
		{
			//AI 직업 옵션중 스킬옵션, 
			int randValue = UnityEngine.Random.Range(0, 100);
			// Outside range, skills are considered only when the character has ranged skills, and
			// the combat agent makes the choice.
			if( randValue < ((NpcFSMAgent)m_ownerAgent).outsideSkillPercent && m_ownerAgent.ownerChar.rangedSkillCount != 0 )
			{
				return m_combatAgent.GetRandomSkill( true );
			}
		}

		// When no skill is chosen, the NPC closes in instead.
		return combatActionType.MOVE_FORWARD;	// 이동공격
	}

	////////////////////////////////////////////////////////////////////
	///
	protected override bool		DoNextCombatAction()
	{
		// With no agent or target there is nothing to do, and true is still returned.
		if( m_combatAgent == null || m_combatAgent.target == null )
		{
			return true;
		}

		BaseSkill skill = null;
		// The character turns toward the target before any action starts.
		m_combatAgent.m_CharInfo.Look( m_combatAgent.target.transform.position );
		switch( m_actionType )
		{
		   case combatActionType.STOP:
				break;
		   case combatActionType.ATTACK_COMMON:
				m_combatAgent.ClearSkillQue(); 
				m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				break;
		   case combatActionType.SKILL_1:
				skill = m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill( 0 );
				// If the skill is already running, queued skills are cleared and a common attack
				// is flagged instead of starting the skill again.
				if( skill.running )
				{
					m_combatAgent.ClearSkillQue(); 
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill(0);
				}
				break;
		   case combatActionType.SKILL_2:
				skill = m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill( 1 );
				if( skill.running )
				{
					m_combatAgent.ClearSkillQue(); 
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill(1);
				}
				break;
		   case combatActionType.SKILL_3:
				skill = m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill( 2 );
				if( skill.running )
				{
					m_combatAgent.ClearSkillQue(); 
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill(2);
				}
		        break;
		   case combatActionType.MOVE_FORWARD:
				// Only the move case returns the result of the message send; every other case
				// reports true.
				return m_combatAgent.SendActionStateMessage();
		   case combatActionType.FIND_TARGET:
				break;
		   default:
				DebugUtil.Warning("DoNextCombatAction undefined action", false);
				break;
		}

		return true;
	}
}
