// The three characters a guard mission protects, as indexes of the rule's protected actors.
public enum GUARDED_MONSTER_INDEX
{
	TARGET_ONE = 0,
	TARGET_TWO,
	TARGET_THREE,
}
