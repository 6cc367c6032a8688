/// <summary>
/// The player's graphics choices; Quality values are also the option panel's radio indices.
/// </summary>
public class GraphicsOption
{
	public enum Quality
	{
		Low = 0,
		Mid = 1,
		High = 2,
	}

	public Quality ShadowQuality = Quality.Mid;
	public Quality EffectQuality = Quality.Low;
	public Quality TextureQuality = Quality.High;
}
