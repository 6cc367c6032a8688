using UnityEngine;
using Xunit;

// Job 7: combat — a skill's damage and mana by its formulas, the combat rolls, the HP / MP rules.
public class CombatTests
{
	// A skill object as its prefab holds it: formula types and their parameters, at the owner's skill level.
	static BaseSkill Skill(SkillDamageFormulaType formula, float dmg1, float dmg2, float mp1, float mp2, int level)
	{
		GameObject go = new GameObject("Skill");
		go.SetActive(false);
		BaseSkill skill = go.AddComponent<BaseSkill>();
		PlayerBoot.Set(skill, "m_damageFormulaType", formula);
		PlayerBoot.Set(skill, "m_Damage_Param1", dmg1);
		PlayerBoot.Set(skill, "m_Damage_Param2", dmg2);
		PlayerBoot.Set(skill, "m_MP_Consume_Param1", mp1);
		PlayerBoot.Set(skill, "m_MP_Consume_Param2", mp2);
		skill.level = level;
		go.SetActive(true);
		return skill;
	}

	[Fact]
	public void SkillHitDealsItsFormulaDamageAndCostsItsMana()
	{
		PlayerBoot.Boot();
		EngineLoop.Run(1);
		float hit = CombatManager.CalcDamage(100f, 100f, 50f);	// attack 100 on defence 50: 100 * (100 / 50 * 25)%
		Assert.Equal(50f, hit);
		BaseSkill strike = Skill(SkillDamageFormulaType.Default, 1.5f, 0.25f, 20f, 0.5f, 3);
		Assert.Equal(112, strike.CalcDamage(hit));				// 50 * (1.5 + 3 * 0.25) = 112.5, cut to 112
		Assert.Equal(50, strike.GetMP_Consumption());			// 20 * (1 + 3 * 0.5)
		BaseSkill heal = Skill(SkillDamageFormulaType.Default_Heal, 2f, 5f, 15f, 1f, 2);
		Assert.Equal(600, heal.CalcDamage(50f));				// 50 * (2 + 2 * 5)
		Assert.Equal(45, heal.GetMP_Consumption());				// 15 * (1 + 2 * 1)
	}

	[Fact]
	public void CombatRollsKeepTheirEdges()
	{
		PlayerBoot.Boot();
		Assert.Equal(20f, CombatManager.CalcDamage(80f, 80f, 80f));	// equal attack and defence: a quarter gets through
		Assert.Equal(20f, CombatManager.CalcPositiveHP(80f, 80f));		// healing is a quarter of the attack
		float damage = 40f;
		Assert.True(CombatManager.CalcCritical(ref damage, 100f, 1.5f));	// 100% always crits, scaled by the diameter
		Assert.Equal(60f, damage);
		Assert.False(CombatManager.CalcCritical(ref damage, -1f, 1.5f));	// below 0% never crits, damage untouched
		Assert.Equal(60f, damage);
		Assert.Equal(60f, CombatManager.CheckP2PDamage(PC_JOB.NONE, PC_JOB.FIGHTER, 60f));	// not PC against PC: no factor
	}

	[Fact]
	public void ManaIsRefusedWhenShortAndAHitToZeroKills()
	{
		PlayerBoot.Boot();
		PcInfo pc = new GameObject("PC").AddComponent<PcInfo>();
		pc.parameter.curMP = 10f;
		Assert.False(pc.DecreaseMP(11));		// short: refused, mana kept
		Assert.Equal(10f, pc.parameter.curMP);
		Assert.True(pc.DecreaseMP(10));		// exactly enough: spent to 0
		Assert.Equal(0f, pc.parameter.curMP);
		pc.parameter.curHP = 30f;
		pc.DecreaseHP(29);
		Assert.True(pc.alive);
		pc.DecreaseHP(1);					// a hit landing exactly on 0 leaves the character dead
		Assert.Equal(0f, pc.parameter.curHP);
		Assert.False(pc.alive);
	}
}
