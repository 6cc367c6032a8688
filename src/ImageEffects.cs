/*
 * Static blit helpers shared by image effects: a plain or material blit, a distortion pass that
 * feeds center, radius, rotation and texel size to the material, and an in-place separable blur.
 */
using UnityEngine;


public static class ImageEffects
	{	
	static public void Render(RenderTexture src, RenderTexture dst, Material mat)
		{
		if(mat != null)
			{
			Graphics.Blit(src, dst, mat);
			}
		else
			{
			Graphics.Blit(src, dst);
			}
		}
		
		
	static public void RenderDistortion(Material material, RenderTexture source, RenderTexture destination, float angle, Vector2 center, Vector2 radius) 
		{
		// using a trick to keep the texture aspect!
		// it will always be quadratic within the radius and
		// become oval when view from other aspects	
		Vector2 center2 = new Vector2(center.x,
			center.y * ((float)source.height/source.width));                              
		// center.y was scaled by height/width above, so on 1920x1080 a center of (0.5, 0.5)
		// becomes (0.5, 0.28125); sourceDim packs the size and then the inverse size.
		Vector4 sourceDim = new Vector4(source.width, source.height, 1.0f / (float)source.width, 1.0f / (float)source.height);
		material.SetVector("_CenterRadius", new Vector4(center2.x, center2.y, radius.x, radius.y));
		// Mathf.Cos and Mathf.Sin take the angle in radians, and the result is carried in the
		// first two channels of a Color.
		material.SetColor ("_Rotation", new Color (Mathf.Cos(angle), Mathf.Sin(angle), 0, 0));			
		material.SetVector("_SourceTexture_TexelSize", sourceDim);
		
		Graphics.BlitMultiTap (source, destination, material, 
				new Vector2(-1,-1),
				new Vector2(-1, 1),
				new Vector2( 1, 1),
				new Vector2( 1,-1));
		}
		
	
	static public void BlurRenderer(RenderTexture rendertex, int blurPixelSize, int blurIteration)
		{
		if(rendertex != null)
			{
			rendertex.filterMode = FilterMode.Bilinear;
			int renderWidth = rendertex.width;
			int renderHeight = rendertex.height;
			RenderTexture blurbuffer = RenderTexture.GetTemporary(renderWidth, renderHeight, 0);
			blurbuffer.filterMode = FilterMode.Bilinear;
			// The spread per step is blurPixelSize/382, so 3 gives about 0.00785; iteration i
			// offsets by i times that, so iteration 0 applies no offset.
			float  blurSpreadSize = blurPixelSize * 1.0f / 382.0f;
			
			var blurMaterial = new Material(Shader.Find("Hidden/FastBlurRGB"));
			blurMaterial.hideFlags = HideFlags.DontSave;
			blurMaterial.shader.maximumLOD = 200;
			
			for (int i = 0; i < blurIteration; i++) 
				{
				float iterationOffs = (i * 1.0f);
				blurMaterial.SetVector("offsets", new Vector4(0.0f, blurSpreadSize * iterationOffs, 0.0f, 0.0f));

				// Each iteration blurs vertically into the temporary buffer, then horizontally
				// back into rendertex, so the result ends up in the input texture.
				Graphics.Blit(rendertex, blurbuffer, blurMaterial);
				
				blurMaterial.SetVector("offsets", new Vector4(blurSpreadSize * iterationOffs, 0.0f, 0.0f, 0.0f));

				rendertex.DiscardContents(); // just trying to get some perf. win
				Graphics.Blit(blurbuffer, rendertex, blurMaterial);
				}
			
			RenderTexture.ReleaseTemporary(blurbuffer);
			Object.DestroyImmediate(blurMaterial);
			}
		}
	}
