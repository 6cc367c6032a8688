using UnityEngine;

// On-screen move stick: a touch that begins in the stick's area latches it, and position is that
// finger's offset from where it went down, -1..1 on each axis.
public class Joystick : MonoBehaviour
{
	[SerializeField]
	private Rect m_touchZone = new Rect(0.0f, 0.0f, 0.5f, 0.5f);	// in parts of the screen
	[SerializeField]
	private float m_radius = 60.0f;	// pixels on a 960 wide screen

	private Vector2 m_position = Vector2.zero;
	private Vector2 m_fingerDownPos = Vector2.zero;
	private int m_lastFingerId = -1;
	private bool m_controlActivated = true;

	public Vector2 position
	{
		get { return m_position; }
	}

	public int lastFingerId
	{
		get { return m_lastFingerId; }
	}

	public bool ControlActivated
	{
		get { return m_controlActivated; }
		set
		{
			m_controlActivated = value;
			if (value == false)
				ResetJoystick();
		}
	}

	public void Disable()
	{
		ControlActivated = false;
		enabled = false;
	}

	public void ResetJoystick()
	{
		m_position = Vector2.zero;
		m_lastFingerId = -1;
	}

	// After the UI has been aligned to the screen: the stick takes the whole lower left of the screen.
	public void ResetJoystickArea()
	{
		m_touchZone = new Rect(0.0f, 0.0f, 0.5f, 0.6f);
		ResetJoystick();
	}

	void Update()
	{
		if (m_controlActivated == false)
			return;

		bool latchedFingerFound = false;
		for (int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);
			if (m_lastFingerId == -1 && touch.phase == TouchPhase.Began && InZone(touch.position))
			{
				m_lastFingerId = touch.fingerId;
				m_fingerDownPos = touch.position;
			}
			if (touch.fingerId != m_lastFingerId)
				continue;

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				break;

			latchedFingerFound = true;
			float radius = m_radius * Screen.width / 960.0f;
			Vector2 offset = (touch.position - m_fingerDownPos) / radius;
			m_position = (offset.magnitude > 1.0f) ? offset.normalized : offset;
		}

		if (latchedFingerFound == false)
			ResetJoystick();
	}

	bool InZone(Vector2 screenPos)
	{
		return screenPos.x >= m_touchZone.x * Screen.width && screenPos.x <= (m_touchZone.x + m_touchZone.width) * Screen.width
			&& screenPos.y >= m_touchZone.y * Screen.height && screenPos.y <= (m_touchZone.y + m_touchZone.height) * Screen.height;
	}
}
