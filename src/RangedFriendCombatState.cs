/*
 * Friend combat state whose next action faces the target and then acts by type. A plain attack
 * clears the skill queue and sets the chain attack flag. Skill slots 0, 1 and 2 are started unless
 * already running, in which case the plain attack is used instead. Combo defers to the combat
 * agent's action-state message, and None and Away do nothing.
 */
using UnityEngine;

/// <summary>
/// 距離を利用しフレンド自動攻撃状態
/// </summary>
public class RangedFriendCombatState : FriendCombatState
{
	//コンストラクタ
	public RangedFriendCombatState( ActorFSMAgent ownerAgent) : base( ownerAgent ) 
	{
	}

	/// <summary>
	/// 達先のコマンドをターゲットに対して実施するメソッド	
	/// </summary>
	protected override bool DoNextCombatAction()
	{
		// With no agent or target, true is returned, just as after a completed action.
		if (m_combatAgent == null || m_combatAgent.target == null){
			return true;
		}
		m_combatAgent.m_CharInfo.Look( m_combatAgent.target.transform.position );
		switch( m_actionType )
		{
		case combatActionType.Attack :
			{
				RotateToTarget();
				m_combatAgent.ClearSkillQue();
				m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
			}
			break;
		case combatActionType.SkillA :
			{
				// A skill that is already running is not restarted; e.g. SkillA while slot 0 runs
				// becomes a normal attack.
				if( m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill(0).running )
				{
					RotateToTarget();
					m_combatAgent.ClearSkillQue();
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill( 0 );
				}
			}
			break;
		case combatActionType.SkillB :
			{
				if( m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill(1).running )
				{
					RotateToTarget();
					m_combatAgent.ClearSkillQue();
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill( 1 );
				}
			}
			break;
		case combatActionType.UltSkill :
			{
				if( m_ownerAgent.ownerChar.reactor.activeSkilManager.FindSkill(2).running )
				{
					RotateToTarget();
					m_combatAgent.ClearSkillQue();
					m_ownerAgent.ownerChar.actorCtrler.aniChainManager.attackFlag = true;
				}
				else
				{
					m_ownerAgent.ownerChar.RunSkill( 2 );
				}
			}
			break;
		case combatActionType.Combo :
			{
                return m_combatAgent.SendActionStateMessage();
 			}
		case combatActionType.None :
			{
			}
			break;
		case combatActionType.Away :
			{
			}
			break;
		default :
			DebugUtil.Warning( "DoNextCombatAction undefined action" );
			break;
		}
		return true;
	}
}
