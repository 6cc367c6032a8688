// Result codes of the item level-up answer (invenAction inchen): 0 success, 1 and 2 failed tries, negatives refused.
public enum PktRecvErrorCode
{
	NoError = 0,
	failed_enchant_with_reward = 1,
	failed_enchant_without_reward = 2,
	not_enough_leaf = -101,
	no_levelup_item = -203,
}
