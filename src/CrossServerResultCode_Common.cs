// Result code shared by every packet answer (0 is success).
public enum CrossServerResultCode_Common
{
	SUCCESS = 0,
}
