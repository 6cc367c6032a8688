// Why a skill level-up is refused, checked before the skillLevelUp request is sent (0 is allowed).
public enum SkillLevelUpSRResult
{
	NEED_CASH = (int)ResultCode.NOT_ENOUGH_CASH,
	MAX_LEVEL = -501,
	NEED_LEVEL_UP = -502,
}
