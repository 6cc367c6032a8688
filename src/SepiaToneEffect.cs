/*
 * Applies the base material's shader to the whole camera image each rendered frame.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Sepia Tone")]
public class SepiaToneEffect : ImageEffectBase
	{
	void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
		Graphics.Blit (source, destination, material);
		}
	}
