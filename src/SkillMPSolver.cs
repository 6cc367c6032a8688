/*
 * Any method taking a level and trailing floats, and returning int, fits SkillMPFormula.
 */
using UnityEngine;

public delegate int SkillMPFormula (int level, params float[] mpparam);

public enum SkillMPFormulaType
{
	Default = 0,
};
