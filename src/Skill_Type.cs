// Whether a skill is used from a slot (active) or always applies (passive); the server and the skill list send the number.
public enum Skill_Type
{
	ACTIVE = 0,
	active = ACTIVE,
	SKILL_ACTIVE = ACTIVE,

	PASSIVE = 1,
	Passive = PASSIVE,
}
