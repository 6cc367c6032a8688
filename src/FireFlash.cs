/*
 * Flashes a muzzle fire sprite. Play gives it a random scale and spin, restores its tint alpha and
 * shows it, and each Update then lowers the alpha until it hides the renderer. OnDestroy frees the
 * per-object material copy.
 */
using UnityEngine;

/// <summary>
/// 무기의 총구에서 점멸하는 화염 효과를 구현.
/// </summary>
public class FireFlash : MonoBehaviour
{
	void Update()
	{
		if( this.renderer.enabled)
        {
			Color c			= this.renderer.material.GetColor("_TintColor");
			// Example: starting from 255, the alpha reaches -1 on the 16th frame, which clamps to
			// 0 and hides the renderer.
			c.a				-= 16.0f;
			if( c.a <= 0)
			{
				c.a			= 0;
				renderer.enabled = false;
			}
			this.renderer.material.SetColor("_TintColor", c);
		}
	}



	public void	Play()
	{
        this.transform.localScale = Vector3.one * Random.Range( 0.5f, 1.0f);

        Vector3 euler = this.transform.localEulerAngles;
        euler.z = Random.Range(0.0f, 90.0f);
        this.transform.localEulerAngles = euler;

		// 색상 초기화
		Color c			= this.renderer.material.GetColor("_TintColor");
		c.a				= 255;
		this.renderer.material.SetColor("_TintColor", c);
		
		this.renderer.enabled = true;
	}
	

	void OnDestroy()
	{
		Renderer render = this.renderer;
		if( render.sharedMaterial != render.material )
		{
			DestroyImmediate( this.renderer.material );
		}
	}
}
