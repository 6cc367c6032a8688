/*
 * Picks the shadow technique from the graphics shadow quality option. Low hides the plane shadow
 * and disables the projector. Mid shows the plane shadow and disables the projector. Any other
 * value is recorded, but nothing is changed. Start applies the option once. Update re-applies it
 * only while the SimpleShadow is tracking and the option has changed. The quality is cached,
 * starting at Mid, so when the option is Mid at Start the scene's setup is left as it is.
 */
using UnityEngine;

public class ShadowSelector : MonoBehaviour
{
	private Transform m_centerbone = null;
	private Projector m_projector = null;
	
	private PlaneMeshMake m_planeShadow = null;
	private SimpleShadow m_simpleShadow = null;
	
	private float m_LastUpdate = 0f;
	
	private GraphicsOption.Quality	m_shadowOption = GraphicsOption.Quality.Mid;
	
	/// <summary>
	/// The lookup is cached after the first success and repeated while it returns null.
	/// </summary>
	private Projector projector
	{
		get 
		{ 
			if (m_projector == null)
			{
				m_projector = gameObject.GetComponent<Projector>();
			}
			return m_projector;
		}
	}
	
	private PlaneMeshMake planeShadow
	{
		get
		{
			if (m_planeShadow == null)
			{
				m_planeShadow = gameObject.GetComponentInChildren<PlaneMeshMake>();
			}
			return m_planeShadow;
		}
	}
	
	private SimpleShadow simpleShadow
	{
		get
		{
			if (m_simpleShadow == null)
			{
				// Looked up on the plane shadow object, so it needs planeShadow to be found first.
				m_simpleShadow = planeShadow.GetComponent<SimpleShadow>();
			}
			return m_simpleShadow;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		Reset();
	}
	
	public void Reset()
	{
		GraphicsOption.Quality shadowQ = SystemManager.Instance.optionManager.GraphicsOption.ShadowQuality;
		if (m_shadowOption == shadowQ)
		{
			return;
		}
		
		m_shadowOption = shadowQ;

		switch (m_shadowOption)
		{
		case GraphicsOption.Quality.Low:
			planeShadow.gameObject.SetActive(false);
			projector.enabled = false;
			break;
		case GraphicsOption.Quality.Mid:
			planeShadow.gameObject.SetActive(true);
			projector.enabled = false;
			break;
		}
	}
	
	void Update()
	{
		SimpleShadow shCmpnt = simpleShadow;
		if (shCmpnt && shCmpnt.shadowTracking)
		{
			UpdateOption();
		}
	}	
	
	private void UpdateOption()
	{
		GraphicsOption.Quality shadowQ = SystemManager.Instance.optionManager.GraphicsOption.ShadowQuality;
		if (m_shadowOption == shadowQ)
		{
			return;
		}
		Reset();
	}
	
	private void UpdateCenterbone () 
	{
		if (m_centerbone == null)
		{
			return;
		}
		
		if (projector.enabled == false)
		{
			return;
		}
		
		float time = Time.realtimeSinceStartup;
		if (time - m_LastUpdate > 0.01f)
		{
			Vector3 position = transform.position;
			position.x = m_centerbone.position.x;
			position.z = m_centerbone.position.z;
			transform.position = position;
			
			m_LastUpdate = time;
		}
	}
}
