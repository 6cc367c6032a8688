// Screen sound ids (UISoundManager.PlayUIAdditionalSound) of the countdown panel.
public static class CountdownSoundType
{
	public const int Beep = (int)UIArenaSceneSound.StartCountdown;
}
