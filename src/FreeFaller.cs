using UnityEngine;

// A piece of an obstacle that drops under gravity when the trap springs (down to m_dropDistance
// below where it started) and is pulled back up to its start when the trap is released.
public class FreeFaller : MonoBehaviour
{
	[SerializeField]
	private float m_gravity = 9.8f;
	[SerializeField]
	private float m_dropDistance = 5.0f;

	private Vector3 m_startPos;
	private float m_velocity = 0.0f;
	private float m_accel = 0.0f;
	private bool m_moving = false;

	void Awake()
	{
		m_startPos = transform.localPosition;
	}

	public void StartFall()
	{
		m_velocity = 0.0f;
		m_accel = -m_gravity;
		m_moving = true;
	}

	public void StartUp(float accelerator)
	{
		m_velocity = 0.0f;
		m_accel = Mathf.Abs(accelerator);
		m_moving = true;
	}

	void Update()
	{
		if (m_moving == false)
			return;

		m_velocity += m_accel * Time.deltaTime;
		Vector3 pos = transform.localPosition;
		pos.y += m_velocity * Time.deltaTime;

		float bottom = m_startPos.y - m_dropDistance;
		if (m_accel < 0.0f && pos.y <= bottom)
		{
			pos.y = bottom;
			m_moving = false;
		}
		else if (m_accel > 0.0f && pos.y >= m_startPos.y)
		{
			pos.y = m_startPos.y;
			m_moving = false;
		}
		transform.localPosition = pos;
	}
}
