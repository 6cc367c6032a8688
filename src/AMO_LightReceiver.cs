/*
 * Each frame, writes the blended probe color and direction at this object's position into its
 * material's _PLightColor and _PLightDir; without a renderer nothing is set.
 */
using UnityEngine;

public class AMO_LightReceiver : MonoBehaviour {
	
	Transform	m_transform;
	
	Renderer	m_render;
	
	Material	m_material;
	
	// Use this for initialization
	void Start () {
		m_transform = transform;
		m_render = transform.renderer;
		
		if ( m_render != null ) {
			// Renderer.material gives this object its own material instance, so the values set in
			// Update do not reach other objects.
			m_material = m_render.material;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if ( m_material != null ) {
			AMO_LightProbeList.CalculateLerp(m_transform.position);
			
			m_material.SetColor("_PLightColor", AMO_LightProbeList.GetLerpColor());
			m_material.SetVector("_PLightDir", AMO_LightProbeList.GetLerpVector());
		}
	}
}
