// Screen sound ids (UISoundManager.PlayUIAdditionalSound) under the names the item upgrade uses.
public static class UIAdditionalSoundType
{
	public const int item_up_success = (int)UITownSceneSound.EnchantSuccess;
	public const int item_up_failed = (int)UITownSceneSound.EnchantFailed;
}
