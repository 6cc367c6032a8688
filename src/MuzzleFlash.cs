using UnityEngine;

/// <summary>
/// 무기의 총구에서 점멸하는 화염 효과를 구현.
/// </summary>
public class MuzzleFlash : MonoBehaviour
{


	private	bool					m_IsPlaying		= false;
	private	MeshRenderer[]			m_childRenderers= null;
	
	
	
	void	Start()
	{
		m_childRenderers		= GetComponentsInChildren<MeshRenderer>();
		SetRenderFlag( false );
		// Set to play once so isPlaying turns false and Update can hide the meshes.
		animation.wrapMode	= WrapMode.Once;	// default 값은 loop 라서...
	}
	
	
	void	Update()
	{
		if ( m_IsPlaying && animation.isPlaying == false )
		{
			SetRenderFlag( false );
		}
	}
	
	
	/// <summary>
	/// [Do not Call Directly] 무기에서 발사할 때 호출된다
	/// </summary>
	public void		Fire()
	{
        SetRenderFlag(true);
        animation.Play();
    }
	
	
	private	void	SetRenderFlag( bool flag )
	{
		m_IsPlaying		= flag;
		// Fire can come before Start, so the renderers are gathered here if still missing.
		if ( null == m_childRenderers )
		{
			m_childRenderers = GetComponentsInChildren<MeshRenderer>() as MeshRenderer[];
		}
		
		foreach ( MeshRenderer renderer in m_childRenderers )
		{
			renderer.enabled = flag;
		}
	}
}
