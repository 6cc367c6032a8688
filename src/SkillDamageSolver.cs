/*
 * Any method taking a level, a base damage and trailing floats, and returning int, fits
 * SkillDamageFormula.
 */
using UnityEngine;

public delegate int SkillDamageFormula(int level, float baseDmg, params float[] dmgparam);

public enum SkillDamageFormulaType
{
	Default = 0,
	Default_Heal,
};
