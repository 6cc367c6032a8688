// Result codes of the arena answers that the arena panels name (0 is none).
public enum IRCS
{
	NONE = 0,
	DUPLICATE_PACKET = -20,
	HERO_RANKING_NOTI_KAKAO_ALREADY = -600,
	ARENA_RANKING_REWARD_GET_FAIL = -601,
	ARENA_RANKING_REWARD_GET_MAIL_FAIL = -602,
}
