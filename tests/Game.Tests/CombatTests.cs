using UnityEngine;
using Xunit;

// Job 7: combat — a skill's damage and mana by its formulas, the combat rolls, the HP / MP rules.
public class CombatTests
{
	[Fact]
	public void SkillHitDealsItsFormulaDamageAndCostsItsMana()
	{
		PcInfo pc = EffectTests.Mission("Skill");							// the main PC's skills, loaded from their prefabs by the skill system
		float hit = CombatManager.CalcDamage(100f, 100f, 50f);	// attack 100 on defence 50: 100 * (100 / 50 * 25)%
		Assert.Equal(50f, hit);
		BaseSkill strike = pc.reactor.activeSkilManager.FindSkill(0);	// 101 at level 1, its parameters from the active skill table
		Assert.Equal(75, strike.CalcDamage(hit));				// 50 * (1.5 + 1 * 0)
		Assert.Equal(10, strike.GetMP_Consumption());			// 10 * (1 + 1 * 0)
		BaseSkill heal = pc.reactor.activeSkilManager.LoadSkill(pc, 1, 102);
		heal.level = 2;										// as the skill system sets the level the server gave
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
		PcInfo pc = EffectTests.Mission("Mana");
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
