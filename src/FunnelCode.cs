// Funnel step codes the mission clear sends through SendFunnelSR (the other steps are sent as plain numbers).
public enum FunnelCode
{
	FINISH_2_5 = 8,
	FINISH_3_5 = 13,
	FINISH_4_5 = 17,
	FINISH_5_5 = 22,
}
