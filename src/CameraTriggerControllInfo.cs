/*
 * Serializable camera settings for a trigger: look mode, look target, offset, move time, pitch,
 * yaw, distance and a delay after the end. Init restores every field to the same values as the
 * field initializers and sets the look target back to null.
 */
using UnityEngine;

[System.Serializable]
public class CameraTriggerControllInfo 
{
	public CameraTriggerLookType m_lookType = CameraTriggerLookType.target;
	
	public Transform	m_lookTarget;
	public float		m_lookMovingRunningtime = 2.0f;
	public Vector3		m_lookOffset = new Vector3(0, 1.2f, 0);
	
	public float m_Pitch = 45f;
	public float m_Yaw = 0f;
	public float m_camDistance = 6.0f;
	public float m_afterEnd_Delay = 1.0f;
	
	public void Init()
	{
		m_lookType = CameraTriggerLookType.target;
		
		m_lookTarget = null;
		m_lookMovingRunningtime = 2.0f;
		m_lookOffset = new Vector3(0, 1.2f, 0);
		
		m_Pitch = 45f;
		m_Yaw = 0f;
		m_camDistance = 6.0f;
		m_afterEnd_Delay = 1.0f;
	}
}
