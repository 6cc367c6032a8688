// Item codes the scripts test for: no item, and the two jewels.
public enum ItemCode
{
	NULL = 0,
	Jewel_Mono = 3001,
	Jewel_Combi = 3002,
}
