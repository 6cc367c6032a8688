// How a tapped icon is handled by the panel it opens.
public enum IconHandleMode
{
	None = 0,
}
