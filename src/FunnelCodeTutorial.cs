// Funnel step codes the tutorial sends through SendFunnelSR.
public enum FunnelCodeTutorial
{
	SkillUpgrade = 14,
}
