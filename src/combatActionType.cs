// What a combat state decided to do this step (and, for the no-action cases, why).
public enum combatActionType
{
	None = 0,
	NoCombat = None,
	STOP = None,

	Attack,
	ATTACK_COMMON = Attack,

	SkillA,
	Skill1 = SkillA,
	SKILL_1 = SkillA,
	SkillB,
	Skill2 = SkillB,
	SKILL_2 = SkillB,
	UltSkill,
	Skill3 = UltSkill,
	SKILL_3 = UltSkill,

	Combo,
	Move = Combo,
	MOVE_FORWARD = Combo,
	TargetOutofRange = Combo,

	Away,
	Escape = Away,

	FIND_TARGET,

	SceneMaRun,
	ChaseTarget,
	Holding,
	WaitAttackSpeed,
	NoTargetLost,
	RetargetFailed,
	TargetNotEnemy,
	SceneMainNull,
	IsMissionEnd,
	Attacking_or_SkillRun,
}
