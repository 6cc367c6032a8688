/*
 * SkillBenefitType uses -1 and 1, so default(SkillBenefitType) is 0, which names neither member.
 */
using UnityEngine;

public enum SkillRangeType
{
	Melee,
	Range,
}
public enum SkillBenefitType
{
	Negative = -1,
	Positive = 1,
}
