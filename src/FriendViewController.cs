/*
 * Switches the scene between normal play and a character view. Enabling turns on the background
 * camera, sets the main camera's clear flags to Depth, and aims the temporary view at a target
 * transform with configured height, pitch, yaw and distance. Disabling reverses these steps and
 * restores Skybox clearing. An optional effect transform is detached from the main camera while
 * the view is on and reattached afterwards.
 */
using UnityEngine;

public class FriendViewController : MonoBehaviour
{
	[SerializeField] private Camera	m_bgCamera;
	private TempViewCamCtrler m_tempViewCtrl;

	[SerializeField] private Vector3 m_viewTranslate;
	[SerializeField] private float m_costumeHeight = 1.2f;
	[SerializeField] private float m_costumePitch;
	[SerializeField] private float m_costumeYaw;
	[SerializeField] private float m_costumeDistance;
	
	[SerializeField] private Transform		m_camAttachedBGEffect = null;

	protected Camera BackgroundCamera
	{
		get
		{
			// Falls back to the camera on this object when none is assigned.
			if(m_bgCamera == null)
				m_bgCamera = camera;
			
			return m_bgCamera;
		}
	}


	protected TempViewCamCtrler TempViewCtrler
	{
		get
		{
			if(m_tempViewCtrl == null)
				m_tempViewCtrl = Camera.main.GetComponent<TempViewCamCtrler>();
			
			return m_tempViewCtrl;
		}
	}

	private void Start()
	{
		BackgroundCamera.enabled = false;
	}

	public void EnableFriendView (Transform friendplane)
	{
		EnableFriendView(friendplane, Vector3.zero);
	}
	
	public void EnableFriendView (Transform friendplane, Vector3 viewTranslate)
	{
		DetachCamBGEffect();
		
		TempViewCtrler.ReleaseTempView();

		m_bgCamera.enabled = true;
		
		TempViewCtrler.camera.clearFlags = CameraClearFlags.Depth;
		
		Vector3 camTarget = friendplane.transform.position;
		camTarget.y += m_costumeHeight;
		
		Rect pixelRect = Camera.main.pixelRect;
		
		float screenRatio = UIManager.instance.TargetResolution.x / UIManager.instance.TargetResolution.y;
		float cameraRatio	= pixelRect.width / pixelRect.height;
		
		// Example: a 16:9 target (about 1.778) shown through a 4:3 camera (about 1.333) gives
		// (1.778/1.333)*0.5, about 0.667, which scales the x offset.
		float translateRatio = (screenRatio/cameraRatio)*0.5f;
		
		Vector3 tanslate;
		// A zero offset means the serialized m_viewTranslate is used.
		if (viewTranslate == Vector3.zero)
		    tanslate = m_viewTranslate;
		else
			tanslate = viewTranslate;
		tanslate.x *= translateRatio;

		TempViewCtrler.SetTempView(tanslate, camTarget, m_costumePitch, m_costumeYaw, m_costumeDistance, true, pixelRect);
	}

	public void DisableFriendView ()
	{
		m_bgCamera.enabled = false;
		TempViewCtrler.ReleaseTempView();
		TempViewCtrler.camera.clearFlags = CameraClearFlags.Skybox;
		
		AttachCamBGEffect();
	}
	
	private void AttachCamBGEffect()
	{
		if(m_camAttachedBGEffect == null)
			return;
		
		m_camAttachedBGEffect.parent = Camera.main.transform;
	}

	private void DetachCamBGEffect()
	{
		if(m_camAttachedBGEffect == null)
			return;
		
		m_camAttachedBGEffect.parent = null;
	}
}
