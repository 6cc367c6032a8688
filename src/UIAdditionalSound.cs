// Screen sound ids (UISoundManager.PlayUIAdditionalSound) under the names the arena and inventory use.
public static class UIAdditionalSound
{
	public const int ARENA_INTRO = (int)UIArenaSceneSound.ArenaBuzzer;
	public const int ST_INVEN_OPEN = (int)UITownSceneSound.inventoryOpen;
}
