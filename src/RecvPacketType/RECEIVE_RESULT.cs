// Result code of a packet answer as the answer callbacks compare it (0 is success).
namespace RecvPacketType
{
	public static class RECEIVE_RESULT
	{
		public const int RESULT_SUCCESS = 0;
	}
}
