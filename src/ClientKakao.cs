// Client-side results of sending a Kakao message (the local resend-delay check refuses it).
public enum ClientKakao
{
	MSG_DELAY_SKIP = FriendMessageController.c_errorCode_MessageDealyLocalCheck,
}
