// The states of the pause toggle button: NNORMAL is playing (not paused).
public enum PAUSE_FLAG
{
	NNORMAL = 0,
}
