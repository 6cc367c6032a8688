/*
 * The same distortion pass as the twirl effect, with a larger default radius of 0.4; the angle is
 * used in radians.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Vortex")]
public class VortexEffect : ImageEffectBase
	{
	public Vector2 radius = new Vector2(0.4f, 0.4f);
	public float  angle = 50;
	public Vector2 center = new Vector2(0.5f, 0.5f);
	
	void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
		ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
		}
	}
