/*
 * Camera cutscene trigger that owns a ScenematicEvent. It gives the event one spawned marker
 * transform per move-path and look-path slot, updates the event every frame, and removes this
 * component when the event reports its end.
 */
using UnityEngine;

[AddComponentMenu("Animus/Events/Trigger/Mission End Scenema Trigger")]
public class MissionEndScenemaTrigger : BaseTrigger
{
	//시선경로
	[SerializeField]
	private GameObject m_LookPoint;

	//이동 경로
	[SerializeField]
	private GameObject m_PathPoint;

	[SerializeField]
	private ScenematicEvent m_event;

	public override void Initialize()
	{
		m_eTriggerType = ENUM_TRIGGER_TYPE.CameraControl;

		// The event is initialized first, because the path counts read below come from it.
		m_event.Initialize(this);

		GameObject point = null;

		for (int i = 0; i < m_event.GetMovePathCount(); i++)
		{
			point = (GameObject)Instantiate(m_PathPoint);

			m_event.SetMovePath(i, point.transform);
		}

		for (int i = 0; i < m_event.GetLookPathCount(); i++)
		{
			point = (GameObject)Instantiate(m_LookPoint);

			m_event.SetLookPath(i, point.transform);
		}
	}

	private void Update()
	{
		m_event.UpdateEvent();
	}

	public override void OnEventEnd()
	{
		// Destroys only this component, so the GameObject and the spawned path markers remain.
		Destroy(this);
	}

	public override void FireTrigger()
	{
		m_event.FireTriggerEvnt();
	}
}
