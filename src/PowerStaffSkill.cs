/*
 * Nova skill that spawns its start effect at the weapon effect point lowered to the owner's
 * height, and adds a rise to every hit.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Skill/PowerStaff Skill")]
public class PowerStaffSkill : NovaSkill
{
    protected override Vector3 OnAffectStartVisualEffect()
    {
        // 기존에는 플레이어 높이에 이펙트가 생성되었으나. NPC의 경우에는 높이가 다르기 때문에 그에 대한 보정.
        Vector3 centerPoint = GetWeaponEffectTrans().position;
        centerPoint.y = ownerChar.transform.position.y;
        AniEffect.Generate(centerPoint, GetWeaponEffectTrans().localRotation, m_aniEffectPaths[0], false);
        base.RunSoundFx();
        return centerPoint;
    }

    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
        base.ApplyHit(target, damage);
        ApplyRise(target);
    }

    /// <summary>
    /// Left empty, so calls to RunSoundFx do nothing; the sound comes from the explicit base call
    /// when the effect starts.
    /// </summary>
    protected override void RunSoundFx()
    {
    }
}
