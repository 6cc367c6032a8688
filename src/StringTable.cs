// Rows of the popup message table (popup.csv) named by the town scene.
public static class StringTable
{
	public static class ID
	{
		public const int SYSTEM_MESSAGE_9102 = 9102;
	}
}
