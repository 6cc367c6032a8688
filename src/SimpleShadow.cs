/*
 * Keeps the shadow plate under the centre bone by copying the bone's x and z while keeping its own
 * height.
 */
using UnityEngine;

/// <summary>
/// 단순하게 중심 본을 따라가며 그림자 이미지를 플레이트에 출력한다. 
/// </summary>
public class SimpleShadow : MonoBehaviour 
{
	[SerializeField]
	private Transform m_centerbone = null;
	
	private bool	m_shadowTracking = false;
	
	private float m_LastUpdate = 0f;
	
	public Transform centerbone
	{
		get
		{
			return m_centerbone;
		}
	}
	
	public bool shadowTracking
	{
		get
		{
			return m_shadowTracking;
		}
		set
		{
			m_shadowTracking = value;
		}
	}
	
	void Start ()
	{
		if (SystemManager.Instance.bundleLoadSystem.packageMode)
		{
			// In package mode the shared shadow material replaces the renderer's material, but
			// only when the loader returns one.
			Material mtrAlpha = SystemManager.Instance.bundleLoadSystem.shareDataLoader.GetShadowMaterial();
			
			if (mtrAlpha != null)
			{
				renderer.sharedMaterial = mtrAlpha;
			}
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (gameObject == null)
		{
			return;
		}
		
		Renderer myRenderer = renderer;
		Transform trans = transform;
		// Tracking needs m_centerbone to be assigned, because it is read without a null check.
		if (m_shadowTracking == false || myRenderer == null || trans == null || myRenderer.enabled == false)
		{
			return;
		}
		
		// Uses unscaled real time, so the shadow still follows when timeScale is changed, at most
		// once every 0.01 seconds.
		float time = Time.realtimeSinceStartup;
		if (time - m_LastUpdate > 0.01f)
		{
			Vector3 position = trans.position;
			position.x = m_centerbone.position.x;
			position.z = m_centerbone.position.z;
			trans.position = position;
			
			m_LastUpdate = time;
		}
	}
}
