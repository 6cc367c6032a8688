// Common sound ids (UISoundManager.PlayUICommonSound): enter, ok, no, popup.
public static class UICommonSoundType
{
	public const int PopUp = 3;
}
