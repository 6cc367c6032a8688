// Which of a character's weapons: the one its skills use.
public enum Weapon_Slot
{
	SKILL_SLOT = 1,
}
