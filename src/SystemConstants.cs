/// <summary>
/// Game rule values. Most are sent by the server at start (LogoAndLoginSceneMain fills them in);
/// the rest are fixed for this client.
/// </summary>
public static class SystemConstants
{
	public static class Cost
	{
		public static int expeditionTicket = 0;
		public static int arenaTicket = 0;
		public static int missionStamina = 0;
		// A start with a recommended helper: fixed for this client, not sent by the server.
		public static int rcmdFriendStamina = 5;
		public static int uberRcmdFriendStamina = 5;
	}

	/// <summary>
	/// Seconds.
	/// </summary>
	public static class Time
	{
		public static int ticketRecharge = 0;
		public static int staminaRecharge = 0;
		public static int arenaGlobalRankingRefreshDelay = 0;
	}

	public static class User
	{
		public static int maxLevel = 0;
	}

	/// <summary>
	/// Caramel prices.
	/// </summary>
	public static class ItemPrice
	{
		public static int resurrection = 0;
		public static int itemLevelReset = 0;
		public static int evolutionUnlockDisabled = 0;
		public static int evolutionImmediate = 0;
		public static int evolutionCaramelFriend = 0;
		public static int townMigration = 0;
	}

	public static class Chance
	{
		public static int evolutionFailBonus = 0;
	}

	public static class Network
	{
		/// <summary>
		/// The game's number on the developer's notice and help pages.
		/// </summary>
		public const int gameCode = 18;
	}
}
