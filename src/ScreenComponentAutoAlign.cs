/*
 * Adjusts UI layout for the gap between the target resolution's aspect ratio and the screen's.
 * Components are queued and then processed in one pass: left-side objects shift one way,
 * right-side objects the other, and sprites and scroll lists change width by twice the shift.
 * Queues start from the serialized arrays in Start, and the public methods can add more later;
 * Update drains whatever is queued. The joystick area is reset after the first pass.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenComponentAutoAlign : MonoBehaviour {

	[SerializeField] protected Transform[] m_leftComponents;
	[SerializeField] protected Transform[] m_rightComponents;
	[SerializeField] protected SpriteRoot[] m_xresizeComponents;	// sprite or scrolllist
	[SerializeField] protected UIScrollList[] m_scrollComponents;

	private Camera m_uiCamera;
	private float m_origRatio;
	private float m_curRatio;

	Queue<Transform> m_leftCompQueue;
	Queue<Transform> m_rightCompQueue;
	Queue<SpriteRoot> m_xResizeCompQueue;
	Queue<UIScrollList> m_scrollCompQueue;

	private bool QueueIsNotEmpty {
		get {
			return (m_leftCompQueue.Count > 0 ||
			        m_rightCompQueue.Count > 0 ||
			        m_xResizeCompQueue.Count > 0 ||
			        m_scrollCompQueue.Count > 0);
		}
	}

	void Awake() {
		m_leftCompQueue = new Queue<Transform>();
		m_rightCompQueue = new Queue<Transform>();
		m_xResizeCompQueue = new Queue<SpriteRoot>();
		m_scrollCompQueue = new Queue<UIScrollList>();
	}

	// Use this for checking
	void Start () {
		UIManager uiMgr = UIManager.instance;
		// Only the first UI camera's orthographic size is used to turn ratio differences into
		// world units.
		m_uiCamera = uiMgr.uiCameras[0].camera;
		m_origRatio = uiMgr.TargetResolution.x / uiMgr.TargetResolution.y;
		// The screen ratio is read once here, so every later pass uses the same shift even if the
		// screen size changes.
		m_curRatio = CalcCurrentScreenRatio();

		FillQueueForInit();

		// Calling Update directly aligns the initial components in the same frame as Start rather
		// than one frame later.
		Update();
	}
	
	// Update is called once per frame
	void Update () {
		if(QueueIsNotEmpty)
			AlignToNewScreenRatio();
	}

	private static float CalcCurrentScreenRatio() {
		return (float)Screen.width / (float)Screen.height;
	}

	private void FillQueueForInit() {
		foreach(Transform tobj in m_leftComponents) {
			if(tobj != null)
				m_leftCompQueue.Enqueue(tobj);
		}
		foreach(Transform tobj in m_rightComponents) {
			if(tobj != null)
				m_rightCompQueue.Enqueue(tobj);
		}
		foreach(SpriteRoot sprite in m_xresizeComponents) {
			if(sprite != null)
				m_xResizeCompQueue.Enqueue(sprite);
		}
		foreach(UIScrollList list in m_scrollComponents) {
			if(list != null)
				m_scrollCompQueue.Enqueue(list);
		}
	}

	private void AlignToNewScreenRatio() {
		Vector3 alignedPos;
		// Orthographic size is half the view height, so ratio times size is a half-width. For a
		// 16:9 target on a 4:3 screen with size 5: (1.778 - 1.333) * 5 ≈ 2.22. Left objects move
		// +2.22, right objects move -2.22 and resizable widths shrink by 4.44.
		float deltaX = (m_origRatio - m_curRatio) * m_uiCamera.orthographicSize;

		while(m_leftCompQueue.Count > 0) {
			Transform tobj = m_leftCompQueue.Dequeue();

			alignedPos = tobj.position;
			alignedPos.x += deltaX;
			tobj.position = alignedPos;
		}
		while(m_rightCompQueue.Count > 0) {
			Transform tobj = m_rightCompQueue.Dequeue();
			
			alignedPos = tobj.position;
			alignedPos.x -= deltaX;
			tobj.position = alignedPos;
		}
		while(m_xResizeCompQueue.Count > 0) {
			SpriteRoot sprite = m_xResizeCompQueue.Dequeue();

			// Both edges move inward by deltaX, so the width changes by twice that.
			sprite.SetSize(sprite.width - deltaX * 2.0f, sprite.height);
		}
		while(m_scrollCompQueue.Count > 0) {
			UIScrollList list = m_scrollCompQueue.Dequeue();

			list.viewableArea.x -= deltaX * 2.0f;
			// The scroll list recomputes its camera and sizes from the changed viewable area.
			list.SetupCameraAndSizes();
		}

		// Reset joystick area for more natural use
		if(m_joystick != null && !m_joysticInit) {
			m_joystick.ResetJoystickArea();
			m_joysticInit = true;
		}
	}

	public void AlignToScreenLeft(Transform tobj) {
		// Items queued after Start are shifted on the next Update using the ratio measured in
		// Start.
		m_leftCompQueue.Enqueue(tobj);
	}

	public void AlignToScreenRight(Transform tobj) {
		m_rightCompQueue.Enqueue(tobj);
	}

	public void ResizeSprite(SpriteRoot spr) {
		m_xResizeCompQueue.Enqueue(spr);
	}

	public void ResizeScrollList(UIScrollList list) {
		m_scrollCompQueue.Enqueue(list);
	}


	[SerializeField] protected Joystick m_joystick;
	/// <summary>
	/// Makes the joystick area reset only once, on the first alignment pass with a joystick set.
	/// </summary>
	private bool m_joysticInit = false;
}
