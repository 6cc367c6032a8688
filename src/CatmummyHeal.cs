/*
 * Mob heal that collects every character in range of the owner's current target, or of the owner
 * itself when it has no target, and leaves the caster out. Hits apply no damage and only show a
 * heal effect on each target. The amount comes from CalcDamage, which is driven by the caster's
 * defence.
 */
using UnityEngine;
using System.Collections.Generic;

public class CatmummyHeal : MobBaseSkill
{
	public override Vector3 GetEffectPoint()
    {
		return ownerChar.transform.position;
    }
	
	public override void GetTarget (BaseCombatAgent skillOwner, HashSet<BaseCombatAgent> targetList)
	{
		Vector3 pos = Vector3.zero;
		if(skillOwner.target)
		{
			pos = skillOwner.target.transform.position;
		}
		else
		{
			pos = GetEffectPoint();
		}
		
		SystemManager.Instance.characterSceneMain.npcMgr.ScanInRange(pos,
                                                                 	 m_range,
                                                                 	 targetList); // 회복스킬은 공격대상이 아닌 스캔을 사용한다.
		
		// At most one entry is the caster. Returning right after Remove means the enumerator is
		// never advanced after the set changes.
		foreach(BaseCombatAgent target in targetList)
		{
			if(target == ownerChar.m_combatAgent) // 본인은 목록에서 제거
			{
				targetList.Remove(target);
				return;
			}
		}
	}
	
	public override void RunComlexEffect()
	{
		Vector3 pos = GetEffectPoint();
        Quaternion rotate = GetEffectRotate();
        GameObject effectObj = ComplexEffect.Generate(pos, rotate, m_aniEffectPaths[0]);
		// Parented to the caster so the cast effect follows it.
		effectObj.transform.parent = ownerChar.transform;
	}

    protected override void OnHitAffectVisualEffect(BaseCombatAgent target, int damage)
    {
		if(target)
		{
			base.OnHitAffectVisualEffect(target, damage);
			
			Vector3 pos = target.m_CharInfo.actorCollider.GetDamagePoint(ownerChar.transform);
			Quaternion rotate = target.transform.rotation;
			GameObject effectObj = ComplexEffect.Generate(pos, rotate, m_aniEffectPaths[1]);
			// Parented to the healed target so the effect moves with it.
			effectObj.transform.parent = target.transform;
		}
    }

    /// <summary>
    /// Left empty so healed characters take no hit damage.
    /// </summary>
    protected override void ApplyHit(BaseCombatAgent target, int damage)
    {
		
    }
    public override int CalcDamage(float nomalDamage)
    {
        // 고양이 미라의 스킬 데미지는 시전자의 방어력 영향을 받는다
        return m_damageFormula(m_level, ownerChar.parameter.DefencePoint, m_Damage_Param1, m_Damage_Param2);
    }
}
