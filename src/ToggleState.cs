// The states of the pause toggle button: 0 is off (not paused).
public enum ToggleState
{
	Off = 0,
}
