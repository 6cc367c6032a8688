/*
 * Bullet skill whose range grows with level. Hit visuals come from both the base class and the
 * live bullet.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Skill/Fire Shot Skill")]
public class FireShotSkill : BulletSkill
{
    [SerializeField]
    private int m_particleEffectID;

    public override float attackableRange
    {
        get
        {
            // Level 10 gives 6 + 1 = 7. Fire uses this range to size the bullet's flight distance.
            return 6 + m_level * 0.1f;
        }
    }

    public override int damageEffectID
    {
        get { return m_particleEffectID; }
    }

    public override EffectType damageEffectType
    {
        get { return EffectType.None; }
    }

	protected override Vector3 OnAffectStartVisualEffect()
    {
		// No start effect, so Vector3.zero is returned.
		return Vector3.zero;
    }

    protected override void OnHitAffectVisualEffect(BaseCombatAgent target, int damage)
    {
        base.OnHitAffectVisualEffect(target, damage);
        // Reads m_liveBullet, which the latest Shot set.
        m_liveBullet.OnHitAffectVisualEffect(target, damage);
    }
}
