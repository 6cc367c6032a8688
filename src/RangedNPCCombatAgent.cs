/*
 * Ranged NPC combat. The NPC attacks by turning and firing weapon slot 0. It can flee from the
 * user to a random point on a ring around the user's position. The ring runs from the away range
 * plus both collider radii out to the attack range. Each candidate point is passed through
 * IntersectForMove and then checked by an asynchronous path test. The path test's callback either
 * retries with a new random point or hands the path's end to the ranged mob combat state. Skill
 * bullet hits become per-target damage notifications.
 */
using UnityEngine;
using System.Collections.Generic;

public class RangedNpcCombatAgent : NpcCombatAgent 
{
	public override void DoAttack( Weapon weapon )
	{
		RotateToTarget();
		m_CharInfo.GetWeapon(0).Fire( this );
	}
	
	/// <summary>
	/// Runaway needs a current target, because GetInBound reads it, and the FSM agent must be a
	/// RangedMobFSMAgent.
	/// </summary>
	public void Runaway()
	{
		
		float result = GetInBound();
		var attackRange = m_CharInfo.parameter.attackRange;
		
		TestRandomNavigate(SystemManager.Instance.userInfo.user.transform.position, result, attackRange );
	}

	private void TestRandomNavigate(Vector3 srcPos, float radiusMin, float radiusMax)
	{
		
		// Picks a distance between radiusMin and radiusMax and splits it into forward and right
		// parts with f² + r² = mag². Each sign is then flipped at random. For example, mag 5 and
		// forward 3 give right 4, so the offset is one of (±3, 0, ±4).
		float magForRndPt = UnityEngine.Random.Range(radiusMin, radiusMax);
		float forwardForRndPt = UnityEngine.Random.Range(0, magForRndPt);
		float rightForRndPt = Mathf.Sqrt(magForRndPt*magForRndPt - forwardForRndPt*forwardForRndPt);
		
		var rnd = UnityEngine.Random.Range(0, 2);
		if (rnd % 2 == 0) forwardForRndPt *= -1;
		
		rnd = UnityEngine.Random.Range(0, 2);
		if (rnd % 2 == 0) rightForRndPt *= -1;

		// Test 후 Navigation으로 실제 명령.
		float radius = m_CharInfo.actorCollider.GetRadius();

		// Casts use the nav layer mask for the user's job, not this NPC's job.
		var layerMask = SystemManager.Instance.navAgentMgr.GetLayerMask(SystemManager.Instance.userInfo.user.Job);
		// The offset is used as a direction with length magForRndPt, cast as a capsule of this
		// character's radius. The returned point is what gets path-tested.
		var destPos = SystemUtil.IntersectForMove(
			srcPos, new Vector3(forwardForRndPt, 0, rightForRndPt),
			magForRndPt, radius, Physics_CastType.CapsuleCast, true, layerMask);

		// Path testing runs as a coroutine on the shared nav utility, so the result arrives later
		// in TestNavPointCB, not during this call.
		SystemManager.Instance.navUtility.StartCoroutine( SystemManager.Instance.navUtility.ProcesssTestPoint( srcPos, destPos, radiusMin, radiusMax, layerMask, TestNavPointCB ) );
	}
	
	private void TestNavigate( Vector3 srcPoint, Vector3 destpoint, float radiusMin, float radiusMax )
	{
        // Projects the destination onto the ground layer with a vertical ray before the path test.
        Vector3 closestPoint = SystemUtil.GetCollisionByVirticalRay(destpoint,
            SystemManager.Instance.navAgentMgr.Ground_layerMask);

		if( closestPoint == Vector3.zero ) /// 지형 밖이라는 뜻..
		{
			TestRandomNavigate( srcPoint, radiusMin, radiusMax);
			return;
		}
		
		int layerMask = SystemManager.Instance.navAgentMgr.GetLayerMask(SystemManager.Instance.userInfo.user.Job);
		SystemManager.Instance.navUtility.StartCoroutine( SystemManager.Instance.navUtility.ProcesssTestPoint( 
		            srcPoint
		            , closestPoint
		            , radiusMin
		            , radiusMax
		            , layerMask
		            , TestNavPointCB ) );
	}

	private void TestNavPointCB( Vector3 srcPoint, Vector3 destpoint, float radiusMin, float radiusMax, PathCalculationHandle handle)
	{
		// Each failed path starts another random attempt, so fleeing keeps retrying until some
		// path succeeds.
		if( handle.m_state == PathCalcState.FAILED )
		{
			DebugUtil.Log("Can't find path");
			TestRandomNavigate( srcPoint, radiusMin, radiusMax );		
			return;
		}
		// A path that ends somewhere else is only logged. The path's last corner is used either
		// way.
		if( handle.m_pathDest != destpoint )
		{
			DebugUtil.Log("find path but new dest");		
		}
		Vector3 realPoint = handle.m_path.corners[handle.m_path.corners.Length-1];	
		var curState = m_CharInfo.fsmAgent.GetCurState();
		// The point is handed over only while the FSM is in RangedMobCombatState; in any other
		// state the result is dropped.
		if( curState is RangedMobCombatState )
		{
			RangedMobCombatState rangedMobRunaway = curState as RangedMobCombatState;
			rangedMobRunaway.DoTransitionRunway( realPoint );
		}		
	}
	
	/// <summary>
	/// Example: an away range of 4 with radii 0.5 and 0.7 gives 5.2. This is the distance below
	/// which the NPC counts as too close, and it is the inner radius of the flee ring.
	/// </summary>
	private float GetInBound()
	{
		ActorCollider targetCollider = target.m_CharInfo.actorCollider;
		var result = ((RangedMobFSMAgent)m_CharInfo.fsmAgent).awayRange;
		result += m_CharInfo.actorCollider.GetRadius( target.transform ) + targetCollider.GetRadius( m_CharInfo.transform );		
		return result;
	}
	
	public bool IsInsideAwayRange()
	{
		var rangeThreshold = GetInBound();
		var dist = Vector3.Distance( transform.position, target.transform.position );
		if( dist < rangeThreshold )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each live target gets its own damage and critical roll. skill.CalcDamage converts the result
	/// into the applied amount. A result below 1 skips that target entirely, including its hit
	/// effect.
	/// </summary>
	public override void AffectSkill( int attackType, Weapon weapon, BaseBullet bullet)
	{		
		BulletSkill skill = ((SkillBullet)bullet).skill;		
		HashSet<BaseCombatAgent> targets = bullet.targetList;	
			
		if( targets.Count == 0 ) 
		{
			return;
		}
		
		float damage = 0.0f;
		int realDamage = 0;
		
		foreach( BaseCombatAgent t in targets )
		{
			if( t.m_CharInfo.alive == false )
			{
				continue;
			}

			CombatNotifyInfo info = new CombatNotifyInfo();
		
			damage = CombatManager.CalcDamage( m_CharInfo.parameter.AttackPointMin, m_CharInfo.parameter.AttackPointMax, t.m_CharInfo.parameter.DefencePoint );
			info.isCritical = CombatManager.CalcCritical(ref damage, GetCriticalChanceRate(), GetCriticalDamageDiameter());
			
			realDamage = skill.CalcDamage(damage);

			// 몬스터 스킬 데미지가 0일 때에 Animation Event가 불릴 때 Crash 방지를 위해
			if (realDamage<1)
			{
				continue;
			}
			info.notifyType = CombatNotifyType.OnDamage;
			info.effectType = EffectType.Complex;
			info.caller = this;		
			info.damage = realDamage;
			info.sound = weapon.GetSoundClip(info.isCritical);
			info.sndVolume = weapon.soundVolume;		
			info.useDamagedFlash = useDamagedFlash;
			// This overrides the Complex type set above, so the skill's effect type is the one
			// sent.
			info.effectType = skill.damageEffectType;
			// A negative skill effect id falls back to the weapon's effect id.
			if( skill.damageEffectID < 0 ) 
			{
				info.effectID = weapon.AttackDamageEffectID;
			}
			else 
			{
				info.effectID = skill.damageEffectID;
			}			
			// The damage point is the target's position raised by one unit.
			info.point = t.transform.position;
			info.point.y += 1;			
			
			// Skill Damage 나오기전에 Target이 Null이 되면 끝.
			t.OnDamage( info );

			
			// OnHitAffect runs after the damage is applied, so it sees the target's state after
			// the hit, including death.
			if( t != null )
			{
				if( !t.m_CharInfo.alive ) 
				{
					DeleteTarget( t );
				}
		
				skill.OnHitAffect( t, realDamage ); 
			}
		}
	}

}
