/*
 * Maps formula type enums to static delegates, building both dictionaries lazily on the first
 * lookup. The damage and heal formulas share the shape base * (p0 + level * p1), truncated to int.
 * The MP formula is p0 * (1 + level * p1).
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillParamCalculation
{
	// 스킬 데미지 계산 함수
	static Dictionary<SkillDamageFormulaType, SkillDamageFormula> s_dmgFormulaDict;
	static Dictionary<SkillMPFormulaType, SkillMPFormula> s_mpFormulaDict;

	static bool s_init = false;
	/// <summary>
	/// Both lookups call this first, so the dictionaries exist before any indexing.
	/// </summary>
	static void StaticInit() {
		if (s_init == false) {
			s_init = true;
			s_dmgFormulaDict = new Dictionary<SkillDamageFormulaType, SkillDamageFormula>();
			s_dmgFormulaDict[SkillDamageFormulaType.Default] = Damage_Default;
			s_dmgFormulaDict[SkillDamageFormulaType.Default_Heal] = Heal_Default;

			s_mpFormulaDict = new Dictionary<SkillMPFormulaType, SkillMPFormula>();
			s_mpFormulaDict[SkillMPFormulaType.Default] = MP_Default;
		}
	}

	// 스킬 구조체 타입을 입력 받아 스킬 데미지 계산 delegate 를 얻는다.
	public static SkillDamageFormula GetDamageFormula(SkillDamageFormulaType type) {
		StaticInit();
		// A type not registered in StaticInit makes the Dictionary indexer throw
		// KeyNotFoundException.
		return s_dmgFormulaDict[type];
	}

	// 스킬 구조체 타입을 입력 받아 스킬 MP 계산 delegate 를 얻음
	public static SkillMPFormula GetMPFormula(SkillMPFormulaType type) {
		StaticInit();
		return s_mpFormulaDict[type];
	}
	
	
	/// <summary>
	/// Needs at least two params. Example: level 3, base 100 and params {1.0, 0.1} give 100 * (1.0
	/// + 0.3) = 130.
	/// </summary>
	static int Damage_Default(int level, float baseDmg, params float[] dmgparam) {
		return (int)(baseDmg*(dmgparam[0]+(level*dmgparam[1])));
	}
	
	/// <summary>
	/// Same shape as the damage formula, but scaled by the caster's defence point instead of base
	/// damage.
	/// </summary>
	static int Heal_Default(int level, float defencePoint, params float[] healparam) {
		return  (int)(defencePoint*(healparam[0]+(level*healparam[1])));
	}
	
	static int MP_Default(int level, params float[] mpparam) {
		// Example: level 2 and params {10, 0.5} give 10 * (1 + 1.0) = 20. p1 is the per-level
		// fraction added to the base cost p0.
		return (int)(mpparam[0]*(1+(level*mpparam[1])));
	}
}
