/*
 * Combat state for ranged mobs that picks the next action from where the target stands. Inside the
 * away range a random roll may choose to run away and otherwise uses the inside-range choice;
 * within target range the inside-range choice applies; beyond it, the outside-range choice. The
 * chosen action is then carried out, with Away calling the combat agent's Runaway, and
 * DoTransitionRunway offers a move transition to a given position.
 */
using UnityEngine;

public class RangedMobCombatState : MobCombatState
{
	public RangedMobCombatState( ActorFSMAgent ownerAgent) : base( ownerAgent ) {}

	/// <summary>
	/// 行動を切り替えるメソッド
	/// </summary>
	protected override bool UpdateNextState()
	{	
		m_actionType = combatActionType.None;
		if ( m_ownerAgent.ownerChar.m_combatAgent.target == null )
		{
			m_actionType = combatActionType.None;
		}
		//　AwayRange
		else if( ((RangedNpcCombatAgent)m_combatAgent).IsInsideAwayRange() )
		{
			//ターゲットがAwayRangeの中にいた時
			m_actionType = DecideStateAwayRange();//逃げる判定をして逃げる、他は予備防御攻撃行動
		}
		//　InsideRange
		else if( m_ownerAgent.ownerChar.IsinTargetRange( m_ownerAgent.ownerChar.m_combatAgent.target.m_CharInfo ) )
		{
			//ターゲットがInsideRangeの中にいた時
			m_actionType = DecideStateInsideRange();//出来る行動は防御・攻撃・2スキル
		}
		//　OutsideRange
		else
		{
			//ターゲットがInsideRange・AwayRange外にいた時
			m_actionType = DecideStateOutsideRange();//出来る行動は防御・攻撃・移動
		}

		return DoNextCombatAction();
	}

	/// <summary>
	/// AwayRangeの行動パターン
	/// userStatusに逃げる割合を持たせて、
	/// </summary>
	/// <returns></returns>
	protected combatActionType DecideStateAwayRange()
	{
		//AwayRange(AAr)と仮定する
		
		//AAr◆逃げる割合
		int result = UnityEngine.Random.Range( 0 , 100 );
		if(  result < ((RangedMobFSMAgent)m_ownerAgent).awayRate )
		{
			//逃げる
			return combatActionType.Away;
		}
		//◆その他
		else
		{
			//InsideRangeの行動を返す
			return DecideStateInsideRange();
		}
	}

	/// <summary>
	/// 達先のコマンドをターゲットに対して実施するメソッド	
	/// </summary>
	protected override bool DoNextCombatAction()
	{	
		if( m_combatAgent.target == null )
			return true;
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
				// Unlike the friend version, skills are started without checking whether they are
				// already running.
				RotateToTarget();
				m_ownerAgent.ownerChar.RunSkill( 0 );
			}
			break;
		case combatActionType.SkillB :
			{
				RotateToTarget();
				m_ownerAgent.ownerChar.RunSkill( 1 );
			}
			break;
		case combatActionType.UltSkill :
			{
				RotateToTarget();
				m_ownerAgent.ownerChar.RunSkill( 2 );
				break;
			}	
		case combatActionType.Combo :
			{
				return m_combatAgent.SendActionStateMessage();
			}
		case combatActionType.Away :
			{
				( (RangedNpcCombatAgent)m_combatAgent ).Runaway();
				break;
			}
		case combatActionType.None :
			{
			}
			break;
		default :
			DebugUtil.Warning( "DoNextCombatAction undefined action" );
			break;
		}
		return true;
	}
	/// <summary>
	/// ターゲット位置中心に移動するstateに変更する
	/// </summary>
	public void DoTransitionRunway( Vector3 movePos)
	{
		// The find range is set to 1000 before the move transition.
		m_ownerAgent.findRange = 1000.0f;
		BaseGameMsg msg = new BaseGameMsg( GameMsgType.MSG_ACTION );
		msg.m_movePos = movePos;
		DoTransition( ActorTransition.OnMove, msg );
	}
}
