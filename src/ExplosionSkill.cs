/*
 * Area explosion that plays its effect and sound once at the start and stuns every character it
 * hits after the base damage.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Animus/Skill/Explosion Skill")]
public class ExplosionSkill : NovaSkill {

	[SerializeField]
	private float m_stunTime = 2;
	
	protected override Vector3 OnAffectStartVisualEffect()
    {
        Vector3 moveDest = GetWeaponEffectTrans().position;
        // The effect is placed at the weapon's effect point, lowered to the owner's ground height.
        moveDest.y = ownerChar.transform.position.y;

        AniEffect.Generate(moveDest, GetEffectRotate(), m_aniEffectPaths[0]);

        // The base sound runs here, once per cast, and not through RunSoundFx, which is left empty
        // below.
        base.RunSoundFx();
        // Returns Vector3.zero in place of an effect point.
        return Vector3.zero;
	}

	protected override void ApplyHit (BaseCombatAgent target, int damage)
	{
		base.ApplyHit(target, damage);
		ApplyStun(target, m_stunTime);
	}	
	
    protected override void RunSoundFx()
    {
		//스킬 액션에서 호출하면, 공격당할때마다 재생으로 중복으로 반복실행된다.
    }
}
