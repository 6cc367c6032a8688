/*
 * Mob dash skill that spawns its effect at the owner's position as a child of the owner, so the
 * effect moves with it. After the normal hit, it stuns each existing target for m_stunTime
 * seconds.
 */
using UnityEngine;

public class ThiefTwister : MobDashSkill
{
    [SerializeField]
    private float m_stunTime = 3.0f;

    public override Vector3 GetEffectPoint()
    {
        Vector3 point = m_ownerChar.m_SelfTransform.position;
        return point;
    }

    public override void RunComlexEffect()
    {
        Vector3 point = GetEffectPoint();
        Quaternion rotate = GetEffectRotate();
        GameObject go = ComplexEffect.Generate(point, rotate, m_aniEffectPaths[0], false);
        go.transform.parent = m_ownerChar.transform;
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        if(target)
        {
            base.ApplyHit(target, damage);
            ApplyStun(target, m_stunTime);
        }
    }
}
