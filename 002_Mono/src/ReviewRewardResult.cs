// Result codes of the review reward answer (0 is success).
public enum ReviewRewardResult
{
	SUCCESS = 0,
	ALREADY_RECEIVED = -700,
}
