using UnityEngine;
using System;

/// <summary>
/// 포인트/피챰러터 터치의 처리를 담당한다
/// 기본적으로 이동인풋에 대한 처리는 Floating Joycon이 담당하므로, On/Off를 받는식으로 처리해준다.
/// </summary>
[Serializable]
public class PointInputMessage
{
	public PointInputType m_state = PointInputType.down;
	public float m_wheelfactor = 0;
	public int m_index = -1;

	public Vector3 m_lastPoint = Vector3.zero;
	public Vector3 m_currentPoint = Vector3.zero;	// Screen Point not W
	
	public PointInputMessage()
	{
		
	}
}

/// <summary>
/// Handles taps and the zoom wheel; movement itself comes from the floating joystick.
/// </summary>
public class PickInputHandler : PointInputHandler
{	
	private BaseCharInfo m_CharInfo = null;
	
	private QuarterViewCamCtrler m_camCtrler = null;
	
	[SerializeField]
	private float m_zoomDistanceMin = 4f;
	
	[SerializeField]
	private float m_zoomDistanceMax = 10f;
	
	private BaseCharInfo charInfo
	{
		get
		{
			// Stays null until the user exists, then is cached.
			if (m_CharInfo == null && SystemManager.Instance.userInfo.user != null)
			{
				m_CharInfo = SystemManager.Instance.userInfo.user;
			}
			return m_CharInfo;
		}
	}
	
	// 유저 방향 조이스틱과 공격 버튼이 Down 상태인지 체크한다.
	protected virtual bool ZoomAvailable
	{
		// Zoom is blocked while the attack button is held. This assumes the user's controller is a
		// UserController.
		get
		{
			if (((UserController)charInfo.actorCtrler).LastBtnState == true)
			{
				return false;
			}

			return true;
		}
	}

	#region Inherited From InputHandler
	protected override void Init ()
	{
		m_camCtrler = UnityEngine.Camera.main.GetComponent<QuarterViewCamCtrler>();
	}
	
	protected override void HandleMessage(PointInputMessage inputMsg)
	{
		switch(inputMsg.m_state)
		{
		case PointInputType.down:
			ProcessDown(inputMsg);
			break;
		// Double taps and moves are ignored.
		case PointInputType.doubleInput:
			break;
		case PointInputType.up:
			ProcessUp(inputMsg);
			break;
		case PointInputType.move:
			break;
		case PointInputType.wheel:
			ProcessWheel(inputMsg);
			break;
		}
	}

	private void ProcessDown(PointInputMessage inputMsg)
	{
		if (charInfo.alive == false)
		{
			return ;
		}
		
		BaseContectTrigger activeTrigger = SystemManager.Instance.activeTrigger;
		if (activeTrigger != null)
		{
			// A press backs up the active trigger's click-end events, which the release then
			// checks.
			activeTrigger.BackupTriggerEventsEndClick();
		}
	}
	
	private void ProcessUp(PointInputMessage inputMsg)
	{
		if (charInfo.alive == false)
		{
			return ;
		}
		
		BaseContectTrigger activeTrigger = SystemManager.Instance.activeTrigger;
		if (activeTrigger != null)
		{
			activeTrigger.CheckTriggerEventsEndClick();
			
			// Any release over an active trigger clears every follower's following flag, whatever
			// the check returned.
			FollowerFSMAgent[] allFollowers = (FollowerFSMAgent[])FindObjectsOfType(typeof(FollowerFSMAgent));
			// We could move allFollowers tracking somewhere else so we don't have to
			// do a destructive call here, but there are currently a limited number of follower actors
			// and this only occurs on a click, so it should only affect this call (hopefully!)
			foreach (FollowerFSMAgent followerFSM in allFollowers)
			{
				followerFSM.FollowingFlagClear();
			}
		}
	}
	
	private void ProcessWheel(PointInputMessage inputMsg)
	{
		if (ZoomAvailable == true)
		{
			// The wheel factor is added to the camera distance, which is clamped to 4 to 10 by
			// default.
			m_camCtrler.m_camDistance += inputMsg.m_wheelfactor;
			if (m_camCtrler.m_camDistance < m_zoomDistanceMin)
			{
				m_camCtrler.m_camDistance = m_zoomDistanceMin;
			}
			else if (m_camCtrler.m_camDistance > m_zoomDistanceMax)
			{
				m_camCtrler.m_camDistance = m_zoomDistanceMax;
			}
		}
	}	
	#endregion
}
