/*
 * Bullet skill that slows what it hits. Its targets are the characters within the slow radius of
 * the live bullet. Color, duration and slow rate are exposed as properties, and ApplyHit passes
 * the same values to the slow effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceAcorn : BulletSkill
{
    [SerializeField]
    private	Color		m_color				= Color.blue;
	[SerializeField]
    private float m_effectTime = 3.0f;
	[SerializeField]
    private float m_slowdownRate = 0.5f;

    [SerializeField] 
    protected float m_slowdownRange = 3;
	
	public Color color
	{
		get
		{
			return m_color;
		}
	}
	
	public float effectTime
    {
        get
        {
            return m_effectTime;
        }
    }
	
    public float slowdownRate
    {
        get
        {
            return m_slowdownRate;
        }
    }

    protected override Vector3 OnAffectStartVisualEffect()
    {
        // Uses effect path 1 at the weapon. Path 0 is kept for the hit effect that
        // GetHitEffectPath returns.
        ComplexEffect.Generate(GetWeaponEffectTrans().position, GetWeaponEffectTrans().rotation, m_aniEffectPaths[1]);
        return GetEffectPoint();
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
		if(target)
		{
        	base.ApplyHit(target, damage);
        	// Slows each hit target for m_effectTime at m_slowdownRate, tinted with m_color.
        	ApplyIceSlowDown(target, m_effectTime, m_slowdownRate, m_color);
		}
    }

    protected override void OnHitAffectVisualEffect(BaseCombatAgent target, int damage)
    {
        base.OnHitAffectVisualEffect(target, damage);
        m_liveBullet.OnHitAffectVisualEffect(target, damage);
    }

	public override void GetTarget (BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
	{
		if(m_liveBullet == null)
		{
			// No bullet has been fired yet, so no targets are collected.
			return;
		}
		
		// Centered on the bullet's current position, not the owner's, so targets depend on where
		// the bullet is when this runs.
		SystemManager.Instance.characterSceneMain.npcMgr.IntersectInRange(m_liveBullet.transform, ownerChar, m_slowdownRange, targetList);
		foreach (BaseCombatAgent attackableTarget in targetList)
		{
			// Only logs a warning for characters the owner cannot attack. They stay in the list.
			if (!ownerChar.CanAttackable(attackableTarget.m_CharInfo.charIdentity))
			{
				DebugUtil.Warning(ownerChar.name + " attack " + attackableTarget.name);
			}
		}
	}
}
