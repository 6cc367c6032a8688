/*
 * Positions the main camera each LateUpdate on a fixed ray from a pinned transform, which defaults
 * to the main player character, and keeps cached frustum planes for visibility tests. The pinned
 * point is raised by m_viewHeight. The camera sits m_camDistance along m_camRayDirection and looks
 * back at that point, and camOffsetPos, written by effects such as the vibration shake, shifts
 * both camera and look point.
 */
using UnityEngine;

public class QuarterViewCamCtrler : MonoBehaviour
{
    // member
	private Transform			m_pinPointTransform;

	public float				m_viewHeight;
	public Vector3				m_camRayDirection;
	public float				m_camDistance = 6.0f;

	/// <summary>
	/// Captured in Start as the reference for the lowering rule in UpdateCtrl.
	/// </summary>
	private float				m_originCamDist = 0.0f;

	[SerializeField]
	private Vector3				m_camOffsetPos = Vector3.zero;

	private Vector3				m_oldPos = Vector3.zero;
	private Plane[] 			m_planes = null;
	private Vector3				m_lookPos;

public	Transform				pinPointTransform
									{ get{ if( m_pinPointTransform == null && SystemManager.Instance.sceneMain != null )
									{ CharacterSceneMain mainScene = SystemManager.Instance.characterSceneMain; if( mainScene.mainPC != null ) m_pinPointTransform = mainScene.mainPC.transform; }
									return m_pinPointTransform; } }
public	Vector3					camOffsetPos	{ get{ return m_camOffsetPos; } set{ m_camOffsetPos = value; } }

public  Vector3					lookPos			{ get { return m_lookPos; } }

void Start()
{
	m_originCamDist = m_camDistance;
}

void LateUpdate()
{
	UpdateFrustumPlanes();
	
	if ( pinPointTransform != null )
	    UpdateCtrl();
}

public void UpdateCtrl()
{
	Vector3 pinPoint = pinPointTransform.position;
	pinPoint.y += m_viewHeight;
	Vector3 camDirection = m_camRayDirection;
	Ray ray = new Ray(pinPoint, camDirection );
	
	// Ray normalises its direction, so only the direction of m_camRayDirection matters; the length
	// comes from m_camDistance.
	Vector3 camPosition = ray.GetPoint(m_camDistance);
    
	if(m_camDistance < m_originCamDist)
	{
		// Once zoomed in below the start distance, the camera drops by an eighth of that distance:
		// 6 / 8 = 0.75 with the default.
		camPosition.y -= m_originCamDist/8;
	}
	
	Camera.main.transform.position = camPosition + m_camOffsetPos;
	
	m_lookPos = pinPoint + m_camOffsetPos;
	Camera.main.transform.LookAt(m_lookPos);
}
	
/// <summary>
/// Recomputes planes only when this transform moved; TestFrustumInside computes them itself when
/// none were computed yet (a sector can be tested before the first LateUpdate).
/// </summary>
public	void UpdateFrustumPlanes()
{
	if( m_oldPos == transform.position )
		return;

	m_oldPos = transform.position;
			
	// The planes come from this object's camera, while UpdateCtrl moves Camera.main.
	m_planes = GeometryUtility.CalculateFrustumPlanes( camera );
}
	
public	bool TestFrustumInside( Bounds bound )
{
	if( m_planes == null ) m_planes = GeometryUtility.CalculateFrustumPlanes( camera );
	return GeometryUtility.TestPlanesAABB( m_planes, bound );
}
}
