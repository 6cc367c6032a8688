namespace PublicDefine.AniEvent
{
	// How a skill animation event's damage is dealt.
	public enum SkillAniEvent_DamageType
	{
	}
}
