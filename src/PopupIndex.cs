// Rows of the popup message table (popup.csv) the arena panels show.
public enum PopupIndex
{
	ARENA_1 = 4051,
	ARENA_2 = 4052,
	ARENA_4 = 4054,
	ARENA_6 = 4056,
	ARENA_16 = 4066,
	ARENA_18 = 4068,
	ARENA_19 = 4069,
	ARENA_20 = 4070,
	ARENA_28 = 4078,
	ARENA_TICKET_IS_TOGGLED_ON = 4081,
	ARENA_TICKET_IS_TOGGLED_OFF = 4082,
	ARENA_TICKET_RECEIVE_FAIL = 4083,
	KAKAO_MSG_DELAY = 7030,
}
