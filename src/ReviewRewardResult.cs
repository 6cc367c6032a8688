// Result codes of the review reward answer (0 is success).
public enum ReviewRewardResult
{
	ALREADY_RECEIVED = -700,
}
