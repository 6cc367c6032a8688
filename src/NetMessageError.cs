// Result code of the mission end answer as the clear / fail panels compare it (0 is no error).
public enum NetMessageError
{
	NoError = 0,
}
