// The states of a two-state toggle button (its StateNum): 0 is off.
public enum STATE
{
	OFF = 0,
}
