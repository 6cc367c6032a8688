/*
 * Player combat state driven by input messages. Move messages and out-of-range action messages
 * leave combat. In-range actions and arrivals switch the current target and register it with the
 * PcCombatAgent. Damage plays its animation and adopts the attacker only when no target is held.
 * Action and AniUpdate do nothing.
 */
using System;
using UnityEngine;

//=============================================================
// 캐릭터 Combat State 
//=============================================================
public class PcCombatState : CombatState
{
	public PcCombatState( ActorFSMAgent ownerAgent )
		: base( ownerAgent ){

		// The combat agent is taken from the owner's PcCombatAgent component.
		m_combatAgent = m_ownerAgent.GetComponent<PcCombatAgent>();
	}

	////////////////////////////////////////////////////////////////////
	///
	protected override void	HandleMove( BaseGameMsg msg )
	{
        DoTransition(ActorTransition.ON_MOVE, msg);
	}

	protected override void	HandleAction( BaseGameMsg msg )
	{
		if(m_ownerAgent.ownerChar.IsinTargetRange(msg.m_target))
			HandleArrive(msg);
		else
			DoTransition( ActorTransition.ON_ACTION, msg );
	}

    protected override void HandleOnDamage(BaseGameMsg msg)
    {
		if( m_combatAgent.m_CharInfo.actorCtrler.aniStateController.CanPlayDamageAni() && this.m_ownerAgent.ownerChar.m_combatAgent.barrierUse == false && msg.m_playDamageAni )
			m_combatAgent.m_CharInfo.actorCtrler.aniStateController.RunAni( CHAR_ANI_INDEX.DAMAGE );

		if( msg.m_target == null )
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
		}
		BaseCharInfo owner = msg.m_target.GetComponent<BaseCharInfo>();
		if( owner.CanAttackable( m_ownerAgent.ownerChar.charIdentity ) == false )
		{
			DoTransition( ActorTransition.ON_LOST_TARGET, msg );
			return;
		}

        // An existing target is kept; the attacker becomes the target only when none is set.
        if ((m_target == null) && msg.m_target != null)
            m_target = msg.m_target;
	}

	protected override void	HandleArrive( BaseGameMsg msg )
	{
		// Only a new, non-null target is registered. Repeating the same target only turns auto
		// rotation back on.
		if( msg.m_target != null && m_target != msg.m_target )
		{
			m_target = msg.m_target;

			m_combatAgent.CheckInsertTarget( new CombatData(m_target.GetComponent<BaseCombatAgent>(), 1) );

			// Combat updates immediately unless a skill animation is playing.
			if( m_combatAgent.m_CharInfo.actorCtrler.aniStateController.IsSkillAniRunning() == false )	UpdateCombat();
			if( m_combatAgent.targetCount == 0 )	DebugUtil.Log( " HandleArrive: TargetAgent can't find : ", false);
		}

		autoRotate = true;
	}

	////////////////////////////////////////////////////////////////////
	//
	public override void Action()
	{
	}

	protected override void AniUpdate()
	{
	}
}
