/*
 * Replaces the camera's image by drawing the source texture through postMaterial's first pass onto
 * the destination. It draws a 16 by 8 grid of quads in orthographic 0..1 space. postMaterial must
 * be assigned; postShader is not read here.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]
[ExecuteInEditMode]

public class AMO_PostProcess_Base : MonoBehaviour {
	
	public Shader	postShader = null;
	public Material	postMaterial = null;
	
	// Use this for initialization
	void Start () {
		
	}
	void OnRenderImage( RenderTexture src, RenderTexture des) {
		RenderTexture.active = des;	// assign output render target
		GL.PushMatrix();
		GL.LoadOrtho();
		
		postMaterial.SetTexture("_MainTex", src);
		postMaterial.SetPass(0);

		
		GL.Begin( GL.QUADS );
		
		// Each cell spans 1/16 of the width and 1/8 of the height: cell i=3, j=2 covers x 0.1875
		// to 0.25 and y 0.25 to 0.375.
		float divW = 1.0f / 16.0f;
		float divH = 1.0f / 8.0f;

		for ( int i=0; i<16; i++) {
			for ( int j=0; j<8; j++) {
				float fX1 = (float)i / 16.0f;
				float fY1 = (float)j / 8.0f;
				
				// Texture v is 1 minus the vertex y, so the image is flipped vertically as it is
				// copied.
				GL.TexCoord2( fX1,			1-(fY1+divH) );
				GL.Vertex3( fX1,			fY1+divH,		0.1f);
				
				GL.TexCoord2( fX1+divW,		1-(fY1+divH) );
				GL.Vertex3( fX1+divW,		fY1+divH,		0.1f);
				
				GL.TexCoord2( fX1+divW,		1-(fY1) );
				GL.Vertex3( fX1+divW,		fY1,			0.1f);
				
				GL.TexCoord2( fX1,			1-(fY1) );
				GL.Vertex3( fX1,			fY1,			0.1f);
			}
		}
		GL.End();
		GL.PopMatrix();
	}
}
