/*
 * Shakes the camera along one axis by writing a decaying, sign-alternating offset into
 * QuarterViewCamCtrler.camOffsetPos, which that controller adds to the camera position and look
 * point. DoVib applies the first step at once. Update then applies one step every m_fInterval
 * seconds until the amplitude goes negative and the offset is zeroed.
 */
using UnityEngine;

public enum CAM_VIB_TYPE
{
Z_AXIS_ONLY = 0,
Y_AXIS_ONLY,
X_AXIS_ONLY,
}
public class CameraVibrationEffect : MonoBehaviour
{
// member
	[SerializeField] CAM_VIB_TYPE	vibType = CAM_VIB_TYPE.Z_AXIS_ONLY;

	private float					m_fVibValue;
	private float					m_fVibDir = 1.0f;
	private bool					m_bOn;
	private float					m_fLastUpdate;
		
	public	float					m_fInitAmplitude = 0.06f;
	public	float					m_fAmpDecValue = 0.008f;
	public	float					m_fInterval = 0.05f;

	private QuarterViewCamCtrler	m_camCtrler = null;
public	QuarterViewCamCtrler		camCtrler { get{ if( m_camCtrler == null ) m_camCtrler = gameObject.GetComponent<QuarterViewCamCtrler>(); return m_camCtrler; } }
		
void					Start()
{
	m_camCtrler = gameObject.GetComponent<QuarterViewCamCtrler>();
}

void					Update()
{
	if( m_bOn )
	{
		float updateTime = Time.time;
		// Steps follow Time.time, so they slow or stop with timeScale and happen at most once per
		// frame.
		if(updateTime - m_fLastUpdate > m_fInterval)
		{
			UpdateVibType0();
			m_fLastUpdate = updateTime;
		}
	}
}

public	void			DoVib()
{
	m_fVibValue = m_fInitAmplitude;
	
	VibOnoff( true );
	UpdateVibType0();

	m_fLastUpdate = Time.time;
}

void					VibOnoff( bool bOn )
{
	m_bOn = bOn;
}

void					UpdateVibType0()
{
	Vector3 offsetPos = Vector3.zero;
	float offset = m_fVibValue * m_fVibDir;

	switch(vibType)
	{
	case CAM_VIB_TYPE.X_AXIS_ONLY:
		offsetPos.x += offset;
		break;
	case CAM_VIB_TYPE.Y_AXIS_ONLY:
		offsetPos.y += offset;
		break;
	case CAM_VIB_TYPE.Z_AXIS_ONLY:
		offsetPos.z += offset;
		break;
	}

	camCtrler.camOffsetPos = offsetPos;
	
	// DoVib does not reset m_fVibDir, so a new shake can start on either side.
	m_fVibDir *= -1.0f;
	m_fVibValue -= m_fAmpDecValue;
	// With the defaults, offsets of 0.06, 0.052, … 0.004 are applied in eight steps. The value
	// then drops to about -0.004 and the offset returns to zero.
	if( m_fVibValue < 0.0f )
	{
		VibOnoff( false );
		camCtrler.camOffsetPos = Vector3.zero;
	}
}
}
