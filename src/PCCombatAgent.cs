/*
 * Combat behaviour for player characters. DoAttack asks weapon slot 0 to fill a reusable target
 * set and passes each target to DoAttackOne. That method checks whether the target is alive, in
 * range and attackable, fires the weapon, then rolls damage and criticals from passive skill rates
 * plus equipment bonuses before notifying the target. Incoming damage and traps are ignored unless
 * the mission scene is active and still playing. For the user-controlled character, hits drive
 * fog, camera shake and time-slowdown effects. The most recently inserted target becomes the
 * current one, and only the user's target mark is updated.
 */
using UnityEngine;
using System.Collections.Generic;

public class PcCombatAgent : BaseCombatAgent 
{	
	private PassiveSkillManager	m_passiveSkilManager;	
	
	private MissionRuleManager m_ruleMgr;

	/// <summary>
	/// Reused across attacks and cleared at the start of each DoAttack, so targets gathered for one
	/// swing never carry over to the next.
	/// </summary>
	private HashSet<BaseCombatAgent> targetList_attack = new HashSet<BaseCombatAgent>();


	/// <summary>
	/// Cached on the first read once a scene main exists, and null until then.
	/// </summary>
	MissionRuleManager ruleMgr 
	{
		get 
		{
			if( m_ruleMgr == null && SystemManager.Instance.sceneMain != null )
			{
				m_ruleMgr = SystemManager.Instance.missionSceneMain.m_RuleMgr;
			}
			return m_ruleMgr;
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		m_passiveSkilManager = m_CharInfo.reactor.passiveSkilManager;
	}
	
	/// <summary>
	/// The critical chance is the per-level passive skill rate plus the equipment bonus, simply
	/// summed. For example, 0.05 from skills and 0.03 from gear gives 0.08.
	/// </summary>
	public override float GetCriticalChanceRate() 
	{
		float chance = m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.CriticalRate_Up);
		
		PcParameter param = (PcParameter)m_CharInfo.parameter;
		chance += param.equipAdded.m_cri_rate;
		
		
		return chance;
	}
	
	/// <summary>
	/// Summed the same way as the critical chance, using the critical damage passive and the
	/// equipment bonus.
	/// </summary>
	public override float GetCriticalDamageDiameter() 
	{
		float chance = m_passiveSkilManager.GetRatePerLevel(PassivSkillCodeIndex.CriticalDamge_Up);
		
		PcParameter param = (PcParameter)m_CharInfo.parameter;
		chance += param.equipAdded.m_cre_dam;

		return chance;
	}
	
	/// <summary>
	/// Targets always come from weapon slot 0. The weapon passed in is only used for firing, sound
	/// and effects.
	/// </summary>
	public override void DoAttack( Weapon weapon )
	{
		targetList_attack.Clear(); 
		m_CharInfo.GetWeapon(0).GetTarget( this, targetList_attack );
		
		if( targetList_attack.Count == 0 ) 
		{
			return; 
		}
		
		foreach( var target in targetList_attack )
		{
			DoAttackOne( weapon, target );
		}
	}
	
	private void DoAttackOne( Weapon weapon, BaseCombatAgent targetChar )
	{	
		
		// Dead targets are skipped before the weapon fires, so they get no shot or effect.
		if( targetChar && targetChar.m_CharInfo.alive == false )
		{
			return; 
		}

		// Target 범위 밖이면 공격 실패
		if( m_CharInfo.IsinTargetRange( targetChar.m_CharInfo ) == false ) 
		{
			return;
		}

		if( targetChar.m_CharInfo.CanAttackable( m_CharInfo.charIdentity ) == false ) 
		{
			DebugUtil.Log("Wrong Target");
			return;
		}
	
		// The weapon fires before the hit check, so a missed attack still shows the shot.
		if( weapon )
		{
			weapon.Fire( targetChar );
		}

		if( CombatManager.CheckAttackOccured( this, targetChar ) == false ) 
		{
			// The miss effect style is 0 when the user controls this character and 2 otherwise.
			int id;
			if( m_CharInfo.isContolledByUser )
			{
				id = 0;
			}
			else
			{
				id = 2;
			}

			Vector3 damagePoint = m_CharInfo.GetDamagePoint( targetChar.m_CharInfo );
			EffectManager.Instance.CreateDamageEffect( damagePoint, "M", id );
			return;
		}

		CombatNotifyInfo info = new CombatNotifyInfo();

		float damage = CombatManager.CalcDamage( m_CharInfo.parameter.AttackPointMin, m_CharInfo.parameter.AttackPointMax, targetChar.m_CharInfo.parameter.DefencePoint );
		
		// CalcCritical can change damage in place through ref and returns whether the hit was
		// critical. The sound clip and the fog impact below depend on that flag.
		info.isCritical = CombatManager.CalcCritical(ref damage, GetCriticalChanceRate(), GetCriticalDamageDiameter());
		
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

		info.point = m_CharInfo.GetDamagePoint( targetChar.m_CharInfo );

		targetChar.OnDamage( info );

		// Every hit by the user's character shakes the camera, and critical hits add a fog impact.
		if( m_CharInfo.isContolledByUser )  
		{
			CharacterSceneMain charSceneMain = SystemManager.Instance.characterSceneMain;

			charSceneMain.CamVib.DoVib();

			if (info.isCritical)
			{
				charSceneMain.fogImpact.DoCriticalDamageImpact();
			}
		}
				
		// Targets killed by this hit are removed through DeleteTarget right away, so later target
		// updates do not pick them.
		if( targetChar != null && targetChar.m_CharInfo.alive == false )
		{
			DeleteTarget( targetChar );
		}
	}
	
	public override void OnDamage( CombatNotifyInfo info)
	{
		// 몬스터가 플리창(Title Scene)에서 PC를 타겟으로 삼을 때에 Null이어서 리턴하도록 
		if (SystemManager.Instance.sceneMain.sceneid != SCENE_ID.Mission)
		{
			return;
		}
		if (ruleMgr.missionSuccess != MissionSuccess.PLAYING)
		{
			return;
		}

		// Only the user's own character gets screen fog and time slowdown. Both receive the
		// current HP and the incoming damage amount.
		bool controlled = m_CharInfo.isContolledByUser;
		if (controlled)
		{
			SystemManager sysMgr = SystemManager.Instance;
			FogImpact fogImpact = sysMgr.characterSceneMain.fogImpact;
			AutoTimeScale autoTScale = sysMgr.autoTimeScale;

			float oldHp = m_CharInfo.parameter.curHP;
			float newHp = info.damage;

			fogImpact.DoDamageImpact(oldHp, newHp);
			autoTScale.DoDamageSlowdown(oldHp, newHp);
		}
		
		// Unlike the NPC agent, base.OnDamage is not called here. Observers are notified, and the
		// attacker is announced to the friendly list.
		m_CharInfo.notifyObservers( info );

		if( info.caller != null )
		{
			NotifyFriendlyList( info.caller );
		}
	}
	
	/// <summary>
	/// Traps deal fixed damage with no attacker. The effect shows the number at the character's
	/// position, and OnDamage receives a null source.
	/// </summary>
	public override void OnTrap( int nDamage, int nTrapType )
	{
		if( ruleMgr.missionSuccess != MissionSuccess.PLAYING )
		{
			return;
		}
		
		Vector3 point = m_CharInfo.m_SelfTransform.position;
	
		EffectManager.Instance.CreateDamageEffect( point, nDamage, 1 );
		m_CharInfo.OnDamage(null, nDamage);
	}
	
	
	public override void OnPositiveHP( CombatNotifyInfo info )
	{
		base.OnPositiveHP( info );
	}
	
	
	public override void OnDie() 
	{
		base.OnDie();
		
		if( m_CharInfo.isContolledByUser )
		{
			SystemManager.Instance.autoTimeScale.DoDeathSlowdown();
		}
	}


	/// <summary>
	/// A target that is already present is removed and inserted again, which moves it to the end of
	/// the list. The method returns true only for a new target. UpdateTarget then makes that target
	/// current and turns toward it.
	/// </summary>
	public override bool CheckInsertTarget(CombatData targetData)
	{
		bool bNew = true;
		if (ExistTarget(targetData.m_target))
		{
			DeleteTarget(targetData.m_target);
			bNew = false;
		}
		
		InsertTarget(targetData);		
		UpdateTarget(true);
		
		return bNew;

	}
	
	/// <summary>
	/// Base target handling runs for every character. Only the USER identity updates the on-screen
	/// target mark, and only while the mark is visible.
	/// </summary>
	public override void SetTarget(CombatData newTargetData)
	{			
		base.SetTarget(newTargetData);
		//타겟 UI는 유저에게만 갱신
		if( m_CharInfo.charIdentity != Char_Identity.USER )
		{
			return;
		}

		if( newTargetData != null && 
				newTargetData.m_target != null && 
				SystemManager.Instance.characterSceneMain.visibleTargetMark )
		{	
			var sceneMain = SystemManager.Instance.pickingMovableSceneMain;
			sceneMain.TargetMark.targetTrans = newTargetData.m_target.transform;		
		}		
	}
	
	/// <summary>
	/// The last entry of m_targetList is the current target, so the most recently inserted one
	/// wins. An empty list clears the target and skips rotation.
	/// </summary>
	public override void UpdateTarget(bool roateTarget)
	{
		if( m_targetList.Count != 0 )
		{
			SetTarget( m_targetList.Last.Value ); 
		}
		else
		{
			SetTarget(null);
			return;
		}

		if( roateTarget )
		{
			//PC는 원거리 무기의 경우 타겟을 추적하지 않음
			if( m_CharInfo.GetWeapon(0).rangetype == WeaponType.Ranged )
			{
				return;
			}
			RotateToTarget();
		}
		
	}	

}
