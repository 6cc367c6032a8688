/*
 * Bullet skill that adds a stun to the normal bullet hit. It plays an extra effect at the weapon
 * when the affect starts, and another on the live bullet when a hit lands.
 */
using UnityEngine;

// 바누바누 핵폭탄.
public class NuclearMissile : BulletSkill
{
    /// <summary>
    /// Stun duration in seconds, set in the inspector and read through stunTime.
    /// </summary>
    [SerializeField]
    private float m_stunTime = 4.0f;

    public float stunTime
    {
        get { return m_stunTime; }
    }

    protected override Vector3 OnAffectStartVisualEffect()
    {
        ComplexEffect.Generate(GetWeaponEffectTrans().position, GetWeaponEffectTrans().rotation, m_aniEffectPaths[1], false);
        return GetEffectPoint();
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        if (target)  // base.ApplyHit()에 의해 Target이 null 상태가 될 수 있어서 적용. div.cpp #3024
        {
            base.ApplyHit(target, damage);              // BUG-38282
            ApplyStun(target, m_stunTime);
        }
    }

    protected override void OnHitAffectVisualEffect(BaseCombatAgent target, int damage)
    {
        base.OnHitAffectVisualEffect(target, damage);
        m_liveBullet.OnHitAffectVisualEffect(target, damage, true);
    }
}
