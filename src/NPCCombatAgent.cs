/*
 * Combat behaviour for non-player characters. Skill prefabs are loaded into the skill manager by
 * slot index, detected agents are added as targets, and melee hits become damage notifications
 * sent to the target. It remembers whether the last hit came from a user-controlled character, and
 * that character's job, so a mob's death triggers the monster death slowdown only when a player
 * landed the last hit.
 */
using UnityEngine;

public class NpcCombatAgent : BaseCombatAgent
{
	[SerializeField]
	private GameObject[] m_skillPfs;

	private bool m_lastAttackByPlayer = false;
	private PC_JOB m_lastAttackedPlayerJob;

	public override void Initialize()
	{
		base.Initialize();

		var skillMgr = m_CharInfo.reactor.activeSkilManager;

		// The array index becomes the skill slot, so RunSkill(i) runs the prefab stored at
		// m_skillPfs[i].
		for( int i = 0; i < m_skillPfs.Length; i++)
		{
			skillMgr.LoadSkillObejct( m_CharInfo, i, m_skillPfs[ i ] );
		}
	}

	public override bool useDamagedFlash
	{
		get { return true; }
	}

	public void OnDetect( BaseCombatAgent targetCombatAgt )
	{	
		if( targetCombatAgt == null )
		{
			return;
		}

		CombatData data = new CombatData( targetCombatAgt, 1 );
		CheckInsertTarget( data );
		CheckTargetRange();
	}
	
	public void RunSkill( int i )
	{	
		ActiveSkillManager skillMgr = m_CharInfo.reactor.activeSkilManager;
		skillMgr.RunSkill( i );
	}

	public override void OnDamage(CombatNotifyInfo info)
	{
		var charInfo = info.caller.m_CharInfo;
		m_lastAttackByPlayer = charInfo.isContolledByUser;
		// The job is reset to 0 when the attacker is not user-controlled, so the stored job only
		// matters while m_lastAttackByPlayer is true.
		m_lastAttackedPlayerJob = m_lastAttackByPlayer ? charInfo.Job : 0;

		base.OnDamage(info);
		m_CharInfo.notifyObservers( info );
	}

	public override void OnDie()
	{
		base.OnDie();

		if (m_CharInfo.charIdentity == Char_Identity.MOB  &&  m_lastAttackByPlayer)
		{
			SystemManager.Instance.autoTimeScale.DoMonsterDeathSlowdown(
				m_lastAttackedPlayerJob);
		}
	}

	public override void DoAttack( Weapon weapon )
	{
		if( target == null || target.m_CharInfo.alive == false )
		{
			return;
		}

		if( m_CharInfo.IsinTargetRange( target.m_CharInfo ) == false )
		{
			return;
		}
		
		if( target.m_CharInfo.CanAttackable( m_CharInfo.charIdentity ) == false )
		{
			DebugUtil.Log("Wrong Target: Attack is not affected");
			return;
		}

		RotateToTarget();
		
		// When the hit check fails, a miss effect still appears at the damage point and no damage
		// is sent. The effect style is 2 for friendly NPCs and 4 otherwise.
		if( CombatManager.CheckAttackOccured( this, target ) == false )
		{
			int id;
			if( ((NpcInfo)m_CharInfo).isFriendly() )
			{
				id = 2;
			}
			else
			{
				id = 4;
			}

			Vector3 point = m_CharInfo.GetDamagePoint( target.m_CharInfo );
			EffectManager.Instance.CreateDamageEffect( point, "M", id );			
			return;
		}

		

		// Unlike the player agent, there is no critical roll here, so isCritical is never set
		// before it is read for the sound clip.
		float damage = CombatManager.CalcDamage( m_CharInfo.parameter.AttackPointMin, m_CharInfo.parameter.AttackPointMax, target.m_CharInfo.parameter.DefencePoint );

		CombatNotifyInfo info = new CombatNotifyInfo();
		info.notifyType = CombatNotifyType.OnDamage;
		info.effectType = EffectType.Complex;
		info.caller = this;
		info.damage = (int)damage;
		info.sound = weapon.GetSoundClip(info.isCritical);
		info.sndVolume = weapon.soundVolume;		
		info.useDamagedFlash = useDamagedFlash;

		if( weapon )
		{
			info.effectID = weapon.AttackDamageEffectID;
		}
		else
		{
			info.effectID = 0;
		}

		
		info.point = m_CharInfo.GetDamagePoint( target.m_CharInfo );
		
		target.OnDamage( info );	
	}


}
