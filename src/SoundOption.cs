/// <summary>
/// The player's volumes, each 0 to 1, and whether music plays.
/// </summary>
public class SoundOption
{
	public float SFXVolume = 1.0f;
	public float BGMVolume = 1.0f;
	public bool bgmOn = true;
}
