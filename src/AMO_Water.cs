/*
 * Animates three texture offsets on this object's material, for _MainTex, _PatTex and _BumpMap,
 * every frame. Each layer moves around a circle with its own period and radius, plus its velocity
 * times the frame's deltaTime. Per-layer timers wrap at their period, and the circle sets both
 * offset components, replacing the values copied from the material at Start.
 */
using UnityEngine;

public class AMO_Water : MonoBehaviour {
	
	public Vector2	water1Velocity = new Vector2(0.0f,0.0f);
	public Vector2	water2Velocity = new Vector2(0.0f,0.0f);
	public Vector2	waterNormalVelocity = new Vector2(0.0f,0.0f);
	
	/// <summary>
	/// water1RepeatedTime is the period in seconds of one loop and water1RepeatedOffset the
	/// circle's radius in texture units; the other two layers follow the same pattern.
	/// </summary>
	public float	water1RepeatedTiled = 0.1f;
	public float	water1RepeatedOffset = 0.5f;
	public float	water1RepeatedTime = 3.0f;
	
	public float	water2RepeatedTiled = 0.1f;
	public float	water2RepeatedOffset = 0.5f;
	public float	water2RepeatedTime = 5.0f;
	
	public float	waterNormalRepeatedTiled = 0.1f;
	public float	waterNormalRepeatedOffset = 0.5f;
	public float	waterNormalRepeatedTime = 5.0f;
	
	Renderer	m_render;
	Material	m_material;

	/// <summary>
	/// Per-layer phase timers, each kept between 0 and its period by SetWaterSetting.
	/// </summary>
	float	m_tWater1;
	float	m_tWater2;
	float	m_tWaterNormal;
	
	Vector2	m_offsetWater1;
	Vector2	m_offsetWater2;
	Vector2	m_offsetWaterNormal;
	
	// Use this for initialization
	void Start () {
		m_tWater1 = 0.0f;
		m_tWater2 = 0.0f;
		m_tWaterNormal = 0.0f;
		
		m_render = transform.renderer;
		
		if ( m_render != null ) {
			m_material = m_render.material;
		
			if ( m_material != null ) {
				m_offsetWater1 = m_material.GetTextureOffset("_MainTex");
				m_offsetWater2 = m_material.GetTextureOffset("_PatTex");
				m_offsetWaterNormal = m_material.GetTextureOffset("_BumpMap");
			}
		}

	}
	
	// Update is called once per frame
	void Update () {
		SetWaterSetting();
	}
	void SetWaterSetting() {
		Vector2 offset1;
		Vector2 offset2;
		Vector2 offsetNormal;
		
		offset1 = m_offsetWater1;
		
		m_tWater1 += Time.deltaTime;
		// Subtracting keeps the leftover time: with a period of 3 and the timer at 3.02, it
		// becomes 0.02.
		if ( m_tWater1 > water1RepeatedTime ) m_tWater1 -= water1RepeatedTime;
		// The phase t/period*2π covers the full circle once per period: t 0.75 of a 3 second
		// period gives π/2, so x = 1 * 0.5 = 0.5 and y = 0.
		offset1.x = Mathf.Sin( m_tWater1 / water1RepeatedTime * Mathf.PI * 2.0f ) * water1RepeatedOffset;
		offset1.y = Mathf.Cos( m_tWater1 / water1RepeatedTime * Mathf.PI * 2.0f ) * water1RepeatedOffset;
		// Velocity is scaled by this frame's deltaTime only, so it adds a small shift on top of
		// the circle position.
		offset1 += water1Velocity * Time.deltaTime;
		
		offset2 = m_offsetWater2;
		
		m_tWater2 += Time.deltaTime;
		if ( m_tWater2 > water2RepeatedTime ) m_tWater2 -= water2RepeatedTime;
		offset2.x = Mathf.Sin( m_tWater2 / water2RepeatedTime * Mathf.PI * 2.0f ) * water2RepeatedOffset;
		offset2.y = Mathf.Cos( m_tWater2 / water2RepeatedTime * Mathf.PI * 2.0f ) * water2RepeatedOffset;
		offset2 += water2Velocity * Time.deltaTime;

		offsetNormal = m_offsetWaterNormal;
		
		m_tWaterNormal += Time.deltaTime;
		if ( m_tWaterNormal > waterNormalRepeatedTime ) m_tWaterNormal -= waterNormalRepeatedTime;
		offsetNormal.x = Mathf.Sin( m_tWaterNormal / waterNormalRepeatedTime * Mathf.PI * 2.0f ) * waterNormalRepeatedOffset;
		offsetNormal.y = Mathf.Cos( m_tWaterNormal / waterNormalRepeatedTime * Mathf.PI * 2.0f ) * waterNormalRepeatedOffset;
		offsetNormal += waterNormalVelocity * Time.deltaTime;
		
		// The offsets are computed even without a material and written only when one exists.
		if ( m_material != null ) {
			m_material.SetTextureOffset("_MainTex", offset1);	// do set offset
			m_material.SetTextureOffset("_PatTex", offset2);
			
			m_material.SetTextureOffset("_BumpMap", offsetNormal);
		}
	}
}
