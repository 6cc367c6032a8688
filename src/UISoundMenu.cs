// Screen sound ids (UISoundManager.PlayUIAdditionalSound) under the names the result panels use.
public static class UISoundMenu
{
	public const int Result_11 = (int)UITownSceneSound.LevelUp;
}
